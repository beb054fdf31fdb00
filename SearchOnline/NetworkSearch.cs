using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

using Providers;
using Providers.Helpers;

namespace SearchOnline
{
    /// <summary>
    /// Executes a search of the network content database.
    /// </summary>
    public class NetworkSearch : ThreadedSearch, ITemplateSearch
    {
        #region Overrides

        /// <summary>
        /// Worker method that performs the actual search. Gets called from the StartSearch method, which runs it in a separate thread when asynchronous.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        public override void OnSearch(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Searching requires tokens; a cancelled or token-less search leaves the earlier
            // results untouched.
            if (CancellationPending) return;
            if (Tokens == null) return;

            Results.Clear();
            Progress = 0;
            // The first result is flushed on its own so the view shows something quickly;
            // RegularSearch enlarges the batch later.
            m_nNumToBuffer = 1;

            // search only if we're available
            if (m_Provider.IsAvailable)
            {
                RegularSearch(Recursive);
            }

            Progress = 100;
        }
        #endregion

        public string TemplateIndustry { get; set; }
        public string TemplateType { get; set; }

        public SearchSource Sources { get; set; }

        #region Implementation

        /// <summary>
        /// Searches the database within the user selected search scope.
        /// </summary>
        /// <param name="bRecursive">true to search recursively</param>
        private void RegularSearch(bool bRecursive)
        {
            List<ISearchResultViewModel> results = new List<ISearchResultViewModel>();
            List<int> lstIDsReturned = new List<int>();

            string searchPath = (m_SearchScope != null) ? m_SearchScope.Path : null;

            if (IncludeFolders && searchPath != null)
            {
                FindFolders(bRecursive);
                if (CancellationPending) return;
            }

            // 0 to 20 percent covers the folder lookup; the file rows use the range from 20 to
            // 100.
            Progress = 20;

            DbDataReader dataReader = null;

            // Precedence: template filters come first, then browsing everything with the single
            // token "*.*", then a single keyword, then the boolean search over several tokens.
            bool bTemplateSearch = (TemplateType != null) || (TemplateIndustry != null);
            bool bBrowseAllFiles = Tokens.Count == 1 && Tokens[0] == "*.*";
            int? searchFolderID = m_Provider.Database.GetSearchFolderID(searchPath, bRecursive);
            if (bTemplateSearch)
            {
                dataReader = m_Provider.Database.BeginTemplateSearch(TemplateType, TemplateIndustry);
            }
            else if (bBrowseAllFiles)
            {
                dataReader = m_Provider.Database.BeginBrowseByFolder(searchFolderID);
            }
            else if (Tokens.Count == 1)
            {
                dataReader = m_Provider.Database.SearchBySingleKeyword(Tokens[0], searchFolderID);
            }
            else
            {
                dataReader = m_Provider.Database.BeginBooleanSearch(Tokens, searchFolderID, TemplateType, TemplateIndustry);
            }

            string full_path = null;
            string file_name = null;
            int folderID = 0;
            int fileID = 0;
            int assetTypeIndex = 0;
            int assetSubTypeIndex = 0;
            while (m_Provider.Database.ReadNext(dataReader, out fileID, out file_name, out folderID, out assetTypeIndex, out assetSubTypeIndex))
            {
                if (CancellationPending)
                {
                    dataReader.Dispose();
                    return;
                }

                // the operators should not be returning duplicate results, but we don't want to 
                // display them if they are
                if (lstIDsReturned.Exists(existingItem => existingItem == fileID))
                    continue;

                lstIDsReturned.Add(fileID);

                if (!AssetFilterList.Contains(m_Provider.Database.AssetTypes[assetTypeIndex]))
                    continue;

                // An empty subtype filter lets every subtype through; when the filter is set, rows
                // without a subtype (index -1) are dropped.
                if (SubTypeFilterList != null && SubTypeFilterList.Count > 0 &&
                    (assetSubTypeIndex == -1 || !SubTypeFilterList.Contains(m_Provider.Database.AssetSubTypes[assetSubTypeIndex])))
                    continue;

                int isVisible = 1;
                full_path = m_Provider.Database.GetFullPath(file_name, folderID, out isVisible);
                // Inside a scope a row must lie under the scope path, ignoring case, and still
                // exist on disk. Without a scope neither test is made.
                if (searchPath != null && (!full_path.StartsWith(searchPath, StringComparison.OrdinalIgnoreCase) || !File.Exists(full_path)))
                {
                    continue;
                }

                if (isVisible == 0 && !IncludeNonBrowsable)
                    continue;

                FileSystemItemViewModel item = new FileSystemItemViewModel(full_path, null, null);
                results.Add(item);

                // A batch is flushed when it reaches the buffer size or when it would reach the
                // result cap.
                if (results.Count >= m_nNumToBuffer || (Results.Count + results.Count >= MaxNumResultsToGet))
                {
                    Results.AddRange(results);
                    results.Clear();
                    if (Results.Count > 30)
                    {
                        // Once more than 30 results are showing, each flush adds 250 to the batch
                        // size: 1, then 251, 501, and so on, which cuts the number of view
                        // updates.
                        m_nNumToBuffer += 250;
                    }
                    // Maps the result count onto 20 to 100. Example: 500 of a 1000 cap gives 0.5 ×
                    // 80 + 20 = 60.
                    Progress = ((double)Results.Count / MaxNumResultsToGet) * 80 + 20;

                    if (Results.Count >= MaxNumResultsToGet)
                    {
                        break;
                    }
                }
            }
            // The reader is closed by ReadNext after the last row; stopping at the cap closes it here.
            dataReader.Dispose();

            // Rows left unflushed when the reader runs out are added here; an early return on
            // cancellation discards them.
            if (results.Count > 0)
            {
                Results.AddRange(results);
            }
        }

        /// <summary>
        /// This method finds all folders in the search scope. 
        /// </summary>
        /// <param name="bRecursive">Whether we want to search subfolders recursively.</param>
        private void FindFolders(bool bRecursive)
        {
            // A plain browse is only a non-recursive "*.*" search.
            bool bBrowseFolder = !bRecursive && Keywords == "*.*";

            // a plain browse of a folder whose children are already loaded uses those children;
            // everything else is looked up in the database
            SearchList<ISearchFolder> folderList = (bBrowseFolder && m_SearchScope.AreChildrenLoaded) ? m_SearchScope.Subfolders : FindFoldersFromDatabase(bRecursive);
            // Folders read from the database are stored on the scope folder, so the next plain
            // browse of that folder can skip the database.
            if (bBrowseFolder && !m_SearchScope.AreChildrenLoaded)
            {
                var search_folder = m_SearchScope as FileSystemFolder;
                if (search_folder != null)
                {
                    search_folder.SetSubfolders(folderList);
                }
            }

            foreach (var folder in folderList)
            {
                // The cast assumes every subfolder in this provider is a FileSystemFolder.
                FileSystemFolder fsFolder = (FileSystemFolder)folder;
                Results.Add(new FileSystemItemViewModel(fsFolder));
            }
        }

        private SearchList<ISearchFolder> FindFoldersFromDatabase(bool bRecursive)
        {
            SearchList<ISearchFolder> folders = new SearchList<ISearchFolder>();

            List<string> paths = new List<string>();
            m_Provider.Database.FindSubFolders(m_SearchScope.Path, bRecursive, RegularExp, paths);
            // Sorting here makes database folders appear in the same alphabetical order as loaded
            // children.
            paths.Sort();   // to match our alpha sort order

            foreach (var path in paths)
            {
                if (CancellationPending)
                {
                    break;
                }

                var searchFolder = m_Provider.GetFolder(path) as FileSystemFolder;
                folders.Add(searchFolder);
            }

            return folders;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkSearch(NetworkProvider provider, ISearchFolder searchScope) 
        {
            m_Provider = provider;
            m_SearchScope = searchScope;

            // this will ensure that png's which aren't in Preview folders don't get added
            IncludeNonBrowsable = false;
        }
        #endregion

        #region Members
        private int m_nNumToBuffer = 1;
        private NetworkProvider m_Provider;
        private ISearchFolder m_SearchScope;

        #endregion
    }
}
