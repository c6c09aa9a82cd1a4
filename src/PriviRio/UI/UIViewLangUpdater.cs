/*
 * Abstract base for components that push localized text into a view, with a helper that gathers
 * the components to update.
 */
using PriviRio.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriviRio.UI {
    public abstract class UIViewLangUpdater : MonoBehaviour {
        public static string DefaultTag = "LangText";

        public abstract void UpdateAllComponent(LangSetting langSetting, string viewName);

        public abstract void UpdateAllComponent(UIView view);

        public static void FetchAllComponent<T>(Transform parent, ref T[] comps, string tag = null) where T : Component {
            // A null or empty tag returns every T on parent and its descendants, inactive ones
            // included.
            if (string.IsNullOrEmpty(tag)) {
                comps = parent.GetComponentsInChildren<T>(true);
                return;
            }

            T[] tmpComps = parent.GetComponentsInChildren<T>(true);

            List<T> listComp = new List<T>();
            for (int i = 0; i < tmpComps.Length; i++) {
                // Tags are compared lower-cased, so "LangText" matches "langtext".
                if (tmpComps[i].tag.ToLower() == tag.ToLower())
                    listComp.Add(tmpComps[i]);
            }
            comps = listComp.ToArray();
        }
    }
}
