using System;
using System.Collections.Generic;
using PriviRio.Common;
using PriviRio.UI;
using UnityEngine;
using UnityEngine.UI;

// Builds a UIManager the way a scene holds one: a root canvas with its scaler, the view root, the modal
// overlay, loading bar and message templates, a language table and the given view templates (assets), then
// runs Init. Shared by the UI tests.
public static class UiFixture
{
    public static UIManager BuildManager(LangSetting lang, params ViewTemplate[] templates)
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        SceneBuilder.Set(canvas.GetComponent<CanvasScaler>(), "m_ReferenceResolution", new Vector2(1080f, 1920f));
        UIManager ui = canvas.AddComponent<UIManager>();
        var root = new GameObject("ViewRoot", typeof(RectTransform));
        root.transform.SetParent(canvas.transform, false);
        SceneBuilder.Set(ui, "m_ViewRoot", root.transform);
        SceneBuilder.Set(ui, "m_ModelOverlayTemplate", Host.Asset(() =>
        {
            var o = new GameObject("Overlay", typeof(RectTransform), typeof(Image), typeof(SolidColorModalOverlay));
            o.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            SceneBuilder.Set(o.GetComponent<SolidColorModalOverlay>(), "m_Image", o.GetComponent<Image>());
            return (RectTransform)o.transform;
        }));
        SceneBuilder.Set(ui, "m_LoadingBarTemplate", Host.Asset(() => (RectTransform)new GameObject("LoadingBar", typeof(RectTransform), typeof(UILoadingBar)).transform));
        SceneBuilder.Set(ui, "m_MessageTemplate", Host.Asset(() => (RectTransform)new GameObject("Message", typeof(RectTransform), typeof(MessageView)).transform));
        SceneBuilder.Set(ui, "m_LangSetting", lang ?? new LangSetting());
        SceneBuilder.Set(ui, "m_DefaultAudio", new UIManager.AudioSetting());
        SceneBuilder.Set(ui, "m_ViewTemplates", new ViewTemplateList { ViewTemplates = new List<ViewTemplate>(templates) });
        ui.Init();
        return ui;
    }

    // A view template: an asset with a view component of type T and the given children built on it.
    public static ViewTemplate Template<T>(string name, ViewType type, int sortingOrder = 0, Action<GameObject> build = null) where T : UIViewBase
    {
        RectTransform value = Host.Asset(() =>
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(T));
            build?.Invoke(go);
            return (RectTransform)go.transform;
        });
        return new ViewTemplate { name = name, type = type, value = value, sortingOrder = sortingOrder };
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
