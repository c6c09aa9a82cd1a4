// Stand-in for UnityEngine's CanvasGroup: alpha and interaction flags for a UI subtree; changes notify the UIBehaviours under it.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { if (m_Alpha != value) { m_Alpha = value; Changed(); } } }
        public bool interactable { get { return m_Interactable; } set { if (m_Interactable != value) { m_Interactable = value; Changed(); } } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { if (m_BlocksRaycasts != value) { m_BlocksRaycasts = value; Changed(); } } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { if (m_IgnoreParentGroups != value) { m_IgnoreParentGroups = value; Changed(); } } }

        // OnCanvasGroupChanged to every UIBehaviour on this object and under it (inactive ones too, so cached
        // group states stay right while hidden).
        void Changed()
        {
            foreach (UIBehaviour b in gameObject.GetComponentsInChildren<UIBehaviour>(true))
                b.OnCanvasGroupChanged();
        }

        // Whether the enabled groups at t and above allow interaction (and, with raycasts, pointer hits):
        // the walk stops after the level of a group that ignores its parents.
        internal static bool Allows(Transform t, bool raycasts)
        {
            for (; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable || (raycasts && !g.blocksRaycasts)) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }
    }
}
