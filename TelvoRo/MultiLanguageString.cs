using System;
using System.Collections.Generic;
using System.Linq;

namespace TelvoRo
{
    /// <summary>
    /// One string per language code (codes compare without case: "EN" finds "en").
    /// </summary>
    public class MultiLanguageString
    {
        private readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The string of lang; when absent the English one, else the first one stored; null when empty.
        /// </summary>
        public string GetLangString(string lang)
        {
            string value;
            if (m_Strings.TryGetValue(lang, out value) || m_Strings.TryGetValue("en", out value))
                return value;
            return m_Strings.Values.FirstOrDefault();
        }

        public void SetLangString(string lang, string value)
        {
            m_Strings[lang] = value;
        }

        internal IEnumerable<KeyValuePair<string, string>> Strings
        {
            get { return m_Strings; }
        }
    }
}
