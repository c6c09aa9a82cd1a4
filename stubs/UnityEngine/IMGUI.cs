// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): each frame's labels, boxes and buttons are recorded, and a host click makes a button return true.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // What OnGUI drew in the current (or, between frames, the last) frame, in drawing order.
        internal struct Drawn
        {
            public string Kind, Text;
            public Rect Rect;
            public int Depth;
        }

        internal static readonly List<Drawn> s_Drawn = new List<Drawn>();
        static Drawn? s_PendingClick; // chosen by Host.ClickAt, live in the next frame
        static Drawn? s_Click;        // live during this frame's OnGUI calls, taken by one Button

        static GUI() => Host.GuiFrame += NewFrame;

        public static GUISkin skin { get; } = new GUISkin();

        // A lower depth draws on top (and gets clicks first).
        public static int depth { get; set; }

        public static void Label(Rect position, string text, GUIStyle style) => Record("label", position, text);

        public static void Box(Rect position, string text) => Record("box", position, text);

        public static bool Button(Rect position, string text)
        {
            Drawn d = Record("button", position, text);
            if (s_Click is Drawn c && c.Equals(d)) // the same button as the one clicked in the last frame
            {
                s_Click = null;
                return true;
            }
            return false;
        }

        internal static Drawn Record(string kind, Rect rect, string text)
        {
            var d = new Drawn { Kind = kind, Text = text ?? "", Rect = rect, Depth = depth };
            s_Drawn.Add(d);
            return d;
        }

        static void NewFrame()
        {
            s_Drawn.Clear();
            GUILayout.s_Areas.Clear();
            depth = 0;
            s_Click = s_PendingClick;
            s_PendingClick = null;
        }

        // The button of the last frame under the point: the lowest depth wins, then the first drawn
        // (IMGUI hands the mouse event to the first control that takes it).
        internal static void QueueClick(Vector2 point)
        {
            Drawn? hit = null;
            foreach (Drawn d in s_Drawn)
            {
                if (d.Kind != "button" || !Contains(d.Rect, point)) continue;
                if (hit == null || d.Depth < hit.Value.Depth) hit = d;
            }
            s_PendingClick = hit;
        }

        static bool Contains(Rect r, Vector2 p) => p.x >= r.x && p.x < r.x + r.width && p.y >= r.y && p.y < r.y + r.height;
    }

    public static class GUILayout
    {
        internal static readonly Stack<Rect> s_Areas = new Stack<Rect>();

        // Controls inside an area are recorded with the area's rect (no layout is computed).
        public static void BeginArea(Rect screenRect) => s_Areas.Push(screenRect);

        public static void EndArea()
        {
            if (s_Areas.Count > 0) s_Areas.Pop();
        }

        public static void Label(string text, GUIStyle style) =>
            GUI.Record("label", s_Areas.Count > 0 ? s_Areas.Peek() : new Rect(0f, 0f, Screen.width, Screen.height), text);

        public static void Space(float pixels) { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;

        public static void EndScrollView() { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; } // 0 = the font's default size
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label { get; } = new GUIStyle();
        public GUIStyle button { get; } = new GUIStyle();

        // Style names are matched without regard to case (the project asks only for "Label"); another
        // name gives an empty style (Unity answers GUIStyle.none).
        public GUIStyle GetStyle(string styleName)
        {
            return string.Equals(styleName, "label", StringComparison.OrdinalIgnoreCase) ? label : new GUIStyle();
        }
    }
}
