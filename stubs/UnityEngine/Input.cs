// Stand-in for UnityEngine's Input: keys the host presses are down for one frame; there are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();  // for the next frame
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();     // during this frame

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        // The host injects no touches.
        public static int touchCount { get { return 0; } }

        internal static void Press(KeyCode key) { s_Pressed.Add(key); }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Pressed);
            s_Pressed.Clear();
        }

        internal static void EndFrame() { s_Down.Clear(); }

        internal static void Reset()
        {
            s_Pressed.Clear();
            s_Down.Clear();
        }
    }
}
