using System;
using System.Collections.Generic;

namespace PriviRio.Common
{
    /// <summary>
    /// Texts of one language, keyed by view template name and component name.
    /// </summary>
    [Serializable]
    public class LangSetting
    {
        [Serializable]
        public class Entry
        {
            public string view;
            public string key;
            public string text;
        }

        public List<Entry> entries = new List<Entry>();

        /// <summary>
        /// Returns the key itself when the table has no text for it.
        /// </summary>
        public string GetViewText(string viewName, string key)
        {
            Entry entry = entries.Find((e) => { return e.view == viewName && e.key == key; });
            return entry != null ? entry.text : key;
        }
    }
}
