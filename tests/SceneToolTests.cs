/*
 * Builds each of the game's scene tools through the test host, advances it by frames (Host.Step)
 * or seconds (Host.Run), and asserts on the transforms, texts, drawn GUI, logs or saved data that
 * result. Scene registers a build callback as scene 0 and loads it. Add, Model and Mat supply
 * components with serialized fields, blank prefabs and named materials. The map helpers read the
 * same mapdata JSON files the tools are given, so expected tiles always come from the levels
 * actually loaded. AssertTiles is the board check shared by T1 and T2, and T10 touches saved user
 * data and the game context, which it unregisters again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriviRio.Common;
using PriviRio.Framework;
using TapticPlugin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// T1..T10: the scene tools of the game. Each test is the host: it loads a scene holding the tool with
// its serialized fields (blank placeholder art), steps the stand-in player and reads the result.
public class SceneToolTests : StandInTest
{
    // ---- building ----

    // Loads one scene made by build; as with Unity's loader, Awake runs after the fields are set.
    static void Scene(Action build)
    {
        // build runs only during LoadScene, so any variable a test assigns inside it is still null
        // until the next line has returned.
        Host.RegisterScene(0, "Tools", build);
        Host.LoadScene(0);
    }

    // A component on a new object, with its serialized fields given as name, value pairs.
    static T Add<T>(string name, params object[] fields) where T : Component
    {
        T c = new GameObject(name).AddComponent<T>();
        // Arguments are read two at a time, e.g. ("m_textLv", code) sets m_textLv to code; a name
        // that is not a string throws InvalidCastException, and an odd count throws
        // IndexOutOfRangeException on the last name.
        for (int i = 0; i < fields.Length; i += 2) SceneBuilder.Set(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    // A blank model (prefab): a MeshRenderer, and a child with one if named.
    static GameObject Model(string name, string child = null) => Host.Asset(() =>
    {
        var go = new GameObject(name, typeof(MeshRenderer));
        // The child gets its own MeshRenderer, which T1 reads back on the child named top to find
        // the material chosen for a floor.
        if (child != null) new GameObject(child, typeof(MeshRenderer)).transform.SetParent(go.transform);
        return go;
    });

    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// The file is read as a TextAsset because the tools take their maps as serialized TextAsset
    /// fields.
    /// </summary>
    static TextAsset MapFile(int n) => new TextAsset(File.ReadAllText(Path.Combine(SceneBuilder.DataFolder(), "mapdata_" + n + ".json")));

    /// <summary>
    /// Parses the same text the tool receives, so Levels(2)[1] is entry 1 of mapdata_2.json,
    /// exactly as the tool sees it.
    /// </summary>
    static List<MapData> Levels(int n) => JsonUtility.FromJson<MapJson>(MapFile(n).text).MapData;

    /// <summary>
    /// The method group t.GetChild maps indices 0 to childCount - 1, giving the children in sibling
    /// order.
    /// </summary>
    static List<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToList();

    /// <summary>
    /// Compares by distance, not per axis: with the default 0.01, an error of (0, 0.008, 0.008) has
    /// length 0.0113 and fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", was " + actual);

    // The board holds a tile per map cell other than -1 (stones for 9), each on its own grid point.
    static List<Transform> AssertTiles(Transform board, string map)
    {
        // Splitting on both separators flattens the rows into one cell list, e.g. "1,-1&9,1" gives
        // four cells, so three tiles are expected, one of them a stone.
        string[] cells = map.Split('&', ',');
        List<Transform> tiles = Children(board);
        Assert.Equal(cells.Count(c => c != "-1"), tiles.Count);
        Assert.Equal(cells.Count(c => c == "9"), tiles.Count(t => t.name.StartsWith("Stone")));
        // Tiles sit on a 44-unit grid; T2's stone at (-220, -132) is (-5 × 44, -3 × 44). For
        // negative multiples the float remainder is -0, which still equals 0.
        Assert.All(tiles, t => Assert.True(t.localPosition.x % 44 == 0 && t.localPosition.y % 44 == 0));
        // Distinct positions must match the tile count, so no two tiles may share a grid point.
        Assert.Equal(tiles.Count, tiles.Select(t => t.localPosition).Distinct().Count());
        return tiles;
    }

    // ---- T1..T10 ----

    [Fact]
    public void T1_MapTestScreen_code_and_Sure_build_a_level_Next_steps_and_stays_on_last()
    {
        Transform board = null;
        Text code = null, now = null;
        var mats = new List<Material> { Mat("line0"), Mat("line1") };
        Scene(() =>
        {
            board = new GameObject("Board").transform;
            code = Add<Text>("TextLv");
            now = Add<Text>("TextLvNow");
            // Three map files fill the tool's three map slots; the level code typed later picks a
            // slot and an entry within it.
            Add<MapTestScreen>("MapTestScreen", "textAssetMap", MapFile(1), "textAssetMap_1", MapFile(2), "textAssetMap_2", MapFile(3),
                "layoutGroup", board, "m_objGrass", Model("Grass", "Floor"), "m_objGrass_1", Model("Stone"),
                "m_textLv", code, "m_btnSure", Add<Button>("BtnSure"), "m_btnNext", Add<Button>("BtnNext"), "m_textLv_now", now,
                "LitFloor", new List<GameObject> { Model("Floor0", "top"), Model("Floor1", "top"), Model("Floor2", "top") },
                "LitFloor_Mat", mats);
        });
        // On load the tool builds entry 0 of the first slot, shown as level "1".
        Assert.Contains(AssertTiles(board, Levels(1)[0].map), t => t.localPosition == Vector3.zero);   // the "z" centre
        Assert.Equal("1", now.text);

        // "1_1" selects slot textAssetMap_1 (mapdata_2) and its entry 1, which the next line
        // checks.
        code.text = "1_1";
        Assert.True(Host.Click("BtnSure"));
        List<Transform> tiles = AssertTiles(board, Levels(2)[1].map);
        Assert.Contains(tiles, t => t.localPosition == Vector3.zero);
        // Stones are skipped because the Stone model has no child, so GetChild(0) would throw.
        foreach (Transform tile in tiles.Where(t => !t.name.StartsWith("Stone")))
        {
            Transform floor = tile.GetChild(0).GetChild(0);   // the data's grass tiles are all id 1: LitFloor[1], unturned
            Assert.Equal("1", floor.name);
            Assert.Equal(Quaternion.identity, floor.localRotation);
            Assert.Contains(floor.Find("top").GetComponent<MeshRenderer>().sharedMaterial, mats);
        }

        // One Next moves from entry 1 to entry 2, and the level is displayed as index + 1, hence
        // "3".
        Assert.True(Host.Click("BtnNext"));
        AssertTiles(board, Levels(2)[2].map);
        Assert.Equal("3", now.text);
        List<MapData> medium = Levels(2);
        // Clicking Count times is more than enough to reach the end, and the text must then read
        // Count, so Next never moves past the last entry.
        for (int i = 0; i < medium.Count; i++) Host.Click("BtnNext");
        AssertTiles(board, medium[medium.Count - 1].map);
        Assert.Equal(medium.Count.ToString(), now.text);
    }

    [Fact]
    public void T2_Test_InitMap_places_tiles_button_logs_press_and_click()
    {
        Transform board = null;
        Test test = null;
        Scene(() =>
        {
            board = new GameObject("Board").transform;
            test = Add<Test>("Test", "layoutGroup", board, "m_objGrass", Model("Grass", "Floor"), "m_objGrass_1", Model("Stone"),
                "button", Add<ButtonDownClick>("TapArea"));
        });
        // InitMap is called directly on the first level of mapdata_2; the scene itself builds no
        // board here.
        test.InitMap(Levels(2)[0]);
        AssertTiles(board, Levels(2)[0].map);
        // The last "_" cell (row 5, column 5) is the centre: the stone at row 0, column 2 lies 5 rows and 3 columns off.
        Assert.Equal(new Vector3(-220, -132, 0), Children(board).Single(t => t.name.StartsWith("Stone")).localPosition);

        var logs = new List<string>();
        // The handler is attached only around the click, so the list holds just the two messages
        // the press and the click log, in that order.
        Application.LogCallback onLog = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += onLog;
        Host.Click("TapArea");
        Application.logMessageReceived -= onLog;
        Assert.Equal(new[] { "fuck", "ccccccccccc" }, logs);
    }

    [Fact]
    public void T3_TestPlayer_grows_to_120_and_turns_round_its_pivot()
    {
        Transform tou = null, di = null;
        Image body = null;
        TestPlayer bar = null;
        Scene(() =>
        {
            tou = new GameObject("Tou").transform;
            di = new GameObject("Di").transform;
            body = Add<Image>("Body");
            bar = Add<TestPlayer>("TestPlayer", "transform_around_tou", tou, "transform_around_di", di, "body", body);
            foreach (Transform t in new[] { tou, di, body.transform }) t.SetParent(bar.transform);
        });
        // Ten frames: the bar's growth has reached its full 120 units, and at 2 degrees a frame it
        // has turned 20 degrees.
        Host.Step(10);
        Assert.Equal(new Vector2(120, 7), body.rectTransform.sizeDelta);
        // The body's centre sits at half its width, so it spans 0 to 120 from the pivot end, and
        // Di sits at the far end.
        Assert.Equal(60f, body.transform.localPosition.x);
        Assert.Equal(120f, di.localPosition.x);
        Assert.Equal(20f, bar.transform.localEulerAngles.z, 3);   // 2 degrees a frame round the pivot end
        double a = 20 * Math.PI / 180;
        // Di should lie 120 units from Tou along 20 degrees: 120 × cos 20° ≈ 112.76 and 120 × sin
        // 20° ≈ 41.04.
        Near(tou.position + new Vector3(120 * (float)Math.Cos(a), 120 * (float)Math.Sin(a), 0), di.position);
    }

    [Fact]
    public void T4_Basics_yoyo_moves_and_Sequences_sequence()
    {
        Transform a = null, b = null, target = null;
        Scene(() =>
        {
            a = new GameObject("CubeA").transform;
            b = new GameObject("CubeB").transform;
            target = new GameObject("Target").transform;
            Add<Basics>("Basics", "cubeA", a, "cubeB", b);
            Add<Sequences>("Sequences", "target", target);
        });
        // Host.Run takes seconds; after 1 s both cubes are at (-2, 2, 0).
        Host.Run(1);
        Near(new Vector3(-2, 2, 0), a.position);
        Near(new Vector3(-2, 2, 0), b.position);
        Host.Run(1);
        Near(Vector3.zero, a.position, 0.1f);   // tweens made in Start begin a frame later
        Near(new Vector3(4, 2, 0), target.position);
        // The sequence's checkpoint at 2 s: position (4, 2, 0), 135 degrees about y and scale (1,
        // 0.2, 1).
        Assert.Equal(135f, target.eulerAngles.y, 1);
        Near(new Vector3(1, 0.2f, 1), target.localScale);
        Host.Run(1);
        Near(new Vector3(-2, 2, 0), a.position);

        // By now 9 s have passed in all.
        Host.Run(6);   // four yoyo loops of 2 s end where the sequence began
        Near(Vector3.zero, target.position);
        Assert.Equal(Quaternion.identity, target.rotation);
        Near(Vector3.one, target.localScale);
    }

    [Fact]
    public void T5_ModelAttacher_puts_a_model_on_each_target()
    {
        Material mat = Mat("lit");
        var targets = new List<Transform>();
        Scene(() =>
        {
            // Two targets at different positions, each scaled by 2, so that placement and scale
            // are checked against a parent that is not the identity.
            foreach (Vector3 p in new[] { new Vector3(44, 0, 0), new Vector3(0, 88, 5) })
            {
                Transform t = new GameObject("Target").transform;
                t.position = p;
                t.localScale = Vector3.one * 2;
                targets.Add(t);
            }
            Add<ModelAttacher>("ModelAttacher", "m_litTf", targets, "m_models", Model("Model"), "m_mat", mat);
        });
        foreach (Transform t in targets)
        {
            Transform model = Assert.Single(Children(t));
            Assert.Same(mat, model.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.Equal(t.position, model.position);
            // A local scale of one under a parent of scale 2 means the attacher leaves the model's
            // own scale at one; its world size is doubled.
            Assert.Equal(Vector3.one, model.localScale);
        }
    }

    [Fact]
    public void T6_MeshCombine_Combine_merges_child_meshes_one_submesh_each()
    {
        GameObject root = null;
        Material[] mats = { Mat("a"), Mat("b"), Mat("c") };
        Scene(() =>
        {
            root = new GameObject("Combined", typeof(MeshCombine));
            foreach (Material m in mats)
            {
                var part = new GameObject("Part", typeof(MeshFilter), typeof(MeshRenderer));
                part.transform.SetParent(root.transform);
                // Each part gets an empty mesh and one material, so the combined mesh must hold
                // exactly one submesh per part.
                part.GetComponent<MeshFilter>().sharedMesh = new Mesh();
                part.GetComponent<MeshRenderer>().sharedMaterials = new[] { m };
            }
        });
        // SendMessage finds Combine by name on the root's components and calls it this frame.
        root.SendMessage("Combine");
        Assert.Equal(3, root.GetComponent<MeshFilter>().sharedMesh.subMeshCount);
        // Materials come out in child order, a then b then c, and every part is deactivated once
        // merged.
        Assert.Equal(mats, root.GetComponent<MeshRenderer>().sharedMaterials);
        Assert.All(Children(root.transform), c => Assert.False(c.gameObject.activeSelf));
    }

    [Fact]
    public void T7_FpsCounter_shows_frames_of_the_last_second()
    {
        Scene(() => Add<FpsCounter>("FpsCounter", "textStyle", new GUIStyle()));
        // The host advances 1/60 s a frame (the 18 units a frame in T8 is 1080 / 60), so a full
        // second holds 60 frames.
        Host.Run(2);
        Assert.Equal(new[] { "label: 60" }, Host.GuiDrawn);
    }

    [Fact]
    public void T8_BackgroundManager_SetNormalRect_scrolls_three_panels_in_a_loop()
    {
        var panels = new List<RectTransform>();
        BackgroundManager bg = null;
        Scene(() =>
        {
            for (int i = 0; i < 3; i++) panels.Add(new GameObject("Bg" + i, typeof(RectTransform)).GetComponent<RectTransform>());
            bg = Add<BackgroundManager>("BackgroundManager", "rectTransforms", panels, "m_fDur", 3f);   // 3 widths in 3 s
        });
        // At 1080 wide and 3 widths in 3 s, each panel moves 1080 units a second; the 18-unit
        // tolerance is one frame of that.
        bg.SetNormalRect(1080);
        Func<Vector3> xs = () => new Vector3(panels[0].anchoredPosition.x, panels[1].anchoredPosition.x, panels[2].anchoredPosition.x);
        Host.Run(0.5f);   // a wrapped panel may start its next run a frame (18 units) later
        Near(new Vector3(-540, 540, -1620), xs(), 18);
        Host.Run(1);   // the middle panel passed +width and wrapped to -2 * width
        // Panel 1 was at 540 after 0.5 s; one more second takes it to 1620, past +1080, and it
        // wraps back by three widths: 1620 - 3240 = -1620.
        Near(new Vector3(540, -1620, -540), xs(), 18);
    }

    [Fact]
    public void T9_TMP_DigitValidator_accepts_digits_only()
    {
        TMP_InputValidator validator = ScriptableObject.CreateInstance<TMP_DigitValidator>();
        string text = "12";
        int pos = 2;
        // An accepted digit is returned and the caret moves from 2 to 3.
        Assert.Equal('7', validator.Validate(ref text, ref pos, '7'));
        Assert.Equal(3, pos);
        // A rejected character returns char 0 and leaves the caret at 3.
        Assert.Equal((char)0, validator.Validate(ref text, ref pos, 'x'));
        Assert.Equal(3, pos);
    }

    [Fact]
    public void T10_TapticManager_Impact_reads_saved_vibration_setting()
    {
        // Saves a user with vibration off, then reads it into a fresh model and registers it, so
        // the tool reads the saved setting.
        new UserModel { level = 1, bOpenShake = false }.Save();
        var user = new UserModel();   // read and registered the way GameView does
        PersistentDataIO.ReadOverwrite(user);
        GameContext.Inst.RegisterModel(ModelConsts.USER_MODEL, user);
        try
        {
            Assert.False(UserInfoUtils.bOpenShake);
            TapticManager.Impact(ImpactFeedback.Heavy);   // gated off
            // Setting the flag through UserInfoUtils is saved at once: reading the save afresh
            // returns true.
            UserInfoUtils.bOpenShake = true;
            TapticManager.Impact(ImpactFeedback.Light);   // reaches the bridge, empty off-device
            var saved = new UserModel();
            PersistentDataIO.ReadOverwrite(saved);
            Assert.True(saved.bOpenShake);
        }
        finally { GameContext.Inst.UnregisterModel(ModelConsts.USER_MODEL); }
    }
}
