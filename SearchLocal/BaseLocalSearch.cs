using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.IO;
using Providers;
using Providers.Helpers;
using TelvoRo;

namespace SearchLocal
{
    /// <summary>
    /// Search of local files. Start queries the Windows Search index; SlowSearch walks the folders
    /// instead. A watcher on the scope refreshes the results when files change.
    /// </summary>
    public abstract class BaseLocalSearch : ThreadedSearch, ITemplateSearch
    {
        protected ISearchFolder m_searchScope;
        /// <summary>
        /// Watches the scope folder; its Path stays "" when the scope is no folder on disk.
        /// </summary>
        protected FileSystemWatcher m_FolderWatcher = new FileSystemWatcher();
        /// <summary>
        /// Extensions (".JPG") of the asset types asked for.
        /// </summary>
        protected List<string> m_includeFilterList = new List<string>();
        /// <summary>
        /// Known extensions; a file with none of them counts as the "other" type when that is asked for.
        /// </summary>
        protected List<string> m_includeIfNotTheseFilterList = new List<string>();
        /// <summary>
        /// Number of found items UpdateUI gathers before handing them to Results.
        /// </summary>
        protected int m_nNumToBuffer = 1;
        /// <summary>
        /// Set while a refresh runs: the search gathers everything before Results is touched.
        /// </summary>
        protected bool m_bIsRefreshing = false;

        public BaseLocalSearch(LocalProvider provider, ISearchFolder searchScope)
        {
            m_searchScope = searchScope;
            if (searchScope != null && Directory.Exists(searchScope.Path))
            {
                m_FolderWatcher.Path = searchScope.Path;
                m_FolderWatcher.Filter = "";    // all files and folders
                m_FolderWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
            }
        }

        public string TemplateType { get; set; }
        public string TemplateIndustry { get; set; }

        protected override void OnDispose()
        {
            ListenForChanges(false);
            m_FolderWatcher.Dispose();
            base.OnDispose();
        }

        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            m_bIsRefreshing = false;
            Start();
        }

        public override void OnRefresh(object sender, DoWorkEventArgs e)
        {
            m_bIsRefreshing = true;
            Start();
        }

        /// <summary>
        /// The indexed search: one Windows Search query over the scope (or MultipleSearchFolders),
        /// its rows filtered by CanAddSearchResult. Ends with the watcher raising events.
        /// </summary>
        protected virtual void Start()
        {
            m_includeFilterList = GetFilterListByFileExtensions();
            m_includeIfNotTheseFilterList = GetFilterIfNotTheseListByFileExtensions();

            if (Tokens == null)
                return;

            Results.Clear();
            List<ISearchResultViewModel> results = new List<ISearchResultViewModel>();
            m_nNumToBuffer = 1;
            Progress = 0;
            bool bCheckIkey = (m_includeIfNotTheseFilterList.Count > 0);
            try
            {
                using (OleDbConnection connection = new OleDbConnection("Provider=Search.CollatorDSO;Extended Properties='Application=Windows'"))
                using (OleDbCommand command = BuildQuery(connection))
                {
                    connection.Open();
                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        while (!CancellationPending && reader.Read())
                        {
                            string path = reader.GetString(0);
                            string ikey = null;
                            // Folders pass only when asked for, whatever their name ends with.
                            if ("Directory" == reader.GetString(1))
                            {
                                if (!IncludeFolders)
                                    continue;
                            }
                            else if (!CanAddSearchResult(path, bCheckIkey, ref ikey))
                            {
                                continue;
                            }
                            results.Add(new FileSystemItemViewModel(path, ikey));
                            if (UpdateUI(ref results))
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Index not reachable: what was found so far is kept.
                Cyrofen.Utilities.Logger.Log("BaseLocalSearch - " + ex.Message);
            }

            if (results.Count > 0 && !CancellationPending)
            {
                Results.AddRange(results);
            }
            Progress = 100;

            if (m_FolderWatcher.Path != "")
            {
                try
                {
                    m_FolderWatcher.EnableRaisingEvents = true;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// SELECT over SystemIndex: the folders as SCOPE (with subfolders) or DIRECTORY (without), and
        /// the tokens as conditions; every value is a parameter, in the order of its marker.
        /// </summary>
        private OleDbCommand BuildQuery(OleDbConnection connection)
        {
            OleDbCommand command = connection.CreateCommand();
            List<ISearchFolder> folders = MultipleSearchFolders;
            if (folders == null)
                folders = (m_searchScope != null) ? new List<ISearchFolder> { m_searchScope } : new List<ISearchFolder>();

            string scope = "";
            foreach (ISearchFolder folder in folders)
            {
                scope += (scope.Length > 0 ? " OR " : "") + (Recursive ? "SCOPE=?" : "DIRECTORY=?");
                command.Parameters.AddWithValue("?", "file:" + folder.Path);
            }

            // Terms follow each other with AND unless OR stands between them. A plain term matches
            // the contents or part of the file name; one with * or ? matches the file name as a pattern.
            string match = "";
            bool bAfterTerm = false;
            int parenCount = 0;
            foreach (string token in (IsBrowsing ? new List<string>() : Tokens))
            {
                if (token == "AND")
                    continue;
                if (token == "OR")
                {
                    match += " OR ";
                    bAfterTerm = false;
                    continue;
                }
                if (token == ")")
                {
                    if (parenCount > 0)
                    {
                        match += ")";
                        parenCount--;
                    }
                    continue;
                }
                if (bAfterTerm)
                    match += " AND ";
                bAfterTerm = false;
                if (token == "NOT")
                {
                    match += "NOT ";
                }
                else if (token == "(")
                {
                    match += "(";
                    parenCount++;
                }
                else if (token.IndexOfAny(new char[] { '*', '?' }) != -1)
                {
                    match += "System.FileName LIKE ?";
                    command.Parameters.AddWithValue("?", token.Replace('*', '%').Replace('?', '_'));
                    bAfterTerm = true;
                }
                else
                {
                    string term = token.Trim('\"');
                    match += "(CONTAINS(?) OR System.FileName LIKE ?)";
                    // A quoted phrase is matched as it is, a single word also as the start of a word.
                    command.Parameters.AddWithValue("?", token.StartsWith("\"") ? "\"" + term + "\"" : "\"" + term + "*\"");
                    command.Parameters.AddWithValue("?", "%" + term + "%");
                    bAfterTerm = true;
                }
            }
            for (; parenCount > 0; parenCount--)
                match += ")";

            string where = "";
            if (scope.Length > 0)
                where = "(" + scope + ")";
            if (match.Length > 0)
                where += (where.Length > 0 ? " AND " : "") + "(" + match + ")";
            command.CommandText = "SELECT System.ItemPathDisplay, System.ItemType FROM SystemIndex" + (where.Length > 0 ? " WHERE " + where : "");
            return command;
        }

        /// <summary>
        /// ikey becomes the upper-case extension (".JPG"). With no type filter every path passes;
        /// otherwise one whose extension is in m_includeFilterList, or, when checkIkey, one whose
        /// extension is not in m_includeIfNotTheseFilterList. Then IsOfTemplateCategory decides.
        /// </summary>
        protected bool CanAddSearchResult(string path, bool checkIkey, ref string ikey)
        {
            ikey = Path.GetExtension(path).ToUpperInvariant();
            bool bIsOfType = (m_includeFilterList.Count == 0 && m_includeIfNotTheseFilterList.Count == 0)
                || m_includeFilterList.Contains(ikey) || (checkIkey && !m_includeIfNotTheseFilterList.Contains(ikey));
            return bIsOfType && IsOfTemplateCategory(path);
        }

        /// <summary>
        /// With neither TemplateType nor TemplateIndustry set every path passes; otherwise a container
        /// whose Template_Type / Template_Industry metadata equals each one set, ignoring case.
        /// </summary>
        private bool IsOfTemplateCategory(string path)
        {
            if (string.IsNullOrEmpty(TemplateType) && string.IsNullOrEmpty(TemplateIndustry))
                return true;
            try
            {
                using (LocalProvider.DocumentContainer doc = new LocalProvider.DocumentContainer(path))
                {
                    return (string.IsNullOrEmpty(TemplateType) || string.Equals(TemplateType, doc[CdrMetadataProperty.Template_Type], StringComparison.OrdinalIgnoreCase))
                        && (string.IsNullOrEmpty(TemplateIndustry) || string.Equals(TemplateIndustry, doc[CdrMetadataProperty.Template_Industry], StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception)
            {
                // not a container that can be read
                return false;
            }
        }

        /// <summary>
        /// Hands the gathered results to Results once m_nNumToBuffer are gathered or the limit is
        /// near; past 30 shown results the batches grow by 250. A refresh hands nothing over.
        /// Returns true once MaxNumResultsToGet is reached.
        /// </summary>
        protected bool UpdateUI(ref List<ISearchResultViewModel> results)
        {
            if (m_bIsRefreshing)
                return results.Count >= MaxNumResultsToGet;

            if (results.Count >= m_nNumToBuffer || Results.Count + results.Count >= MaxNumResultsToGet)
            {
                Results.AddRange(results);
                results.Clear();
                if (Results.Count > 30)
                {
                    m_nNumToBuffer += 250;
                }
            }
            return Results.Count >= MaxNumResultsToGet;
        }

        /// <summary>
        /// Attaches the handlers while the watcher is not raising events (Start turns it on), and
        /// detaches and stops it otherwise.
        /// </summary>
        public override void ListenForChanges(bool bWatch)
        {
            if (bWatch)
            {
                if (!m_FolderWatcher.EnableRaisingEvents)
                {
                    m_FolderWatcher.IncludeSubdirectories = Recursive;
                    m_FolderWatcher.Changed += new FileSystemEventHandler(OnChanged);
                    m_FolderWatcher.Created += new FileSystemEventHandler(OnCreated);
                    m_FolderWatcher.Deleted += new FileSystemEventHandler(OnDeleted);
                    m_FolderWatcher.Renamed += new RenamedEventHandler(OnRename);
                    m_FolderWatcher.Error += new ErrorEventHandler(OnError);
                }
            }
            else
            {
                m_FolderWatcher.Changed -= new FileSystemEventHandler(OnChanged);
                m_FolderWatcher.Created -= new FileSystemEventHandler(OnCreated);
                m_FolderWatcher.Deleted -= new FileSystemEventHandler(OnDeleted);
                m_FolderWatcher.Renamed -= new RenamedEventHandler(OnRename);
                m_FolderWatcher.Error -= new ErrorEventHandler(OnError);
                m_FolderWatcher.EnableRaisingEvents = false;
            }
        }

        // A change under the scope runs the search again as a refresh; one asked for while a search
        // runs follows when it completes.
        protected void OnChanged(object source, FileSystemEventArgs e)
        {
            RefreshSearch();
        }

        protected void OnCreated(object source, FileSystemEventArgs e)
        {
            RefreshSearch();
        }

        protected void OnDeleted(object source, FileSystemEventArgs e)
        {
            RefreshSearch();
        }

        protected void OnRename(object source, RenamedEventArgs e)
        {
            RefreshSearch();
        }

        /// <summary>
        /// The watcher lost events (e.g. its buffer overflowed): the results are gathered again.
        /// </summary>
        protected void OnError(object source, ErrorEventArgs e)
        {
            RefreshSearch();
        }
    }
}
