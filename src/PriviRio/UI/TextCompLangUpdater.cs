/*
 * Sets each listed Text to the view text that langSetting returns for the view name and that
 * component's GameObject name. The UIView overload skips null or destroyed views and uses the
 * view's LangSetting and TemplateName.
 */
using UnityEngine;
using UnityEngine.UI;
using PriviRio.Common;

namespace PriviRio.UI {
    public class TextCompLangUpdater : UIViewLangUpdater {
        [SerializeField] string m_TextTag = DefaultTag;

        [SerializeField] public Text[] m_TextComps;

        public override void UpdateAllComponent(LangSetting langSetting, string viewName) {
            for (int i = 0; i < m_TextComps.Length; i++)
                m_TextComps[i].text = langSetting.GetViewText(viewName, m_TextComps[i].name);
        }

        public override void UpdateAllComponent(UIView view) {
            if (view == null || view.IsDestroyed()) return;
            UpdateAllComponent(view.LangSetting, view.TemplateName);
        }
    }
}
