using System.Collections.Generic;
using System.Linq;

namespace TelvoRo
{
    /// <summary>
    /// Builds the online query text from search tokens and folders: field:value terms joined by AND,
    /// OR, NOT and parentheses, as the content service evaluates them.
    /// </summary>
    public class SearchCriteriaBuilder
    {
        private List<string> m_Languages;
        private List<string> m_Tokens;
        private bool m_IncludeSubfolders;
        private List<string> m_Folders;

        public void SetSearchTokens(List<string> languages, List<string> tokens)
        {
            m_Languages = languages;
            m_Tokens = tokens;
        }

        public void SetFolders(bool includeSubfolders, List<string> folders)
        {
            m_IncludeSubfolders = includeSubfolders;
            m_Folders = folders;
        }

        /// <summary>
        /// Each term or phrase matches the keywords or titles of any language; AND is put between
        /// adjacent operands; tokens and folders are each parenthesized and ANDed. Empty when nothing is set.
        /// </summary>
        public string Build()
        {
            var parts = new List<string>();
            if (m_Tokens != null && m_Tokens.Count > 0)
            {
                var words = new List<string>();
                bool bAfterOperand = false;
                foreach (string token in m_Tokens)
                {
                    bool bIsTerm = token != "AND" && token != "OR" && token != "NOT" && token != "(" && token != ")";
                    if (bAfterOperand && (bIsTerm || token == "(" || token == "NOT"))
                        words.Add("AND");
                    words.Add(bIsTerm ? "(" + string.Join(" OR ", m_Languages.Select(l => "keywords_" + l + ":" + token + " OR titles_" + l + ":" + token)) + ")" : token);
                    bAfterOperand = bIsTerm || token == ")";
                }
                parts.Add("(" + string.Join(" ", words) + ")");
            }
            if (m_Folders != null && m_Folders.Count > 0)
            {
                parts.Add("(" + string.Join(" OR ", m_Folders.Select(f => "folder:\"" + f + "\"" + (m_IncludeSubfolders ? " OR folder:\"" + f + "\\*\"" : ""))) + ")");
            }
            return string.Join(" AND ", parts);
        }
    }
}
