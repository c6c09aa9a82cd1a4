/*
 * Exercises DataDictionary, GameContext and ListCollector through their public calls. The
 * DataDictionary tests write under StandInTest's SaveDir and then read through a new instance
 * given the same NativePath, so each read depends on what the steps before it saved. GameContext
 * keeps models and components by string key until they are unregistered. Score and ScoreList are
 * the serializable shapes that ListCollector.FromJson parses, and its second argument picks the
 * member holding the items.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PriviRio.Framework;
using UnityEngine;
using Xunit;

public class FrameworkTests : StandInTest
{
    [System.Serializable]
    public class Score { public int value; }

    [System.Serializable]
    public class ScoreList { public List<Score> items; public Score[] array; }

    [Fact]
    public void F1_DataDictionary_typed_values_save_and_read_back()
    {
        var dict = new DataDictionary { NativePath = "prefs.dat" };
        dict.SetInt("level", 7);
        dict.SetFloat("volume", 0.5f);
        dict.SetString("name", "bar");
        dict.SetBool("music", true);
        Assert.Equal(7, dict.GetInt("level"));
        Assert.Equal(3, dict.GetInt("missing", 3));
        Assert.Equal("", dict.GetString("missing"));
        // No Save call is made here, so the Set calls alone are expected to have written the file
        // under SaveDir.
        Assert.True(File.Exists(Path.Combine(SaveDir, "prefs.dat")));

        var read = new DataDictionary { NativePath = "prefs.dat" };
        read.Read();
        Assert.Equal(7, read.GetInt("level"));
        Assert.Equal(0.5f, read.GetFloat("volume"));
        Assert.Equal("bar", read.GetString("name"));
        Assert.True(read.GetBool("music"));
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a comma decimal mark
            // A second Read under a comma-decimal culture must still give 0.5, so the saved float
            // text must not depend on the current culture.
            read.Read();
            Assert.Equal(0.5f, read.GetFloat("volume"));
        }
        finally { CultureInfo.CurrentCulture = culture; }

        read.Remove("name");
        Assert.False(read.HasKey("name"));
        read.RemoveAll();
        Assert.False(read.HasKey("level"));
        // RemoveAll must also clear the saved file: a new instance reading the same path finds no
        // key.
        var empty = new DataDictionary { NativePath = "prefs.dat" };
        empty.Read();
        Assert.False(empty.HasKey("level"));
    }

    [Fact]
    public void F1_DataDictionary_dontSave_writes_nothing_until_Save()
    {
        // With dontSave set, the Set call writes no file, and only the explicit Save does.
        var dict = new DataDictionary { NativePath = "batch.dat", dontSave = true };
        dict.SetInt("a", 1);
        string path = Path.Combine(SaveDir, "batch.dat");
        Assert.False(File.Exists(path));
        dict.Save();
        Assert.Contains("\"a\"", File.ReadAllText(path));
    }

    [Fact]
    public void F1_DataDictionary_reads_other_types_through_their_text()
    {
        var dict = new DataDictionary { dontSave = true };
        dict.SetString("n", "abc");
        // Values are read as int through their stored text: "abc" and "2.5" both give 0, not the
        // default 5, and the float text gives false for a bool even with a default of true.
        Assert.Equal(0, dict.GetInt("n", 5));
        dict.SetFloat("n", 2.5f);
        Assert.Equal(0, dict.GetInt("n", 5));
        Assert.False(dict.GetBool("n", true));
    }

    [Fact]
    public void F2_GameContext_registers_fetches_and_unregisters_by_key()
    {
        var model = new DataDictionary { dontSave = true };
        GameContext.Inst.RegisterModel("f2.model", model);
        Assert.Same(model, GameContext.Inst.GetModel<DataDictionary>("f2.model"));
        GameContext.Inst.UnregisterModel("f2.model");
        Assert.Null(GameContext.Inst.GetModel<DataDictionary>("f2.model"));

        var cam = new GameObject("f2").transform;
        GameContext.Inst.RegisterComponent("f2.comp", cam);
        Assert.Same(cam, GameContext.Inst.GetComponent<Transform>("f2.comp"));
        // After DestroyImmediate the entry is still held and compares equal to null only through
        // Unity's overloaded ==. The plain object null check passes only once UnregisterComponent
        // has run.
        Object.DestroyImmediate(cam.gameObject);
        Assert.True(GameContext.Inst.GetComponent<Transform>("f2.comp") == null);
        GameContext.Inst.UnregisterComponent("f2.comp");
        Assert.Null((object)GameContext.Inst.GetComponent<Transform>("f2.comp"));
    }

    [Fact]
    public void F3_ListCollector_FromJson_takes_a_named_list_or_array()
    {
        var list = new ListCollector<Score>();
        // The second argument names the ScoreList field to take items from, here the List member.
        list.FromJson<ScoreList>("{\"items\":[{\"value\":1},{\"value\":2}]}", "items");
        Assert.Equal(2, list.Count);
        Assert.Equal(2, list[1].value);

        // The same call also reads from the array member, and it replaces the two items loaded
        // before.
        list.FromJson<ScoreList>("{\"array\":[{\"value\":9}]}", "array");
        Assert.Equal(9, list[0].value);

        // An unknown field name leaves the list as the call before filled it, with one item.
        list.FromJson<ScoreList>("{\"items\":[]}", "nope");
        Assert.Equal(1, list.Count);
    }
}
