using UnityEngine;

namespace PriviRio.Common
{
    public static class UGUIUtil
    {
        /// <summary>
        /// A new object with a RectTransform, parented and given the parent's layer.
        /// </summary>
        public static GameObject CreateUIObject(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            SetParentAndAlign(go, parent);
            return go;
        }

        /// <summary>
        /// Keeps the child's local values and applies the parent's layer to the child and every
        /// descendant. With a null parent nothing changes.
        /// </summary>
        public static void SetParentAndAlign(GameObject child, GameObject parent)
        {
            if (parent == null)
                return;

            child.transform.SetParent(parent.transform, false);
            SetLayerRecursively(child, parent.layer);
        }

        private static void SetLayerRecursively(GameObject go, int layer)
        {
            go.layer = layer;
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
                SetLayerRecursively(t.GetChild(i).gameObject, layer);
        }
    }
}
