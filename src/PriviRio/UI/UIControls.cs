/*
 * Static factory for default UI objects: an EmptyGraphic, a UIListView wired to a ScrollRect, a
 * UIButton with a Text label, and a DistortionImage. Each root is a new, unparented GameObject
 * with a RectTransform sized from the constants, so the caller must place it. Sprites come from
 * the Resources struct. Children are attached with SetParentAndAlign, which also copies the
 * parent's layer down the new branch.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.UI {
    public static class UIControls {
        /// <summary>
        /// Sprites supplied by the caller; a field left unset stays null, and the image built from
        /// it then has no sprite.
        /// </summary>
        public struct Resources {
            public Sprite noiseDefault;
            public Sprite standard;
        }

        /// <summary>
        /// Shared element width of 160, with heights of 30 for thick elements and 20 for thin ones.
        /// </summary>
        const float kWidth = 160f;
        const float kThickHeight = 30f;
        const float kThinHeight = 20f;

        static Vector2 s_ThickElementSize = new Vector2(kWidth, kThickHeight);
        static Vector2 s_ThinElementSize = new Vector2(kWidth, kThinHeight);
        static Vector2 s_ImageElementSize = new Vector2(100, 100);
        static Color s_DefaultSelectableColor = new Color(1f, 1f, 1f, 1f);
        static Color s_PanelColor = new Color(1f, 1f, 1f, 0.392f);
        /// <summary>
        /// Opaque dark grey label colour, 50/255 in each channel.
        /// </summary>
        static Color s_TextColor = new Color(50f / 255, 50f / 255, 50f / 255, 1);

        // Helpers
        static GameObject CreateUIElementRoot(string name, Vector2 size) {
            // The root is not parented here; callers attach it themselves.
            GameObject child = new GameObject(name);
            RectTransform rectTransform = child.AddComponent<RectTransform>();
            rectTransform.sizeDelta = size;
            return child;
        }
        
        static GameObject CreateUIObject(string name, GameObject parent) {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            // With a null parent, the object stays at the scene root.
            SetParentAndAlign(go, parent);

            return go;
        }

        static void SetDefaultTextValues(Text lbl) {
            // Set text values we want across UI elements in default controls.
            // Don't set values which are the same as the default values for the Text component,
            // since there's no point in that, and it's good to keep them as consistent as possible.
            lbl.color = s_TextColor;
        }

        static void SetDefaultColorTransitionValues(Selectable selectable) {
            // ColorBlock is a struct, so the copy is edited and then assigned back; changing the
            // copy alone would not affect the selectable.
            ColorBlock colors = selectable.colors;
            colors.highlightedColor = new Color(0.882f, 0.882f, 0.882f);
            colors.pressedColor = new Color(0.698f, 0.698f, 0.698f);
            colors.disabledColor = new Color(0.521f, 0.521f, 0.521f);
            selectable.colors = colors;
        }

        static void SetParentAndAlign(GameObject child, GameObject parent) {
            if (parent == null)
                return;

            // worldPositionStays false keeps the child's local position, rotation and scale as
            // set, instead of adjusting them to hold its world placement.
            child.transform.SetParent(parent.transform, false);
            SetLayerRecursively(child, parent.layer);
        }

        /// <summary>
        /// Depth-first: sets the layer on go and then on every descendant.
        /// </summary>
        static void SetLayerRecursively(GameObject go, int layer) {
            go.layer = layer;
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
                SetLayerRecursively(t.GetChild(i).gameObject, layer);
        }

        public static GameObject CreateEmptyGraphic() {
            var go = CreateUIElementRoot("EmptyGraphic", new Vector2(kWidth, kWidth));
            var emptyGraphic = go.AddComponent<EmptyGraphic>();
            return go;
        }

        public static GameObject CreateUIListView(Resources resources) {
            var go = CreateUIElementRoot("ListView", new Vector2(kWidth, 260f));
            var listView = go.AddComponent<UIListView>();
            ScrollRect scrollRect = go.AddComponent<ScrollRect>();
            RectTransform scrollViewport, scrollContent, scrollItemPanel;
            // CreateHolders builds the viewport, content and item panel under the root and returns
            // them. The same three objects are then assigned to both the UIListView and the
            // ScrollRect.
            UIListView.CreateHolders(go, out scrollViewport, out scrollContent,
                out scrollItemPanel);
            UIListView.SetHolders(scrollViewport, scrollContent, scrollItemPanel);
            listView.ScrollRect = scrollRect;
            listView.ScrollViewport = scrollViewport;
            listView.ScrollContent = scrollContent;
            listView.ItemPanel = scrollItemPanel;
            scrollRect.viewport = scrollViewport;
            scrollRect.content = scrollContent;

            // Setup listView with an item template
            var itemPanel = scrollItemPanel.gameObject;
            // The default item template is created under the item panel and kept as the list's
            // ItemTemplate.
            var item = UIListView.CreateDefaultItemTemplate(itemPanel);
            listView.ItemTemplate = item;
            return go;
        }

        public static GameObject CreateUIButton(Resources resources) {
            GameObject buttonRoot = CreateUIElementRoot("Button", s_ThickElementSize);

            GameObject childText = new GameObject("Text");
            childText.AddComponent<RectTransform>();
            // The label child is attached before the root's components are added, and its layer
            // follows the root's.
            SetParentAndAlign(childText, buttonRoot);

            Image image = buttonRoot.AddComponent<Image>();
            image.sprite = resources.standard;
            image.type = Image.Type.Sliced;
            image.color = s_DefaultSelectableColor;

            UIButton button = buttonRoot.AddComponent<UIButton>();
            SetDefaultColorTransitionValues(button);

            Text text = childText.AddComponent<Text>();
            text.text = "Button";
            text.alignment = TextAnchor.MiddleCenter;
            SetDefaultTextValues(text);

            RectTransform textRectTransform = childText.GetComponent<RectTransform>();
            // Anchors spanning 0 to 1 with a zero sizeDelta make the label's rect match the
            // button's rect exactly.
            textRectTransform.anchorMin = Vector2.zero;
            textRectTransform.anchorMax = Vector2.one;
            textRectTransform.sizeDelta = Vector2.zero;

            return buttonRoot;
        }

        public static GameObject CreateDistortionImage(Resources resources) {
            GameObject go = CreateUIElementRoot("DistortionImage", new Vector2(kWidth, kWidth));
            var di = go.AddComponent<DistortionImage>();
            di.noiseSprite = resources.noiseDefault;
            return go;
        }
    }
}
