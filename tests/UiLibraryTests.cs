/*
 * Checks the UI library's widgets, messages, loading bar, view effects, overlays, language
 * updater, rotation, safe area, list view and control factories. Each test builds its objects here
 * or through UiFixture, drives them with clicks, keys and host time, and asserts on layout, alpha,
 * selection and what was destroyed. A handler added once per process records every error and
 * exception the code logs, the constructor clears that list before each test, and every test
 * finishes by requiring it empty. The list helpers make a 160 × 260 list view on its own canvas
 * and read the captions of the views that currently exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriviRio.Common;
using PriviRio.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// The UI library's jobs U3-U5 and U7-U12 through their public calls on objects built here.
public class UiLibraryTests : StandInTest
{
    /// <summary>
    /// Static because the log event is static; this one list is shared by all tests in this class.
    /// </summary>
    static readonly List<string> Errors = new List<string>();   // errors and exceptions the code logged

    static UiLibraryTests()
    {
        // Attached in the static constructor, so it is added only once however many tests run;
        // warnings and plain logs are ignored.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) Errors.Add(text); };
    }

    public UiLibraryTests() { Errors.Clear(); }

    // ---- builder ----

    // A view template (an asset) named name; build puts the view's components on it.
    static ViewTemplate Template(string name, Action<RectTransform> build)
    {
        // Only name and value are set; type and sorting order keep their defaults.
        return new ViewTemplate { name = name, value = Host.Asset(() => { RectTransform rt = Rect(name, null); build(rt); return rt; }) };
    }

    // A UI object stretched over its parent.
    static RectTransform Rect(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // SetParent with false keeps local values; a null parent makes the object a root, as for
        // templates.
        go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        var rt = (RectTransform)go.transform;
        rt.ToFull();
        return rt;
    }

    // A UIControls list view of 160x260 on a canvas, laid out as given (the setting a scene would hold), initialised.
    static UIListView BuildList(UIListView.LayoutSetting layout, UIListView.UIListItemViewBase template = null)
    {
        GameObject go = UIControls.CreateUIListView(new UIControls.Resources());
        // Each list gets its own new canvas, so two lists in one test do not share a parent.
        go.transform.SetParent(Rect("Canvas", null, typeof(Canvas)), false);
        var list = go.GetComponent<UIListView>();
        if (template != null) list.ItemTemplate = template;
        // Padding is zeroed so content sizes are sums of items and spacing only, e.g. 20 × 42 + 19
        // × 10 = 1030.
        layout.padding = new RectOffset();
        // Set before Init, which reads the layout.
        SceneBuilder.Set(list, "m_LayoutSetting", layout);
        list.Init();
        return list;
    }

    static string[] Captions(UIListView list)
    {
        // Only entries with a live view are found, so the captions show which entries are in view,
        // in hierarchy order.
        return list.ItemPanel.GetComponentsInChildren<UIListItemViewStandard>().Select(v => v.CaptionText.text).ToArray();
    }

    // A row as tall as ten units a letter of its caption.
    class SizedItem : UIListItemViewStandard
    {
        /// <summary>
        /// "aaaaa" measures 50 high and "bbbbbbbbbbbb" 120.
        /// </summary>
        public override Vector2 MeasureSize(UIListView.ListItem item) { return new Vector2(160f, item.Caption.Length * 10f); }
    }

    // ---- jobs ----

    [Fact]
    public void U3_Widgets_add_get_remove()
    {
        UIManager ui = UiFixture.BuildManager(null, Template("Hud", rt => rt.gameObject.AddComponent<WidgetView>()));
        string name = ui.AddWidget("Hud");
        WidgetView hud = ui.GetWidget(name);
        // The first instance of Hud gets the suffix _1.
        Assert.Equal("Hud_1", name);
        Assert.Same(hud, ui.GetWidget(0));
        Assert.Same(ui.GetLayer(LayerName.Popup), hud.transform.parent);
        // A widget starts at alpha 0 and has faded in fully after 3 frames.
        Assert.Equal(0f, hud.Alpha);
        Host.Step(3);
        Assert.Equal(1f, hud.Alpha);

        ui.RemoveWidget(name);
        Host.Step(3);
        Assert.Null(ui.GetWidget(name));
        Assert.Equal(0, ui.GetWidgetCount());
        // Removal also takes frames; hud == null uses Unity's equality, which is true once the
        // object is destroyed.
        Assert.True(hud == null);
        Assert.Empty(Errors);
    }

    [Fact]
    public void U4_Messages_shown_one_at_a_time_in_turn()
    {
        UIManager ui = UiFixture.BuildManager(null);
        ui.PopupMessage("first");
        // The instance and the static call both queue a message; after one step only the first
        // exists, so GetMessage(1) is null.
        UIManager.ShowMessage("second");
        Host.Step();
        MessageView first = ui.GetTopMessage();
        Assert.Equal("Message_1", first.ViewName);
        Assert.Null(ui.GetMessage(1));
        Host.Run(0.3f);
        Assert.Equal(1f, first.Alpha);

        // About 3.52 s after showing, the first is still up; by 3.72 s it is destroyed and the
        // second has taken its place.
        Host.Run(3.2f);
        Assert.Same(first, ui.GetTopMessage());
        Host.Run(0.2f);
        MessageView second = ui.GetTopMessage();
        Assert.True(first == null);
        Assert.Equal("Message_2", second.ViewName);
        // The second lasts the same span, so 3.7 s later none is left.
        Host.Run(3.7f);
        Assert.Null(ui.GetTopMessage());
        Assert.Empty(Errors);
    }

    [Fact]
    public void U5_LoadingBar_shows_hides_and_cancels()
    {
        UIManager ui = UiFixture.BuildManager(null);
        // The second argument is the time before a tap may cancel: 1 s here.
        UIManager.SetLoadingBar(true, 1f);
        var bar = (UILoadingBar)ui.loadingBar;
        int canceled = 0;
        // A fresh event replaces whatever the bar held, so only this counter listens.
        bar.onCanceled = new UnityEvent();
        bar.onCanceled.AddListener(() => canceled++);
        Assert.True(ui.LoadingBarShown);
        Host.Step();
        // Click returns true because the bar was hit, but within the first second the tap does not
        // cancel.
        Assert.True(Host.Click(bar.name));          // a tap before cancelTime does nothing
        Host.PressKey(KeyCode.Escape);              // nor does the back key when it may not cancel directly
        Host.Step();
        Assert.True(ui.LoadingBarShown);
        Host.Run(1f);
        Host.Click(bar.name);
        Assert.False(ui.LoadingBarShown);
        // The cancel hides the bar, marks it cancelled, deactivates it and raises the event once.
        Assert.True(bar.IsCancelled());
        Assert.False(bar.gameObject.activeInHierarchy);
        Assert.Equal(1, canceled);

        // The second argument lets the back key cancel at once; the cached bar is reused and its
        // cancel flag is reset.
        ui.ShowLoadingBar(8f, true);                // the cached bar again
        Assert.Same(bar, ui.loadingBar);
        Assert.False(bar.IsCancelled());
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.False(ui.LoadingBarShown);
        Assert.Equal(2, canceled);

        // Three show and hide pairs raise no cancel, so the count stays at 2.
        for (int i = 0; i < 3; i++)
        {
            UIManager.SetLoadingBar(true);
            UIManager.SetLoadingBar(false);
        }
        Assert.False(ui.LoadingBarShown);
        Assert.Equal(2, canceled);

        ui.SetDisable();                            // the bar stays usable while the manager is disabled
        UIManager.SetLoadingBar(true, 1f);          // its sixth show
        Host.Run(1.1f);
        // After 1.1 s against a 1 s cancel time, one tap cancels once: the count goes from 2 to 3.
        Assert.True(Host.Click(bar.name));
        Assert.False(ui.LoadingBarShown);
        Assert.Equal(3, canceled);                  // one tap cancels once
        ui.ShowLoadingBar(8f, true);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.False(ui.LoadingBarShown);
        Assert.Equal(4, canceled);
        Assert.Empty(Errors);
    }

    [Fact]
    public void U7_ViewEffects_play_clips_by_tag()
    {
        RectTransform canvas = Rect("Canvas", null, typeof(Canvas));
        RectTransform view = Rect("View", canvas, typeof(SimpleViewEffect));
        var effect = view.GetComponent<SimpleViewEffect>();
        SceneBuilder.Set(effect, "m_EffectClips", new EffectClipList());
        int done = 0;

        SimpleViewEffect.SetScreenDefault(effect);
        // The callback runs when the clip ends; the 0.35 s runs let each clip finish.
        effect.Play("enter", () => done++);         // FromRight: in from a canvas width to the right
        Assert.Equal(1080f, view.localPosition.x, 3);
        Host.Run(0.35f);
        Assert.Equal(0f, view.localPosition.x, 3);
        effect.Play("exit", () => done++);          // ToLeft
        Host.Run(0.35f);
        Assert.Equal(-1080f, view.localPosition.x, 3);
        Assert.Equal(2, done);

        view.localPosition = Vector3.zero;
        SimpleViewEffect.SetDialogDefault(effect);
        // The CanvasGroup is added after the defaults are set and before Play, and the fade clips
        // still drive it.
        CanvasGroup group = view.gameObject.AddComponent<CanvasGroup>();
        effect.Play("enter", () => done++);         // FromTopFadeIn: 30 units down while fading in
        // The enter clip starts 30 units up and moves down to 0; exit goes on to -30 and alpha 0.
        Assert.Equal(30f, view.localPosition.y, 3);
        Assert.Equal(0f, group.alpha);
        Host.Run(0.35f);
        Assert.Equal(0f, view.localPosition.y, 3);
        Assert.Equal(1f, group.alpha);
        effect.Play("exit", () => done++);          // ToBottomFadeOut
        Host.Run(0.35f);
        Assert.Equal(-30f, view.localPosition.y, 3);
        Assert.Equal(0f, group.alpha);
        effect.Play("none", () => done++);          // no clip: the callback at once
        Assert.Equal(5, done);
        // A clip given only a tag and target counts as type None.
        effect.effectClips.Add(new EffectClip { tag = "still", target = view });
        effect.Play("still", () => done++);         // a clip of type None: no tween, the callback at once
        Assert.Equal(6, done);
        Assert.Empty(Errors);
    }

    [Fact]
    public void U8_Overlays_fade_and_blur()
    {
        // Tagged MainCamera so Camera.main finds it for the blur overlay's capture.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        UIManager ui = UiFixture.BuildManager(null, Template("Dlg", rt => rt.gameObject.AddComponent<WindowView>()));
        RectTransform popups = ui.GetLayer(LayerName.Popup), screens = ui.GetLayer(LayerName.Screen);

        ui.PopupWindow("Dlg");
        Host.Run(0.5f);
        Image dim = popups.GetComponentInChildren<SolidColorModalOverlay>().GetComponent<Image>();
        // The overlay template starts transparent and fades to alpha 0.3 over 0.5 s.
        Assert.Equal(0.3f, dim.color.a, 3);
        ui.CloseTopWindow();
        Host.Run(0.5f);
        Assert.True(dim == null);

        // The overlay template is swapped after Init, and the next popup uses the new one.
        SceneBuilder.Set(ui, "m_ModelOverlayTemplate", Host.Asset(() =>
        {
            RectTransform rt = Rect("Blur", null, typeof(BlurModalOverlay));
            SceneBuilder.Set(rt.GetComponent<BlurModalOverlay>(), "m_BlurShader", Shader.Find("Blur"));
            return rt;
        }));
        ui.PopupWindow("Dlg");
        Host.Step(3);
        var blur = popups.GetComponentInChildren<BlurRTGraphic>();
        // Once the blur is up, the screen layer is shrunk to 0.95 behind it.
        Assert.Equal(0.95f, screens.localScale.x, 3);
        Assert.True(blur.enabled);
        // The captured texture is 540 × 960, half of 1080 × 1920 in each dimension.
        Assert.Equal(540, blur.mainTexture.width);
        Assert.Equal(960, blur.mainTexture.height);
        // The camera's target is null again once the capture is taken.
        Assert.Null(Camera.main.targetTexture);
        Texture captured = blur.mainTexture;
        Host.Run(0.5f);
        Assert.Equal(1f, blur.transform.localScale.x, 3);
        ui.CloseTopWindow();
        Host.Run(0.5f);
        Assert.Equal(1f, screens.localScale.x, 3);
        Assert.True(blur == null);
        // Closing the window restores the screen layer to scale 1 and destroys the overlay and its
        // texture.
        Assert.True(captured == null);                          // the captured texture goes with the overlay
        Assert.Empty(Errors);
    }

    [Fact]
    public void U10_TextCompLangUpdater_fills_texts_on_load()
    {
        var lang = new LangSetting();
        // An entry for view Hello with key Title; the Text named Title gets its text, and Body,
        // which has no entry, shows its key.
        lang.entries.Add(new LangSetting.Entry { view = "Hello", key = "Title", text = "Welcome" });
        UIManager ui = UiFixture.BuildManager(lang, Template("Hello", rt =>
        {
            rt.gameObject.AddComponent<WidgetView>();
            var updater = rt.gameObject.AddComponent<TextCompLangUpdater>();
            updater.m_TextComps = new[] { Rect("Title", rt, typeof(Text)).GetComponent<Text>(), Rect("Body", rt, typeof(Text)).GetComponent<Text>() };
        }));
        WidgetView view = ui.GetWidget(ui.AddWidget("Hello"));
        Assert.Equal("Welcome", view.transform.Find("Title").GetComponent<Text>().text);
        Assert.Equal("Body", view.transform.Find("Body").GetComponent<Text>().text);   // no entry: the key
        Assert.Empty(Errors);
    }

    [Fact]
    public void U11_RotationAnimation_turns_loops_and_stops()
    {
        var go = new GameObject("Spinner");
        var spin = go.AddComponent<UIRotationAnimation>();
        SceneBuilder.Set(spin, "m_Loop", true);
        SceneBuilder.Set(spin, "m_LoopInterval", 0.5f);
        spin.StartRotate();
        // At 5 degrees a frame clockwise, 9 frames give -45, read back as 315.
        Host.Step(9);                               // 5 degrees a frame, clockwise
        Assert.Equal(315f, go.transform.localEulerAngles.z, 2);
        // 72 frames in all make 360 degrees, back at 0; then the 0.5 s loop interval holds it
        // there.
        Host.Step(63);                              // a full turn, then the pause
        Assert.Equal(0f, go.transform.localEulerAngles.z, 2);
        Host.Run(0.4f);
        Assert.Equal(0f, go.transform.localEulerAngles.z, 2);
        Host.Run(0.2f);
        // At 0.6 s into the pause the interval is over and the turn has started again.
        Assert.NotEqual(0f, go.transform.localEulerAngles.z);

        // With false the angle is kept; restarting turns on from it, 2 frames giving kept - 10.
        spin.StopRotate(false);
        float kept = go.transform.localEulerAngles.z;
        Host.Step(5);
        Assert.Equal(kept, go.transform.localEulerAngles.z);
        spin.StartRotate();
        Host.Step(2);
        Assert.Equal(kept - 10f, go.transform.localEulerAngles.z, 2);
        spin.StopRotate();
        Host.Step();
        // Without an argument StopRotate returns to 0 after a step.
        Assert.Equal(0f, go.transform.localEulerAngles.z, 2);
        Assert.Empty(Errors);
    }

    [Fact]
    public void U12_SafeArea_container_offsets()
    {
        Host.ScreenWidth = 540;                     // half the reference: 2 canvas units a pixel
        Host.ScreenHeight = 960;
        // Insets in pixels are left 10, bottom 20, right 540 - 530 = 10 and top 960 - 900 = 60; at
        // 2 canvas units a pixel they become 20, 40, 20 and 120.
        Host.SafeArea = new Rect(10f, 20f, 520f, 880f);   // insets: left 10, right 10, bottom 20, top 60
        UIManager ui = UiFixture.BuildManager(null, Template("Hud", rt =>
            SceneBuilder.Set(rt.gameObject.AddComponent<WidgetView>(), "m_SafeAreaContainer", Rect("Safe", rt))));
        RectTransform safe = ui.GetWidget(ui.AddWidget("Hud")).SafeAreaContainer;
        Assert.Equal(new Vector2(20f, 40f), safe.offsetMin);
        Assert.Equal(new Vector2(-20f, -120f), safe.offsetMax);
        Assert.Empty(Errors);
    }

    [Fact]
    public void U9_ListView_views_only_for_visible_entries()
    {
        UIListView list = BuildList(new UIListView.LayoutSetting());   // vertical, items 160x42, spacing 10
        for (int i = 0; i < 20; i++) list.AddItem("Item" + i);
        Host.Step();
        Assert.Equal(new Vector2(160f, 20 * 42 + 19 * 10), list.ContentSize);
        // Rows are 52 apart; Item5 starts at 260, the viewport's bottom edge, and still gets a
        // view.
        Assert.Equal(new[] { "Item0", "Item1", "Item2", "Item3", "Item4", "Item5" }, Captions(list));
        Assert.True(list.ScrollRect.vertical);
        Assert.False(list.ScrollRect.horizontal);

        list.ScrollTo(19);
        Host.Step();
        // Scrolled to the end the view spans 770 to 1030: Item14 ends at 770 and gets no view,
        // while Item15 starts at 780.
        Assert.Equal(new[] { "Item15", "Item16", "Item17", "Item18", "Item19" }, Captions(list));
        // An entry without a view keeps its data, but its gameObject is null.
        Assert.Null(list.GetItem(0).gameObject);
        Assert.Equal(0f, list.ScrollRect.normalizedPosition.y);

        list.ScrollRect.normalizedPosition = new Vector2(0f, 1f);    // dragged back to the top
        Host.Step(2);
        Assert.Equal("Item0", Captions(list)[0]);
        list.AddItemAt(0, "Top");
        list.RemoveItem(list.GetItem(1));
        // Inserting Top, then removing the entry now at 1 (Item0) and again at 1 (Item1), leaves
        // Top, Item2, Item3, and so on.
        list.RemoveItem(1);
        Host.Step();
        Assert.Equal(new[] { "Top", "Item2", "Item3", "Item4", "Item5", "Item6" }, Captions(list));
        list.transform.parent.gameObject.SetActive(false);     // hidden and shown again: views still follow their entries
        list.transform.parent.gameObject.SetActive(true);
        // The caption change reaches the view without a step.
        list.GetItem(0).Caption = "First";
        Assert.Equal("First", Captions(list)[0]);
        list.RemoveAllItems();
        Host.Step();
        Assert.Empty(Captions(list));
        Assert.Equal(0, list.ItemCount);
        Assert.Empty(Errors);
    }

    [Fact]
    public void U9_ListView_selection_single_multiple_and_pointer_down()
    {
        UIListView list = BuildList(new UIListView.LayoutSetting());
        for (int i = 0; i < 5; i++) list.AddItem("Item" + i);
        var changes = new List<int>();
        list.onSelectChanged.AddListener(changes.Add);
        Host.Step();
        Color tint = new Color(245f / 255f, 231f / 255f, 180f / 255f), white = Color.white;
        Image Bg(int i) => list.GetItem(i).gameObject.GetComponent<UIListItemViewStandard>().BgImage;

        list.SelectItem(1);
        Assert.Equal(tint, Bg(1).color);
        // Items are named ItemTemplate_ plus their caption; in single selection a press on 3
        // clears 1.
        Assert.True(Host.Click("ItemTemplate_Item3"));   // pointer down selects, single: 1 is let go
        Assert.Equal(new[] { 3 }, list.SelectedIndices);
        Assert.Equal(white, Bg(1).color);
        Assert.Equal(tint, Bg(3).color);

        list.AllowMultipleSelection = true;
        list.SelectItem(0);
        Host.Click("ItemTemplate_Item4");
        Assert.Equal(new[] { 0, 3, 4 }, list.SelectedIndices);
        Host.Click("ItemTemplate_Item3");               // a second press toggles it off
        Assert.Equal(new[] { 0, 4 }, list.SelectedIndices);
        // Inserting at 1 moves the selection at 4 to 5, while the one at 0 stays.
        list.AddItemAt(1, "New");                               // later selected entries move along
        Assert.Equal(new[] { 0, 5 }, list.SelectedIndices);
        list.DeselectItem(0);
        list.AllowMultipleSelection = false;
        Assert.Equal(5, list.SelectedIndex);
        // One event each for select 1, press 3, select 0, press 4, press 3 off, the insert and
        // deselect 0; turning multiple selection off raises none.
        Assert.Equal(new[] { 1, 3, 0, 0, 0, 0, 5 }, changes);   // the lowest selected index each time

        list.AllowMultipleSelection = true;
        for (int i = 0; i < 3; i++) list.AddItem("More" + i);
        list.DeselectItem(5);
        list.SelectItem(2);
        list.SelectItem(7);
        // Nine entries, with 2 and 7 selected: removing 4 moves 7 to 6 and leaves 2.
        list.RemoveItem(4);                                     // only the selections after it shift
        Assert.Equal(new[] { 2, 6 }, list.SelectedIndices);
        list.RemoveItem(2);                                     // a selected entry leaves the selection
        Assert.Equal(new[] { 5 }, list.SelectedIndices);
        Assert.Empty(Errors);
    }

    [Fact]
    public void U9_ListView_horizontal_and_grid_layouts()
    {
        UIListView row = BuildList(new UIListView.LayoutSetting { layoutMode = UIListView.LayoutMode.Horizontal });
        UIListView grid = BuildList(new UIListView.LayoutSetting { layoutMode = UIListView.LayoutMode.Grid, row = 2 });
        for (int i = 0; i < 7; i++)
        {
            row.AddItem("Item" + i);
            grid.AddItem("Item" + i);
        }
        Host.Step(2);
        // Content is 7 × 160 + 6 × 10 = 1180 wide, and the 160-wide viewport shows only Item0.
        Assert.Equal(new Vector2(7 * 160 + 6 * 10, 10f), row.ContentSize);
        Assert.Equal(10f, row.ItemPanel.GetComponent<HorizontalLayoutGroup>().spacing);
        Assert.True(row.ScrollRect.horizontal);
        Assert.Equal(new[] { "Item0" }, Captions(row));
        // Seven items in 2 rows need 4 columns: 4 × 160 + 3 × 10 = 670 wide; the height is the
        // 260-unit viewport.
        Assert.Equal(new Vector2(4 * 160 + 3 * 10, 260f), grid.ContentSize);     // 2 rows of 4 columns, at least the viewport
        GridLayoutGroup cells = grid.ItemPanel.GetComponent<GridLayoutGroup>();
        Assert.Equal(GridLayoutGroup.Constraint.FixedRowCount, cells.constraint);
        Assert.Equal(2, cells.constraintCount);
        Assert.Equal(new[] { "Item0", "Item1", "Item2", "Item3" }, Captions(grid));

        row.ScrollTo(5);
        grid.ScrollTo(6);
        Host.Step();
        Assert.Equal(new[] { "Item5" }, Captions(row));
        Assert.Equal(new[] { "Item6" }, Captions(grid));
        // ScrollTo(5) puts the panel at 5 steps of 160 + 10.
        Assert.Equal(new Vector2(5 * 170f, 0f), row.ItemPanel.anchoredPosition);
        // Emptying the grid while it is scrolled must log no error.
        grid.RemoveAllItems();                                  // emptied while scrolled along
        Host.Step();
        Assert.Empty(Errors);
    }

    [Fact]
    public void U9_ListView_item_anims_and_auto_item_size()
    {
        SizedItem template = Host.Asset(() =>
        {
            RectTransform rt = Rect("Sized", null, typeof(Image), typeof(SizedItem));
            var item = rt.GetComponent<SizedItem>();
            item.BgImage = rt.GetComponent<Image>();
            item.CaptionText = Rect("Caption", rt, typeof(Text)).GetComponent<Text>();
            return item;
        });
        UIListView list = BuildList(new UIListView.LayoutSetting { autoItemSize = true }, template);
        foreach (string text in new[] { "aaaaa", "bbbbbbbbbbbb", "ccc", "dddddddddd", "eeeeeeee" }) list.AddItem(text);
        Host.Step();
        // The heights 50, 120, 30, 100 and 80, plus 4 gaps of 10, give 420.
        Assert.Equal(50f + 120f + 30f + 100f + 80f + 4 * 10f, list.ContentSize.y);
        // d starts at 230, inside the 260 viewport, so it has a view; e starts at 340 and has
        // none.
        Assert.Equal(new[] { "aaaaa", "bbbbbbbbbbbb", "ccc", "dddddddddd" }, Captions(list));
        Assert.Equal(120f, list.GetItem(1).gameObject.GetComponent<SizedItem>().minHeight);
        Text caption = list.GetItem(0).gameObject.GetComponent<SizedItem>().CaptionText;
        // A view plays its enter animation when created, so its caption starts at alpha 0.
        Assert.Equal(0f, caption.GetComponent<CanvasGroup>().alpha);      // entering as it is created
        Host.Run(0.5f);
        Assert.Equal(1f, caption.GetComponent<CanvasGroup>().alpha, 3);

        list.PlayItemsExitAnim();
        Host.Run(0.5f);
        Assert.Equal(0f, caption.GetComponent<CanvasGroup>().alpha, 3);
        // The exit animation fades the caption out and shrinks it to 0.85; the enter animation
        // restores both.
        Assert.Equal(0.85f, caption.transform.localScale.x, 3);
        list.PlayItemsEnterAnim();
        Host.Run(0.5f);
        Assert.Equal(1f, caption.GetComponent<CanvasGroup>().alpha, 3);
        Assert.Equal(1f, caption.transform.localScale.x, 3);

        list.ScrollTo(4);
        Host.Step();
        // The maximum scroll is 420 - 260 = 160, so the view spans 160 to 420: a (0 to 50) drops
        // out and e comes in.
        Assert.Equal(new[] { "bbbbbbbbbbbb", "ccc", "dddddddddd", "eeeeeeee" }, Captions(list));
        // fffff measures 50 like the first entry, and removing it leaves the same views.
        list.AddItem("fffff");                                  // as tall as the first entry, then removed again
        list.RemoveItem(5);
        Host.Step();
        Assert.Equal(new[] { "bbbbbbbbbbbb", "ccc", "dddddddddd", "eeeeeeee" }, Captions(list));

        // Entries 160 wide with a nominal width of 100, scrolled to 300: b (170-330) is partly in view and keeps its view.
        UIListView row = BuildList(new UIListView.LayoutSetting { layoutMode = UIListView.LayoutMode.Horizontal, autoItemSize = true, itemSize = new Vector2(100f, 42f) }, template);
        foreach (string text in new[] { "a", "b", "c", "d" }) row.AddItem(text);
        Host.Step();
        row.ScrollRect.normalizedPosition = new Vector2(300f / (4 * 160 + 3 * 10 - 160), 0f);
        Host.Step(2);
        Assert.Equal(new[] { "b", "c" }, Captions(row));
        // c spans 340 to 500; at 340 the 160-wide viewport holds c alone, and d starts at 510.
        row.ScrollTo(2);                                        // c starts at 2 x (160 + 10)
        Host.Step(2);
        Assert.Equal(new[] { "c" }, Captions(row));
        Assert.Empty(Errors);
    }

    [Fact]
    public void U9_UIControls_button_graphic_and_image_factories()
    {
        var art = new UIControls.Resources { standard = new Sprite(), noiseDefault = new Sprite() };
        GameObject button = UIControls.CreateUIButton(art);
        Assert.Same(art.standard, button.GetComponent<Image>().sprite);
        Assert.Equal("Button", button.GetComponentInChildren<Text>().text);
        int clicks = 0;
        // The listener takes the button as its argument, and one click counts once.
        button.GetComponent<UIButton>().onClick.AddListener(b => clicks++);
        Assert.True(Host.Click("Button"));
        Assert.Equal(1, clicks);
        Assert.NotNull(UIControls.CreateEmptyGraphic().GetComponent<EmptyGraphic>());
        Assert.Same(art.noiseDefault, UIControls.CreateDistortionImage(art).GetComponent<DistortionImage>().noiseSprite);
        Assert.Empty(Errors);
    }
}
