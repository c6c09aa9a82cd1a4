/*
 * Opens and closes UI windows by name through UIManager.Main. For each opened name it keeps the
 * string that PopupWindow returned, so CloseWindow can pass that string back. The constants hold
 * the window names.
 */
using System.Collections.Generic;
using PriviRio.UI;
using UnityEngine;

/// <summary>
/// ui控制类
/// </summary>
public static class GameViewPresenters
{
    public const string MainUI = "MainUIWindow";
    public const string FailedUI = "FailedUI";
    public const string WinUI = "WinUI";
    public const string GameIng_Screen = "GameIngView";
    public const string SplashWindow = "SplashWindow";
    public const string EditorAdsWindow = "EditorAdsWindow";
    public const string AdsShowWindow = "AdsShowWindow";
    public const string SettingWindow = "SettingWindow";
    public const string GameHelpWindow = "GameHelpWindow";
    public const string NomalQuitWindow = "NomalQuitWindow";

    public static bool loadOver = false; //StartLoadView 完成
    private static Dictionary<string, string> windowUI = new Dictionary<string, string>();

    /// <summary>
    /// 打开窗口
    /// </summary>
    /// <param name="name"></param>
    public static void OpenWindow(string name)
    {
        // Opening a name already held does nothing, so calling OpenWindow("WinUI") twice still
        // gives one popup until it is closed.
        if (!windowUI.ContainsKey(name))
        {
            windowUI.Add(name, UIManager.Main.PopupWindow(name));
        }
    }
    public static void CloseWindow(string name,string dl = "")
    {
        if (windowUI.ContainsKey(name))
        {
            string str = windowUI[name];
            // Any non-empty dl selects CloseWindowNormalEffect. The entry is removed either way,
            // and closing a name that was never opened does nothing.
            if (string.IsNullOrEmpty(dl))
                UIManager.Main.CloseWindow(str);
            else
                UIManager.Main.CloseWindowNormalEffect(str);
            windowUI.Remove(name);
        }
    }
}
