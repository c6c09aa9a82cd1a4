/*
 * Extension helpers for uGUI objects: fill a parent, reuse or add a component, and change only a
 * graphic's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.Common
{
    public static class UnityExtensions
    {
        /// <summary>
        /// Stretches the rect over its whole parent.
        /// </summary>
        public static void ToFull(this RectTransform rt)
        {
            // Corner anchors with zero offsets leave no margin, so the rect keeps matching its
            // parent as it resizes.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }

        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T comp = go.GetComponent<T>();
            if (comp == null)
                comp = go.AddComponent<T>();
            return comp;
        }

        public static T GetOrAddComponent<T>(this Component c) where T : Component
        {
            return c.gameObject.GetOrAddComponent<T>();
        }

        /// <summary>
        /// Changes only the alpha of the graphic's colour.
        /// </summary>
        public static void SetAlpha(this Graphic g, float alpha)
        {
            // Color is a struct, so the edited copy must be assigned back for the graphic to
            // change.
            Color color = g.color;
            color.a = alpha;
            g.color = color;
        }
    }
}
