// The start's text renderer: the open screen and windows, then per view each visible Text as
// `name: text` and the names of its active buttons, then what IMGUI drew in the last frame.
using System.Collections.Generic;
using System.Text;
using PriviRio.UI;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenPrinter
{
    public static string Print()
    {
        var sb = new StringBuilder();
        UIManager ui = UIManager.Main;
        if (ui != null)
        {
            ScreenView screen = ui.CurrentScreen;
            sb.AppendLine("screen: " + (screen != null ? screen.TemplateName : "-"));
            var windows = new List<string>();
            for (int i = 0; i < ui.GetWindowCount(); i++) windows.Add(ui.GetWindow(i).TemplateName);
            sb.AppendLine("windows: " + (windows.Count > 0 ? string.Join(", ", windows) : "-"));
        }
        if (Object.FindObjectOfType<SplashWindow>() != null) sb.AppendLine("splash: shown");

        // Views in hierarchy (drawing) order: roots in creation order, children depth first.
        var order = new List<string>();
        var lines = new Dictionary<string, List<string>>();
        var buttons = new Dictionary<string, List<string>>();
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
            if (t.parent == null) Walk(t, null, order, lines, buttons);
        foreach (string view in order)
        {
            sb.AppendLine("[" + view + "]");
            foreach (string line in Collapse(lines[view])) sb.AppendLine("  " + line);
            if (buttons[view].Count > 0) sb.AppendLine("  buttons: " + string.Join(" ", buttons[view]));
        }

        IReadOnlyList<string> gui = Host.GuiDrawn;
        if (gui.Count > 0)
        {
            sb.AppendLine("[gui]");
            foreach (string line in gui) sb.AppendLine("  " + line);
        }
        return sb.ToString();
    }

    static void Walk(Transform t, string view, List<string> order, Dictionary<string, List<string>> lines, Dictionary<string, List<string>> buttons)
    {
        if (!t.gameObject.activeInHierarchy) return;
        UIView v = t.GetComponent<UIView>();
        if (v != null) view = string.IsNullOrEmpty(v.TemplateName) ? t.name : v.TemplateName;
        if (view == null) view = t.name;

        Text text = t.GetComponent<Text>();
        if (text != null && text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
            Add(view, t.name + ": " + text.text, order, lines, buttons, false);
        Selectable button = t.GetComponent<Selectable>();
        if (button != null && button.isActiveAndEnabled)
        {
            string name = t.name;
            if (button is TwoStatesButton toggle) name += toggle.IsIn ? "(on)" : "(off)";
            Add(view, name, order, lines, buttons, true);
        }
        for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), view, order, lines, buttons);
    }

    static void Add(string view, string entry, List<string> order, Dictionary<string, List<string>> lines, Dictionary<string, List<string>> buttons, bool isButton)
    {
        if (!lines.ContainsKey(view))
        {
            order.Add(view);
            lines[view] = new List<string>();
            buttons[view] = new List<string>();
        }
        (isButton ? buttons : lines)[view].Add(entry);
    }

    // Repeated lines (a flight of "+10" labels) print once with a count.
    static IEnumerable<string> Collapse(List<string> lines)
    {
        var counts = new Dictionary<string, int>();
        var order = new List<string>();
        foreach (string l in lines)
        {
            if (!counts.ContainsKey(l)) { counts[l] = 0; order.Add(l); }
            counts[l]++;
        }
        foreach (string l in order) yield return counts[l] > 1 ? l + " (x" + counts[l] + ")" : l;
    }
}
