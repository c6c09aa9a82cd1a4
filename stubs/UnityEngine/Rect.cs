// Stand-in for UnityEngine's Rect (x, y, width, height with derived edges) and RectOffset (padding).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        /// <summary>
        /// Read-only here, while Unity's Rect also lets xMin, yMin, xMax and yMax be set.
        /// </summary>
        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}
