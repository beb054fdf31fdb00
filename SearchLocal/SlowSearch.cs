/*
 * Finds local files and folders by walking the folder tree directly, matching each name against a
 * regular expression and adding the matches as view models to a result list. Start picks the
 * roots, which are a network folder, a list of folders or a single scope redirected to the local
 * search provider's folder when one is available. Recurse and RecurseNetworkFolder walk down from
 * those roots, and SearchFolder and SearchSubfolders test the entries of each folder. Each level
 * splits its share of a 100-point progress budget between itself and its subfolders. Matches
 * collect in a local list and are merged into the shared Results at the end; on a refresh, items
 * still present stay and only new ones are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Text.RegularExpressions;
using Providers;

namespace SearchLocal
{
    /// <summary>
    /// Search that reads the file system on each run and relies on base-class state such as Tokens,
    /// RegularExp, Recursive, IncludeFolders and CancellationPending.
    /// </summary>
    class SlowSearch : BaseLocalSearch
    {
        public SlowSearch(LocalProvider provider, ISearchFolder searchScope) :
            base (provider, searchScope)
        {
        }

        /// <summary>
        /// Passes a null scope to the base, so Start walks each folder in MultipleSearchFolders
        /// instead of a single scope.
        /// </summary>
        public SlowSearch(LocalProvider provider, List<ISearchFolder> searchFolders) :
            base(provider, null)
        {
            MultipleSearchFolders = searchFolders;
        }

        /// <summary>
        /// Runs one whole search or refresh; the filter lists are rebuilt first because
        /// SearchFolder reads the exclusion list for every folder it visits.
        /// </summary>
        protected override void Start()
        {
            m_includeFilterList = GetFilterListByFileExtensions();
            m_includeIfNotTheseFilterList = GetFilterIfNotTheseListByFileExtensions();
            ISearchFolder orgSearchScope = null;

            // Without tokens nothing is searched and Results is left untouched.
            if (Tokens == null)
                return;

            // In the case where the search scope is able to be redirected to the search provider, do so
            if (m_searchScope != null && !(m_searchScope is MyComputerFolder) && !(m_searchScope is NetworkFolder))
            {
                // My Computer and network folders keep their own scope; any other scope is swapped
                // for the provider's folder at the same path, and the original is kept in
                // orgSearchScope to be restored at the end.
                IProvider sprovider = SearchProviders.Instance.LocalSearchProvider;
                if (sprovider != null)
                {
                    orgSearchScope = m_searchScope;
                    m_searchScope = sprovider.GetFolder(m_searchScope.Path);
                }
            }

            // A refresh keeps the shown results, to compare them with the new ones below.
            if (!m_bIsRefreshing)
                Results.Clear();

            // Matches collect here rather than in Results so a refresh can compare the old and new
            // sets before the shown list changes.
            List<ISearchResultViewModel> results = new List<ISearchResultViewModel>();

            m_nNumToBuffer = 1;
            Progress = 0;
            if (m_searchScope is NetworkFolder)
            {
                // Browsing a network folder without recursion turns on IncludeFolders, so
                // RecurseNetworkFolder lists the network folder's children.
                if (!Recursive && IsBrowsing)
                    IncludeFolders = true;

                RecurseNetworkFolder(m_searchScope, 100, results);
            }
            else if (MultipleSearchFolders != null)
            {
                foreach (ISearchFolder sf in MultipleSearchFolders)
                {
                    // Each root gets an equal share of the progress budget, divided as integers:
                    // with three folders each gets 33, and the final assignment to Progress makes
                    // up the rest.
                    Recurse(sf, 100 / MultipleSearchFolders.Count, results);
                }
            }
            else if (m_searchScope != null)
                Recurse(m_searchScope, 100, results);

            // After a cancellation the old results stay as they were, and the new ones are neither
            // compared nor added.
            if (m_bIsRefreshing && !CancellationPending)
            {
                // Remove any result items that cannot be found in the refreshed results
                // Remove only so that the existing ones can remain and not screw up the UI
                for (int i = Results.Count - 1; i >= 0; i--)
                {
                    // Walking backwards lets RemoveAt drop items without shifting the ones not yet
                    // checked. Items match by URI, and a matched new item is taken out of results
                    // so only unseen items get appended. Example: shown A, B and found B, C leave
                    // Results as B, then B, C after the AddRange.
                    int index = results.FindIndex(
						delegate(ISearchResultViewModel itemToMatch)
						{
							return itemToMatch.URI == Results[i].URI;						
						}
					);
					
                    if (index == -1)
                    {
                        Results.RemoveAt(i);
                    }
                    else
                    {
                        results.RemoveAt(index); // since this one match up, possible to leave path in but that's ok.
                    }
                }
            }

            if (results.Count > 0 && !CancellationPending)
            {
                Results.AddRange(results);
            }

            Progress = 100;

            // The base watcher starts only once it has a path; a failure to start it is ignored so
            // the search still completes.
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
            // The provider folder swapped in above is disposed and the caller's scope restored, so
            // the next Start begins from the original scope.
            if (orgSearchScope != null)
            {
                ((IDisposable)m_searchScope).Dispose();
                m_searchScope = orgSearchScope;
            }
        }

        /// <summary>
        /// Splits dTaskAmount evenly between the network folder itself and each subfolder: with 100
        /// and four subfolders each share is 20. Network subfolders recurse here, and any other
        /// folder goes to Recurse.
        /// </summary>
        private void RecurseNetworkFolder(ISearchFolder networkFolder, double dTaskAmount, List<ISearchResultViewModel> results)
        {
            if (CancellationPending)
                return;

            double dTaskAmountForRecurse = dTaskAmount / (networkFolder.Subfolders.Count + 1);
            // Subfolders are listed, with no name matching, only when folder listing and browsing
            // are both on; the foreach casts each one to FileSystemFolder.
            if (IncludeFolders && IsBrowsing)
            {
                foreach (FileSystemFolder sfolderData in networkFolder.Subfolders)
                {
                    if (CancellationPending)
                    {
                        break;
                    }

                    results.Add(new FileSystemItemViewModel(sfolderData));

                }
            }

            Progress += dTaskAmountForRecurse;

            if (CancellationPending)
                return;

            // Without Recursive only this level's share of progress is counted, so Progress stays
            // below 100 until Start sets it.
            if (Recursive)
            {
                foreach (ISearchFolder sf in networkFolder.Subfolders)
                {
                    if (CancellationPending)
                    {
                        break;
                    }

                    if (sf is NetworkFolder)
                    {
                        RecurseNetworkFolder(sf, dTaskAmountForRecurse, results);
                    }
                    else
                    {
                        Recurse(sf, dTaskAmountForRecurse, results);
                    }
                }
            }
        }

        /// <summary>
        /// For My Computer and network folders, adds every child when browsing and nothing
        /// otherwise, returning before UpdateUI. For other folders, adds only the children whose
        /// name matches RegularExp.
        /// </summary>
        private void SearchSubfolders(ISearchFolder folder, List<ISearchResultViewModel> results)
        {

            if (folder is MyComputerFolder || folder is NetworkFolder)
            {
                // Need to add the sub folders - for My Computer Folder ( lists drives )
                if (IsBrowsing)
                {
                    foreach (ISearchFolder sobj in folder.Subfolders)
                    {
                        FileSystemFolder sfolder = (FileSystemFolder)sobj;

                        results.Add(new FileSystemItemViewModel(sfolder));
                    }
                }
                return;
            } 

            if (RegularExp != null)
            {
                // Look at the folders
                foreach (ISearchFolder sobj in folder.Subfolders)
                {
                    FileSystemFolder sfolder = (FileSystemFolder)sobj;
                    if (CancellationPending)
                        break;

                    string fname = Path.GetFileName(sfolder.Path);
                    if (!RegularExp.Match(fname).Success)
                        continue;

                    results.Add(new FileSystemItemViewModel(sfolder));
                }

            }
            // UpdateUI receives the list by ref, and its return value is ignored here, whereas
            // SearchFolder stops its file loop when it returns true.
            UpdateUI(ref results);
        }

        /// <summary>
        /// Searches one folder without descending: subfolders first when IncludeFolders is set,
        /// then files matched by name. Any exception, including access or I/O errors from
        /// Directory.GetFiles or SearchSubfolders, ends this folder's search quietly so the walk
        /// goes on.
        /// </summary>
        private void SearchFolder(ISearchFolder folder, List<ISearchResultViewModel> results)
        {
            try
            {
                if (IncludeFolders)
                {
                    SearchSubfolders(folder, results);
                }

                // With no expression only subfolders can be listed, and files are skipped.
                if (RegularExp == null)
                    return;

                // The exclusion check is requested from CanAddSearchResult only when the exclusion
                // list has entries; ikey is filled by that call and stored with the result.
                bool bCheckIkey = (m_includeIfNotTheseFilterList.Count > 0);

                // Look at the files

                foreach (string file in Directory.GetFiles(folder.Path))
                {
                    if (CancellationPending)
                        break;

                    string fname = Path.GetFileName(file);
                    if (!RegularExp.Match(fname).Success)
                        continue;

                    // Optimize - check as we go if file meets the extensions + if not those extensions

                    string ikey = null;
                    if (CanAddSearchResult(file, bCheckIkey, ref ikey))
                    {
                        results.Add(new FileSystemItemViewModel(file, ikey));
                    }


                    // A true return from UpdateUI ends this folder's file loop early.
                    if (UpdateUI(ref results))
                    {
                        break;
                    }
                }
            }
            catch (UnauthorizedAccessException ex1)
            {
                ex1.ToString();
                return;			// Not allowed, ignore
            }
            catch (IOException ex2)
            {
                ex2.ToString();
                return;
            }
            catch (Exception ex3)
            {
                ex3.ToString();
                return;			// Not allowed but keep going
            }
        }

        /// <summary>
        /// Searches a folder, then its subfolders when Recursive is set, splitting dTaskAmount into
        /// one share per subfolder plus one for the folder itself. Example: 25 with four subfolders
        /// gives shares of 5; with Recursive off or no subfolders, the folder takes all 25.
        /// </summary>
        private void Recurse(ISearchFolder folder, double dTaskAmount, List<ISearchResultViewModel> results)
        {
            if (CancellationPending)
                return;

            SearchFolder(folder, results);

            if (CancellationPending)
            {
                return;
            }

            int nCnt = 1;
            if (Recursive && folder.Subfolders.Count != 0)
            {
                nCnt += folder.Subfolders.Count;
            }
            double dTaskAmountForRecurse = dTaskAmount / nCnt; 

            Progress += dTaskAmountForRecurse;

            if (Recursive)
            {
                foreach (ISearchFolder sf in folder.Subfolders)
                {
                    if (CancellationPending)
                    {
                        break;
                    }

                    // The result cap is checked before each subfolder. On a fresh run the shared
                    // Results is counted; during a refresh Results still holds the old items, so
                    // the local list is counted instead.
                    if (!m_bIsRefreshing)
                    {
                        if (Results.Count >= MaxNumResultsToGet)
                            break;

                    }
                    else if (results.Count >= MaxNumResultsToGet)
                        break;

                    Recurse(sf, dTaskAmountForRecurse, results);   
                }
            }
        }
    }
}
