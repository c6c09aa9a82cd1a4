/*
 * Tests for UIManager that build a manager from view templates through UiFixture, then drive it
 * through Host, which advances simulated time with Step and Run and clicks objects by name.
 * Transitions take time, so the checks of finished states come after a Host.Run long enough for
 * the animations. The three tests cover screen sliding with current and previous tracking, window
 * stacking under a shared dimming overlay with top-down closing, and button dispatch to handler
 * methods with a repeat interval.
 */
using System.Collections.Generic;
using PriviRio.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiManagerTests : StandInTest
{
    /// <summary>
    /// Screen whose handlers count clicks: BtnPlus adds 1 and Btn adds 10, so U6 can tell from the
    /// total which handler ran.
    /// </summary>
    public class CounterView : ScreenView
    {
        public int plus;
        void OnBtnPlusClick() { plus++; }
        void OnBtnClick() { plus += 10; }
    }

    /// <summary>
    /// Gives a screen template a SimpleViewEffect with an empty clip list and the screen defaults,
    /// which supply the slide that U1 samples mid-way.
    /// </summary>
    static void ScreenEffects(GameObject go)
    {
        var eff = go.AddComponent<SimpleViewEffect>();
        SceneBuilder.Set(eff, "m_EffectClips", new EffectClipList());
        SimpleViewEffect.SetScreenDefault(eff);
    }

    static Transform PopupLayer(UIManager ui) { return ui.GetLayer(LayerName.Popup); }

    [Fact]
    public void U1_GoToScreen_slides_screens_and_tracks_current_and_previous()
    {
        UIManager ui = UiFixture.BuildManager(null,
            UiFixture.Template<ScreenView>("Home", ViewType.Screen, build: ScreenEffects),
            UiFixture.Template<ScreenView>("Shop", ViewType.Screen, build: ScreenEffects));
        ui.GoToScreen("Home");
        Host.Run(0.5f);
        ScreenView home = ui.CurrentScreen;
        Assert.Equal("Home", home.TemplateName);
        Assert.Null(ui.PreviousScreen);

        ui.GoToScreen("Shop", "enter", "exit");
        ui.GoToScreen("Home");                 // dropped: a transition is running
        // Ten steps land inside the transition, so both screens can be caught while they move.
        Host.Step(10);
        Assert.True(ui.IsTransiting());
        var shop = (RectTransform)ui.GetLayer(LayerName.Screen).GetChild(1);
        Assert.True(shop.localPosition.x > 0f);          // entering from the right
        Assert.True(home.transform.localPosition.x < 0f); // leaving to the left
        Host.Run(1f);
        Assert.False(ui.IsTransiting());
        Assert.Equal("Shop", ui.CurrentScreen.TemplateName);
        Assert.Same(home, ui.PreviousScreen);
        // The third argument is the decimal precision, so x must round to 0.000 once the slide
        // ends.
        Assert.Equal(0f, ui.CurrentScreen.transform.localPosition.x, 3);
        Assert.True(home == null);                        // not cached: destroyed
    }

    [Fact]
    public void U2_Windows_popup_with_overlay_sort_and_close_top_down()
    {
        // The third argument orders windows: A (5) sorts above B (0), so the layer reads B,
        // overlay, A even though B opened second.
        UIManager ui = UiFixture.BuildManager(null,
            UiFixture.Template<WindowView>("A", ViewType.Window, 5),
            UiFixture.Template<WindowView>("B", ViewType.Window, 0),
            UiFixture.Template<WindowView>("C", ViewType.Window, 9));
        string a = ui.PopupWindow("A");
        string b = ui.PopupWindow("B");
        Host.Run(1f);
        Transform layer = PopupLayer(ui);
        var order = new List<string>();
        for (int i = 0; i < layer.childCount; i++)
            order.Add(layer.GetChild(i).GetComponent<WindowView>() != null ? layer.GetChild(i).name : "overlay");
        Assert.Equal(new[] { b, "overlay", a }, order);   // the overlay dims all but the top window
        Assert.Equal(a, ui.GetTopWindow().ViewName);
        Image overlay = layer.GetChild(1).GetComponent<Image>();
        // The alpha is compared to two decimals, so it must round to 0.30.
        Assert.Equal(0.3f, overlay.color.a, 2);

        ui.CloseWindow(a);
        // One step starts A closing, so the repeated call finds a window already closing.
        Host.Step();
        ui.CloseWindow(a);                                // again while it closes: ignored
        Assert.True(ui.IsTransiting());
        Host.Run(1f);
        Assert.Equal(1, ui.GetWindowCount());
        Assert.Equal(b, layer.GetChild(1).name);          // overlay handed down below B
        // The same overlay object moves down instead of being recreated.
        Assert.Same(overlay, layer.GetChild(0).GetComponent<Image>());

        string c = ui.PopupWindow("C");
        Host.Run(1f);
        var closed = new List<string>();
        ui.GetWindow(b).onClose.AddListener(d => closed.Add(b));
        ui.GetWindow(c).onClose.AddListener(d => closed.Add(c));
        ui.CloseAllWindow();
        Assert.Null(ui.PopupWindow("A"));                 // refused while all close
        Host.Run(2f);
        // C, sorted 9, sits on top and closes before B.
        Assert.Equal(new[] { c, b }, closed);
        Assert.Equal(0, ui.GetWindowCount());
        Assert.True(overlay == null);
        Assert.False(ui.IsTransiting());

        ui.CloseAllWindow();                              // none open: later windows still open
        ViewTemplate cached = UiFixture.Template<WindowView>("D", ViewType.Window);
        cached.cache = true;
        ui.ViewTemplates.Add(cached);
        string d = ui.PopupWindow("D");
        Host.Run(1f);
        Assert.Equal(1, ui.GetWindowCount());
        ui.CloseWindow(d);                                // parked in the cache
        Host.Run(1f);
        // The first D takes the parked view; the second needs a new instance because that view is
        // in use.
        string d1 = ui.PopupWindow("D"), d2 = ui.PopupWindow("D");  // the cached view, then a second D
        Host.Run(1f);
        Assert.NotSame(ui.GetWindow(d1), ui.GetWindow(d2));
    }

    [Fact]
    public void U6_Action_buttons_reach_their_handler_once_per_interval()
    {
        UIManager ui = UiFixture.BuildManager(null,
            UiFixture.Template<CounterView>("Counter", ViewType.Screen, build: go => { UiFixture.Child(go, "BtnPlus", typeof(RectTransform), typeof(UIButton)); UiFixture.Child(go, "Btn", typeof(RectTransform), typeof(UIButton)); }),
            UiFixture.Template<WindowView>("Dialog", ViewType.Window, build: go => UiFixture.Child(go, "BtnClose", typeof(RectTransform), typeof(UIButton))));
        ui.GoToScreen("Counter");
        Host.Run(0.5f);
        var view = (CounterView)ui.CurrentScreen;
        Assert.True(Host.Click("BtnPlus"));
        Host.Step();
        Assert.True(Host.Click("BtnPlus"));               // inside the 0.3 s interval: ignored
        Assert.Equal(1, view.plus);
        // 0.4 s passes the 0.3 s interval, so the next click counts.
        Host.Run(0.4f);
        Host.Click("BtnPlus");
        Assert.Equal(2, view.plus);
        Assert.True(Host.Click("Btn"));                   // nothing left after the prefix: OnBtnClick
        // 2 from BtnPlus plus 10 from Btn gives 12.
        Assert.Equal(12, view.plus);

        ui.PopupWindow("Dialog");
        Host.Run(1f);
        WindowView dialog = ui.GetTopWindow();
        int begun = 0;
        // The counter grows on each attempt, so only the first close is cancelled and the second
        // goes through.
        dialog.onBeginClose.AddListener(c => { if (begun++ == 0) dialog.CancelClose(); });
        Assert.True(Host.Click("BtnClose"));              // cancelled by the listener
        Host.Run(1f);
        Assert.Equal(1, ui.GetWindowCount());
        Assert.True(Host.Click("BtnClose"));
        Host.Run(1f);
        Assert.Equal(0, ui.GetWindowCount());
    }
}
