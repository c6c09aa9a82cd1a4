// Stand-in host part for IMGUI: what OnGUI drew in the last frame, and clicks at IMGUI screen points.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        // The labels, boxes (with text) and buttons OnGUI drew in the last frame, in drawing order,
        // as "label: text", "box: text", "button: text".
        public static IReadOnlyList<string> GuiDrawn
        {
            get
            {
                var lines = new List<string>();
                foreach (GUI.Drawn d in GUI.s_Drawn)
                    if (d.Kind != "box" || d.Text.Length > 0) lines.Add(d.Kind + ": " + d.Text);
                return lines;
            }
        }

        // A click at a point in IMGUI coordinates (pixels from the screen's top-left corner, y down,
        // the space of GUI rects): the topmost button of the last frame under it returns true once
        // in the next frame's OnGUI. A point on no button does nothing.
        public static void ClickAt(Vector2 screenPoint) => GUI.QueueClick(screenPoint);
    }
}
