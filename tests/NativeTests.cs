using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using PriviRio.Native;
using UnityEngine;
using Xunit;

public class NativeTests : StandInTest
{
    readonly List<string> runs = new List<string>();

    delegate void Open(params object[] args);

    // NativeUIAlert picks its implementation, and UIAlertMessageReceiver makes its object, once per
    // run of the app, in their static constructors. Each test starts the app's code anew on its
    // platform: a fresh copy of Assembly-CSharp (beside the shared engine stand-in) whose
    // NativeUIAlert.OpenAlertDialog overload of that many arguments this calls.
    Open StartApp(RuntimePlatform platform)
    {
        Host.Platform = platform;
        Type alert = new AssemblyLoadContext(null).LoadFromAssemblyPath(typeof(NativeUIAlert).Assembly.Location).GetType(typeof(NativeUIAlert).FullName);
        return args => alert.GetMethods().First(m => m.Name == "OpenAlertDialog" && m.GetParameters().Length == args.Length).Invoke(null, args);
    }

    Action Run(string name) => () => runs.Add(name);

    // The IMGUI dialog is a box of 4/5 x 1/4 of the screen, centred, its buttons along the bottom
    // quarter; this clicks at a fraction of the box's width on that row and runs one frame.
    static void ClickDialogRow(float fraction)
    {
        float w = Screen.width * 4 / 5, h = Screen.height / 4;
        Host.ClickAt(new Vector2((Screen.width - w) / 2 + w * fraction, (Screen.height - h) / 2 + h * 7 / 8));
        Host.Step();
    }

    static int DialogObjects() => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("AlertDialog_"));

    [Fact]
    public void N1_NativeUIAlert_IMGUI_dialogs_off_device()
    {
        Open open = StartApp(RuntimePlatform.LinuxPlayer);
        open("Title", "Message", "Close", Run("close"));
        Host.Step();
        Assert.Equal(new[] { "label: Title", "label: Message", "button: Close" }, Host.GuiDrawn);
        ClickDialogRow(0.25f); // left half: no button there
        Assert.Empty(runs);
        ClickDialogRow(0.75f);
        Assert.Equal(new[] { "close" }, runs);
        Host.Step();
        Assert.Empty(Host.GuiDrawn);
        Assert.Equal(0, DialogObjects());

        // Two dialogs at once: the newer draws on top and takes the click first.
        open("Two", "m", "OK", "Cancel", Run("ok2"), Run("cancel2"));
        open("Three", "m", "Yes", "No", "Later", Run("yes3"), Run("no3"), Run("later3"));
        Host.Step();
        Assert.Contains("button: Later", Host.GuiDrawn);
        Assert.Contains("button: OK", Host.GuiDrawn);
        ClickDialogRow(0.5f);  // the three-button dialog's middle button
        Assert.Equal(new[] { "close", "later3" }, runs);
        Host.Step();
        Assert.Equal(1, DialogObjects());
        Assert.DoesNotContain("button: Later", Host.GuiDrawn);
        ClickDialogRow(0.25f); // now the two-button dialog: its left button is the one labelled OK
        ClickDialogRow(0.25f);
        Assert.Equal(new[] { "close", "later3", "ok2" }, runs);
        Assert.Equal(0, DialogObjects());
    }

    [Fact]
    public void N2_Android_bridge_device_queries_and_dialogs_through_the_receiver()
    {
        Open open = StartApp(RuntimePlatform.Android);
        Assert.Equal(Path.Combine(SaveDir, "files"), AndroidNative.GetInternalStoragePath());
        Assert.True(Directory.Exists(AndroidNative.GetInternalStoragePath()));
        Assert.Equal(SaveDir, AndroidNative.GetExternalStoragePath());
        Assert.NotEmpty(AndroidNative.GetDeviceId());
        Assert.Equal(AndroidNative.GetDeviceId(), AndroidNative.GetDeviceId());
        Assert.InRange(AndroidNative.GetElapsedRealtime(), Environment.TickCount64 / 1000 - 1, Environment.TickCount64 / 1000 + 1);
        Assert.Matches("^([A-Z]{2})?$", AndroidNative.GetCountryCode());

        open("One", "m", "Close", Run("close"));
        open("Two", "m", "OK", "Cancel", Run("ok2"), Run("cancel2"));
        open("Three", "m", "Yes", "No", "Later", Run("yes3"), Run("no3"), Run("later3"));
        Assert.True(Host.PressAndroidDialogButton("Later"));
        Assert.True(Host.PressAndroidDialogButton("OK"));
        Assert.True(Host.PressAndroidDialogButton("Close"));
        Assert.False(Host.PressAndroidDialogButton("Cancel")); // closed with its dialog
        Assert.Equal(new[] { "later3", "ok2", "close" }, runs);

        // The game on Android (the start as its own process): it starts and a level is won, ads and
        // statistics going through the bridge (no ad), not through the editor's implementations.
        PlayerPlatform = "Android";
        string output = Play("wait 5", "click BtnStart", "wait 4", "click TapArea", "wait 6", "show");
        Assert.Contains("TextRoundLevel: 1", output);
        Assert.Contains("android statistics statUserInfo", output);
        Assert.DoesNotContain("editor ", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void N3_IosKeyChain_off_iOS_keeps_nothing()
    {
        foreach (RuntimePlatform platform in new[] { RuntimePlatform.LinuxPlayer, RuntimePlatform.Android })
        {
            Host.Platform = platform;
            IosKeyChain.SaveKeyChain("key", "value");
            Assert.Equal("", IosKeyChain.LoadKeyChain("key"));
            IosKeyChain.DeleteKeyChain("key");
            IosKeyChain.ClearKeyChain();
        }
    }
}
