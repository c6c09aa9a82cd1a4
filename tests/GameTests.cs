using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriviRio.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's jobs G1..G14 from the start. Most run the built player (player.dll beside the tests) as a
// process of its own on a command script and read what it prints and saves. Jobs whose state a script
// can't reach for sure (timers, random maps) run the start in this process and use the game's statics.
public class GameTests : StandInTest
{
    // ---- the player as a process (StandInTest.Play) ----

    // What each `show` printed, in order.
    static List<string> Shows(string output) => output.Split("\n> ").Where(block => block.StartsWith("show")).ToList();

    static int Count(string text, string part) => text.Split(part).Length - 1;

    UserModel Saved() => JsonUtility.FromJson<UserModel>(File.ReadAllText(Path.Combine(SaveDir, "user.txt")));

    // ---- the start in this process ----

    static readonly List<string> Logs = new List<string>();
    static GameTests() { Application.logMessageReceived += (text, stack, type) => Logs.Add(text); }

    static readonly string[] Windows =
    {
        GameViewPresenters.MainUI, GameViewPresenters.FailedUI, GameViewPresenters.WinUI, GameViewPresenters.SettingWindow,
        GameViewPresenters.GameHelpWindow, GameViewPresenters.NomalQuitWindow, GameViewPresenters.EditorAdsWindow, GameViewPresenters.AdsShowWindow
    };

    // Starts the game as the player does. The game's statics outlive Host.Reset: the flags a former run
    // left are put back first, and the window handles it left open are dropped once the new UIManager is up.
    void StartGame()
    {
        Host.Reset();
        Host.PersistentDataPath = SaveDir;
        GameIngUtils.isStop = GameIngUtils.bGameOver = GameIngUtils.bOverChapter = GameIngUtils.isPlaying = GameIngUtils.nextClick_creteSpeed = false;
        GameIngUtils.ienable = 1;
        GameIngUtils.chapterScore = GameIngUtils.iRebirthNum = 0;
        DynamiPointUtils.iDynamiPointId = DynamiPointUtils.iNoneOpenAdsCnt = 0;
        AdsManager.callback_ads.Clear();
        Logs.Clear();
        SceneBuilder.Register();
        Host.LoadScene(0);
        Host.Step(3);
        foreach (string w in Windows) GameViewPresenters.CloseWindow(w);
    }

    // The newest active object of that name (the one Host.Click would press), or null.
    static GameObject Active(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name && t.gameObject.activeInHierarchy)?.gameObject;

    static int ActiveCount(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name && t.gameObject.activeInHierarchy);

    // Steps frame by frame until done, at most seconds long; whether it got done.
    static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int frames = 0; !done(); frames++)
        {
            if (frames >= seconds * 60) return false;
            Host.Step();
        }
        return true;
    }

    static float BarLength => ((RectTransform)Active("Body").transform).sizeDelta.x;

    // GameIngView's debug fields: bar length and speed, applied by BtnSure.
    static void SetBar(string length, string speed = "")
    {
        Active("TextLength").GetComponent<Text>().text = length;
        Active("TextSpeed").GetComponent<Text>().text = speed;
        Assert.True(Host.Click("BtnSure"));
    }

    // ---- G1..G14 ----

    [Fact]
    public void G1_Start_up_opens_game_screen_and_menu_then_closes_the_splash()
    {
        string output = Play("show", "wait 1.1", "show", "wait 2.5", "show");
        List<string> shows = Shows(output);
        Assert.Contains("splash: shown", shows[0]);
        Assert.Contains("screen: -", shows[0]);
        Assert.Contains("screen: GameIngView\nwindows: MainUIWindow\nsplash: shown", shows[1]);
        Assert.Contains("[MainUIWindow]\n  TextLevelNow: 1\n  TextLevelNext: 2\n  TextRoundLevel: 0\n  TextBest: 0\n  buttons: BtnStart BtnSetting BtnHelp", shows[1]);
        Assert.DoesNotContain("splash", shows[2]);
        // Ads, then statistics at load; StartGame once the splash closes, and no quit to report.
        int ads = output.IndexOf("editor advertising InitAds"), stats = output.IndexOf("editor datastatistics InitStatistics");
        int started = output.IndexOf("EventComplete --- type：StartGame,_adsSoltid：,_level：1");
        Assert.True(ads >= 0 && ads < stats && stats < output.IndexOf("> show") && output.IndexOf("> wait 2.5") < started, output);
        Assert.DoesNotContain("QuitGame", output);
        Assert.Equal(1, Saved().level);
    }

    [Fact]
    public void G2_Play_a_level_cuts_blades_and_the_win_slides_in_the_next_board()
    {
        // The bar points +x after two turns; a tap then swaps onto the board and the sweep clears it.
        string output = Play("wait 5", "click BtnStart", "wait 0.6", "show", "wait 3.4", "click TapArea", "wait 6", "show", "wait 3");
        List<string> shows = Shows(output);
        Assert.Contains("Lbl(Clone): +10", shows[0]);
        Assert.Contains("windows: -", shows[0]);
        Assert.Contains("TextRoundLevel: 1", shows[1]);
        int score = int.Parse(shows[1].Split("TextScore:  ")[1].Split('\n')[0]);
        Assert.True(score > 100 && score % 10 == 0, shows[1]);
        // The next map of the round starts by itself and is reported as level 2.
        Assert.Contains("type：Level,_adsSoltid：,_level：2", output);
        Assert.Equal(1, Saved().level);
    }

    [Fact]
    public void G3_Fail_opens_FailedUI_saves_the_best_and_Quit_starts_a_fresh_round()
    {
        File.WriteAllText(Path.Combine(SaveDir, "user.txt"), "{\"level\":1,\"score\":5}");
        string output = Play("wait 5", "click BtnStart", "wait 1.5", "click TapArea", "wait 1", "show", "click BtnQuit", "wait 4", "show");
        List<string> shows = Shows(output);
        Assert.Contains("windows: FailedUI", shows[0]);
        string failed = shows[0].Split("[FailedUI]")[1];
        Assert.Contains("TextBest: 5", failed);                          // the best before this round
        Assert.EndsWith("buttons: BtnQuit", failed.TrimEnd());          // no Continue without a reward ad
        int score = int.Parse(failed.Split("TextScore: ")[1].Split('\n')[0]);
        Assert.True(score > 5);
        Assert.Equal(score, Saved().score);
        Assert.Contains("windows: -", shows[1]);
        Assert.Contains("TextRoundLevel: 0", shows[1]);
        Assert.Equal(2, Count(output, "type：Level,_adsSoltid：,_level：1"));   // the fresh round started
    }

    [Fact]
    public void G4_Seeds_grow_flowers_three_eaten_start_fever_and_unwatched_flowers_wither()
    {
        // Seeds land near the cut tile, or anywhere when too few tiles are near: new boards until all are in reach.
        bool fever = false;
        for (int board = 0; board < 5 && !fever; board++)
        {
            StartGame();
            Host.Run(5);
            // A wide large map without stones, loaded as MainUIWindow's debug Next loads one: no bar here clears it.
            GameIngView.I.InitMap(DynamiPointUtils.getMapdata(2, 3));
            Host.Run(4);
            Assert.True(Host.Click("BtnStart"));
            GameIngView.I.RemoveAddEvent();                        // instead of the random 5-10 s timer,
            GameIngUtils.nextClick_creteSpeed = true;             // what it sets, now
            Assert.True(RunUntil(() => ActiveCount("Flower(Clone)") == 3, 4));   // the next cut spread three seeds
            Assert.NotNull(Active("Fever"));
            SetBar("250");
            fever = RunUntil(() => Active("FeverPip3") != null, 5);
        }
        Assert.True(fever);
        Assert.Contains("Lbl(Clone): +50", ScreenPrinter.Print());
        Assert.Equal(0, ActiveCount("Flower(Clone)"));
        Host.Run(1.5f);
        Assert.Equal(300f, BarLength);                             // fever: the long bar, double points
        Assert.True(RunUntil(() => ScreenPrinter.Print().Contains(": +20"), 4));
        Host.Run(10f);
        Assert.Equal(160f, BarLength);                             // over after 10 s
        Assert.Null(Active("FeverPip1"));

        GameIngUtils.nextClick_creteSpeed = true;
        SetBar("330");                                             // cuts past the fever's reach, spreading seeds there
        Assert.True(RunUntil(() => ActiveCount("Seed(Clone)") > 0, 4));
        SetBar("1");                                               // and no flower is in reach any more
        Assert.True(RunUntil(() => ActiveCount("Flower(Clone)") == 3, 4));
        Assert.False(RunUntil(() => ActiveCount("Flower(Clone)") == 0, 7));
        Assert.True(RunUntil(() => ActiveCount("Flower(Clone)") == 0, 2));   // withered
        Assert.Null(Active("FeverPip1"));
        Host.Run(1.2f);
        Assert.Equal(160f, BarLength);                             // a withering resets the bar

        int runs = 0;                                              // a timed callback that adds itself again runs again
        System.Action again = null;
        again = () => { if (++runs < 3) TimerEventManager.I.AddEvent(0.5f, again); };
        TimerEventManager.I.AddEvent(0.5f, again);
        Transform parent = new GameObject("Tile").transform, seed = new GameObject("Seed", typeof(MoveTo)).transform;
        parent.position = new Vector3(44, 0, 0);                   // a seed under a moved tile flies to the world point given
        seed.SetParent(parent, false);
        seed.GetComponent<MoveTo>().MoveTodh(new Vector3(88, 44, 0));
        Host.Run(2f);
        Assert.Equal(3, runs);
        Assert.True((seed.position - new Vector3(88, 44, 0)).magnitude < 0.01f, seed.position.ToString());
        // Each tile has a grass two places on, the last two wrapping round.
        Assert.All(UnityEngine.Object.FindObjectsOfType<Grass>(), g => Assert.NotNull(GameIngUtils.getGrassByNear(g)));
    }

    [Fact]
    public void G5_Stone_takes_three_hits_then_breaks_for_40()
    {
        StartGame();
        Host.Run(5);
        // A medium map with a stone beside the centre, loaded as MainUIWindow's debug Next loads one.
        GameIngView.I.InitMap(DynamiPointUtils.getMapdata(1, 3));
        Host.Run(4);
        int score = GameIngView.I.Score;
        GameIngPresenters.UpdateScore(10);                         // two additions in one frame both count
        GameIngPresenters.UpdateScore(40);
        Host.Step(2);
        Assert.Equal(score + 50, GameIngView.I.Score);
        Assert.True(Host.Click("BtnStart"));
        GameIngView.I.RemoveAddEvent();                            // no seed timer: a fever would break it at once
        var models = new List<string>();
        bool labelled = false;
        Assert.True(RunUntil(() =>
        {
            string model = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.parent != null && t.parent.parent != null && t.parent.parent.name == "StoneTile(Clone)").Select(t => t.name).LastOrDefault();
            if (model != null && model != models.LastOrDefault()) models.Add(model);
            labelled |= ScreenPrinter.Print().Contains("Lbl(Clone): +40");
            return labelled;
        }, 20));
        Assert.Equal(new[] { "Stone3(Clone)", "Stone2(Clone)", "Stone1(Clone)", "StoneBroken(Clone)" }, models);
    }

    [Fact]
    public void G6_WinUI_Next_and_Quit_go_on_to_the_next_round()
    {
        StartGame();
        Host.Run(5);
        Assert.True(Host.Click("BtnStart"));
        Host.Run(1);
        for (int round = 1; round <= 2; round++)
        {
            // GameIngView's debug win, each once the level before has started.
            for (int i = 0; i < 5; i++) { Assert.True(Host.Click("BtnNext")); Host.Run(7); }
            Assert.Contains("[WinUI]\n  TextLevelNow: " + round + "\n  TextLevelNext: " + (round + 1) + "\n  TextRoundLevel: 0\n  buttons: BtnNext BtnQuit", ScreenPrinter.Print());   // no Get
            Assert.True(Host.Click(round == 1 ? "BtnNext" : "BtnQuit"));
            Host.Run(5);
            string next = ScreenPrinter.Print();
            Assert.Contains("windows: -", next);
            Assert.Contains("TextLevelNow: " + (round + 1) + "\n  TextLevelNext: " + (round + 2) + "\n  TextRoundLevel: 0", next);
        }
        Assert.Equal(3, Saved().level);
        // The next round's first level plays: a tap while the far end is over a tile swaps onto it and cuts there.
        PlayerControll bar = GameIngPresenters.playerControll;
        Assert.True(RunUntil(() => GameIngUtils.bCanClick && GameIngUtils.isOverTile(bar.transform_end), 3));
        int grass = GameIngUtils.grassCnt;
        Assert.True(Host.Click("TapArea"));
        Assert.True(RunUntil(() => GameIngUtils.grassCnt < grass, 1));
        Assert.DoesNotContain("FailedUI", ScreenPrinter.Print());
    }

    [Fact]
    public void G7_Settings_toggles_are_saved_and_set_the_music_volume()
    {
        StartGame();
        Host.Run(5);
        Assert.Equal(1f, AudioPlayer.Inst.MusicVolume);            // faded in after the splash
        Assert.True(Host.Click("BtnSetting"));
        Host.Run(0.5f);
        Assert.Contains("buttons: BtnMusic(on) BtnSound(on) BtnShake(on) BtnClose", ScreenPrinter.Print());
        foreach (string toggle in new[] { "BtnMusic", "BtnSound", "BtnShake" }) Assert.True(Host.Click(toggle));
        Assert.Equal(0f, AudioPlayer.Inst.MusicVolume);
        UserModel saved = Saved();
        Assert.False(saved.bOpenMusic || saved.bOpenSound || saved.bOpenShake);
        Assert.True(Host.Click("BtnClose"));
        Host.Run(1f);
        Assert.DoesNotContain("SettingWindow", ScreenPrinter.Print());
        Assert.True(Host.Click("BtnSetting"));
        Host.Run(0.5f);
        Assert.Contains("buttons: BtnMusic(off) BtnSound(off) BtnShake(off) BtnClose", ScreenPrinter.Print());
        Assert.True(Host.Click("BtnMusic"));
        Assert.Equal(1f, AudioPlayer.Inst.MusicVolume);
        Assert.True(Saved().bOpenMusic);
    }

    [Fact]
    public void G8_Help_opens_and_closes_quit_dialog_Canel_closes_Sure_reports_and_quits()
    {
        string output = Play("wait 5", "click BtnHelp", "wait 0.5", "show", "click BtnClose", "wait 0.5", "show",
            "back", "wait 0.5", "click BtnCanel", "wait 0.5", "show", "back", "wait 0.5", "show", "click BtnSure", "wait 1", "show");
        List<string> shows = Shows(output);
        Assert.Contains("windows: MainUIWindow, GameHelpWindow", shows[0]);
        Assert.Contains("windows: MainUIWindow\n", shows[1]);
        Assert.Contains("windows: MainUIWindow\n", shows[2]);
        Assert.Contains("windows: MainUIWindow, NomalQuitWindow", shows[3]);
        Assert.Contains("buttons: BtnSure BtnCanel", shows[3]);
        Assert.Equal(4, shows.Count);                              // the game quit before the last show
        string end = output.Substring(output.IndexOf("> click BtnSure"));
        Assert.Contains("EventComplete --- type：QuitGame,_adsSoltid：,_level：1", end);
        Assert.EndsWith("(the game quit)\n", end);
    }

    [Fact]
    public void G9_Back_key_opens_or_closes_the_quit_dialog_debounced()
    {
        var commands = new List<string>
        {
            "wait 5", "back", "back", "wait 0.5", "show", "back", "wait 0.5", "show",
            "click BtnSetting", "wait 0.5", "back", "wait 0.5", "click BtnHelp", "wait 0.5", "back", "wait 0.5", "show",
            "click BtnStart", "wait 0.4", "back", "wait 0.3", "show", "back", "wait 0.8", "click TapArea", "wait 1",
            "back", "wait 0.5", "show", "back", "wait 0.5", "show", "click BtnQuit", "wait 4"
        };
        for (int i = 0; i < 5; i++) commands.AddRange(new[] { "click BtnNext", "wait 4" });
        commands.AddRange(new[] { "back", "wait 0.5", "show" });
        List<string> shows = Shows(Play(commands.ToArray()));
        Assert.Contains("windows: MainUIWindow, NomalQuitWindow\n", shows[0]);   // the second press came too soon
        Assert.Contains("windows: MainUIWindow\n", shows[1]);
        Assert.Contains("windows: MainUIWindow\n", shows[2]);                    // settings and help closed
        Assert.Contains("windows: NomalQuitWindow\n", shows[3]);                 // over the game
        Assert.Contains("windows: FailedUI, NomalQuitWindow\n", shows[4]);
        Assert.Contains("windows: FailedUI\n", shows[5]);
        Assert.Contains("windows: WinUI, NomalQuitWindow\n", shows[6]);
    }

    [Fact]
    public void G10_Level_view_shows_levels_round_progress_and_crown()
    {
        StartGame();
        Host.Run(5);
        Assert.True(Host.Click("BtnStart"));
        Host.Run(1f);
        Transform view = GameIngView.I.levelUI.transform;
        for (int done = 0; done < 5; done++)
        {
            GameObject crown = view.Find("Crown").gameObject;
            Assert.Equal(new[] { "1", "2", done.ToString() }, new[] { "TextLevelNow", "TextLevelNext", "TextRoundLevel" }.Select(n => view.Find(n).GetComponent<Text>().text));
            Assert.Equal(done / 5f, view.Find("RoundProgress").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(done > 0, crown.activeSelf);
            if (done > 0) Assert.Equal(-140f + 56 * done, crown.transform.localPosition.x);
            Assert.True(Host.Click("BtnNext"));                    // GameIngView's debug win
            Host.Run(4f);
        }
        // The round is over: WinUI's view shows the level done, full, without the crown.
        Transform win = UnityEngine.Object.FindObjectOfType<WinWindow>().transform.Find("Panel/LevelView");
        Assert.Equal("1 2", win.Find("TextLevelNow").GetComponent<Text>().text + " " + win.Find("TextLevelNext").GetComponent<Text>().text);
        Assert.Equal(1f, win.Find("RoundProgress").GetComponent<Image>().fillAmount);
        Assert.False(win.Find("Crown").gameObject.activeSelf);
        Assert.True(Host.Click("BtnNext"));
        Host.Run(5f);
        Assert.Equal("2 3 0", string.Join(" ", new[] { "TextLevelNow", "TextLevelNext", "TextRoundLevel" }.Select(n => view.Find(n).GetComponent<Text>().text)));
    }

    [Fact]
    public void G11_Rounds_take_two_small_two_medium_one_large_none_from_the_two_rounds_before()
    {
        StartGame();
        List<string>[] pools = Enumerable.Range(1, 3).Select(n => JsonUtility.FromJson<MapJson>(
            File.ReadAllText(Path.Combine(SceneBuilder.DataFolder(), "mapdata_" + n + ".json"))).MapData.Select(m => m.map).ToList()).ToArray();
        var rounds = new List<List<string>>();
        for (int i = 0; i < 12; i++)
        {
            List<string> round = DynamiPointUtils.mapDatas_now.Select(m => m.map).ToList();
            int[] takes = { 2, 2, 1 };
            for (int p = 0, at = 0; p < 3; at += takes[p], p++)
            {
                List<string> picked = round.Skip(at).Take(takes[p]).ToList();
                Assert.True(picked.All(pools[p].Contains) && picked.Distinct().Count() == takes[p]);
            }
            Assert.Empty(round.Intersect(rounds.Skip(rounds.Count - 2).SelectMany(r => r)));
            rounds.Add(round);
            for (int level = 0; level < 5; level++) DynamiPointUtils.isEndLv(out _, out _);   // the round's five levels won; the last ends it
        }
    }

    [Fact]
    public void G12_Focus_loss_stores_the_quit_and_regain_clears_it()
    {
        string output = Play("wait 5", "focus off", "focus on");
        string off = output.Substring(output.IndexOf("> focus off")), on = output.Substring(output.IndexOf("> focus on"));
        Assert.Contains("EventComplete --- type：QuitGame,_adsSoltid：,_level：1", off.Substring(0, off.IndexOf("> focus on")));
        Assert.Contains("EventComplete --- type：StartGame,_adsSoltid：,_level：1", on);
        Assert.Equal("", Saved().quitGameInfo);

        Play("wait 5", "focus off");
        UserModel saved = Saved();
        Assert.Equal("1&", saved.quitGameInfo);
        Assert.True(long.Parse(saved.quitDate) > 0);
        // The next start reports the quit once and clears it.
        output = Play("wait 5") + Play("wait 5");
        Assert.Equal(1, Count(output, "type：QuitGame,_adsSoltid：,_level：1"));
        Assert.Equal("", Saved().quitGameInfo);
    }

    [Fact]
    public void G13_Ads_and_statistics_judges_reward_callback_and_ad_windows()
    {
        StartGame();
        Host.Run(5);
        Assert.Contains("editor advertising InitAds", Logs);
        // Interstitials: the editor policy allows none; the pass counter allows passes 1 and 3 once a chapter.
        Assert.False(AdsStrategyManager.InterAdsJudge(out _));
        Assert.Contains(Logs, l => l.StartsWith("editor datastatistics CanPlayAdsOfType"));
        AdsStrategyManager.m_bFreeToWatchInterAds = false;
        AdsStrategyManager.m_iInterAdsShowCnt = 0;
        Assert.Equal(new[] { true, false, true, false, false },
            new[] { (false, 1), (false, 1), (false, 3), (true, 3), (false, 3) }.Select(c => AdsStrategyManager.InterAdsJudge(c.Item1, c.Item2)));
        Assert.True(AdsStrategyManager.InterAdsJudge(false, 1));   // the chapter end started the count again

        // A reward result from the native side reaches the pending callback once.
        var results = new List<bool>();
        AdsManager.callback_ads.Add((state, ok) => results.Add(ok));
        Active("AdsHandleResult").SendMessage("HandleRewardResult", "ok");
        Active("AdsHandleResult").SendMessage("HandleRewardResult", "ok");   // nothing pending: logged
        Assert.Equal(new[] { true }, results);
        Assert.Contains(Logs, l => l.Contains("unity logerror"));

        // The editor ad window sends a simulated result to the pending callback and closes.
        AdsManager.callback_ads.Add((state, ok) => results.Add(ok));
        EditorAdsPresenters.strAdsType = "Reward";
        EditorAdsPresenters.ShowEditorAds();
        Host.Run(0.5f);
        Assert.Contains("[EditorAdsWindow]\n  TextAdsType: Reward", ScreenPrinter.Print());
        Assert.True(Host.Click("BtnClick"));
        Host.Run(1f);
        Assert.Equal(new[] { true, true }, results);
        Assert.DoesNotContain("EditorAdsWindow", ScreenPrinter.Print());

        GameViewPresenters.OpenWindow(GameViewPresenters.AdsShowWindow);
        Host.Run(0.5f);
        Assert.Contains("windows: MainUIWindow, AdsShowWindow", ScreenPrinter.Print());
        Assert.True(Host.Click("BtnClose"));
        Host.Run(1f);
        Assert.DoesNotContain("AdsShowWindow", ScreenPrinter.Print());
    }

    [Fact]
    public void G14_Debug_BtnSure_sets_bar_length_and_speed_BtnNext_wins()
    {
        StartGame();
        Host.Run(5);
        Assert.True(Host.Click("BtnStart"));
        Host.Run(1.2f);
        SetBar("120", "6");
        Host.Run(1.5f);                                            // grown and zoomed
        Assert.Equal(120f, BarLength);
        Transform bar = GameIngView.I.player.transform;
        float before = bar.eulerAngles.z;
        Host.Step();
        Assert.Equal(6f, Math.Abs((bar.eulerAngles.z - before + 540f) % 360f - 180f), 2);

        SetBar("long");
        Assert.Contains(Logs, l => l.StartsWith("e:System.FormatException"));
        Host.Run(1.2f);
        Assert.Equal(120f, BarLength);

        Assert.True(Host.Click("BtnNext"));
        Host.Run(4f);
        Assert.Contains("TextRoundLevel: 1", ScreenPrinter.Print());
    }

    // ---- error paths ----

    [Fact]
    public void Save_with_a_level_below_1_is_mended_older_saves_keep_defaults()
    {
        File.WriteAllText(Path.Combine(SaveDir, "user.txt"), "{\"level\":0,\"score\":70}");
        string output = Play("wait 1.1", "show");
        Assert.Contains("TextBest: 70", output);
        Assert.Contains("[MainUIWindow]\n  TextLevelNow: 1", output);
        UserModel saved = Saved();
        Assert.Equal(1, saved.level);
        Assert.True(saved.bOpenMusic && saved.bOpenSound && saved.bOpenShake);
    }
}
