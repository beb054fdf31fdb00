using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Collections.Specialized;
using System.Windows.Threading;


namespace Providers
{
    /// <summary>
    /// The combined local and online search implementation.
    /// Constructor needs a VirtualFolder that contains an inner local and online
    /// view of the path.
    /// </summary>
    public class HybridSearch : Helpers.ThreadedSearch, ITemplateSearch
    {
        /// <summary>
        /// ISearch OnlineSearch implementation and Get and SetValues
        /// </summary>
        ISearch _OnlineSearch;
        public ISearch OnlineSearch
        {
            get
            {
                return _OnlineSearch;
            }

            set
            {
                _OnlineSearch = value;
            }
        }

        /// <summary>
        /// ISearch LocalSearch implementation and Get and SetValues
        /// </summary>
        ISearch _LocalSearch;
        public ISearch LocalSearch
        {
            get
            {
                return _LocalSearch;
            }

            set
            {
                _LocalSearch = value;
            }
        }

        /// <summary>
        /// Get value and SetValue for TemplateType
        /// </summary>
        string _TemplateType;
        public string TemplateType
        {
            get
            {
                return _TemplateType;
            }

            set
            {
                _TemplateType = value;  //This is a string because we can select All for instance.
            }
        }

        /// <summary>
        /// Get value and SetValue for TemplateIndustry
        /// </summary>
        string _TemplateIndustry;
        public string TemplateIndustry
        {
            get
            {
                return _TemplateIndustry;
            }

            set
            {
                _TemplateIndustry = value;
            }
        }


        /// <summary>
        /// This is used to derive what local or online repositories to search
        /// </summary>
        public SearchSource Sources
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor that stuffs OnlineSearch and LocalSearch with sub implementations.
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="bSearching"></param>
        public HybridSearch(VirtualFolder folder, bool bSearching, Dispatcher uiThread)
        {
            Keywords = null;
            UIThread = uiThread;
            // Subfolders are matched to providers by reference, so only folders of exactly these
            // two provider instances get a child search.
            IProvider localProvider = SearchProviders.Instance.LocalSearchProvider;

            IProvider onlineProvider = SearchProviders.Instance.CyrofenContentSearchProvider;

            foreach (VirtualFolder subFolder in folder.Subfolders)
            {
                if (subFolder.BaseProvider == localProvider)
                {
                    LocalSearch = localProvider.NewSearch(subFolder.BaseFolder, bSearching);
                    LocalSearch.MultipleSearchFolders = subFolder.MultipleSearchFolders;
                    // Child progress and results are forwarded into this search. OnDispose
                    // detaches both handlers.
                    LocalSearch.ProgressChanged += new EventHandler<EventArgs>(OnProgressChanged);
                    LocalSearch.Results.CollectionChanged += new NotifyCollectionChangedEventHandler(OnSearchWorkerCollectionChanged);
                }
                else if (subFolder.BaseProvider == onlineProvider)
                {
                    // The online child is only created when connected at construction time.
                    // Otherwise OnlineSearch stays null for the lifetime of this object.
                    if (Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
                    {
                        OnlineSearch = onlineProvider.NewSearch(subFolder.BaseFolder, bSearching);
                        OnlineSearch.UserActionFilter = subFolder.UserActionFilter;
                        OnlineSearch.SearchFilter = subFolder.SearchFilter;
                        OnlineSearch.ProgressChanged += new EventHandler<EventArgs>(OnProgressChanged);
                        OnlineSearch.Results.CollectionChanged += new NotifyCollectionChangedEventHandler(OnSearchWorkerCollectionChanged);
                    }
                }
            }
        }

        protected override void OnDispose()
        {
            if (OnlineSearch != null)
            {
                OnlineSearch.ProgressChanged -= new EventHandler<EventArgs>(OnProgressChanged);
                OnlineSearch.Results.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnSearchWorkerCollectionChanged);
            }
            if (LocalSearch != null)
            {
                // Stops change listening before the handlers are removed, so no further results
                // arrive from the local child.
                LocalSearch.ListenForChanges(false);
                LocalSearch.ProgressChanged -= new EventHandler<EventArgs>(OnProgressChanged);
                LocalSearch.Results.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnSearchWorkerCollectionChanged);
                ResetSearchWorkers();
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~HybridSearch()
        {

        }

        /// <summary>
        /// Resets the inner local and online searches.
        /// </summary>
        private void ResetSearchWorkers()
        {
            if (OnlineSearch != null)
            {
                OnlineSearch.Reset();
            }
            if (LocalSearch != null)
            {
                LocalSearch.Reset();
            }
        }

        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            // A normal search clears Results in Start, while a refresh keeps the existing results.
            m_bIsRefreshing = false;
            Start();
        }


        /// <summary>
        /// Refresh the search
        /// This should only be called after the workers have finished and been cleaned up again.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnRefresh(object sender, DoWorkEventArgs e)
        {
            m_bIsRefreshing = true;
            Start();
        }

        private bool m_bIsRefreshing = false;
        private object m_ModifyingResultsLock = new object();

        /// <summary>
        /// Searches both local and online
        /// </summary>
        private void Start()  // DoWorkEventArgs
        {
            try
            {
                // The cancel check comes first, because StopSearch can run between queueing the
                // worker and the worker starting.
                if (CancellationPending)
                {
                    return;
                }

                // Reading Tokens also builds and caches them. Null means the keywords hold no
                // terms, so nothing is started.
                if (Tokens == null)
                {
                    return;
                }
                // reset progress and clear search results 
                Progress = 0;

                if (!m_bIsRefreshing)
                {
                    // clear search results
                    UIThread.BeginInvoke(DispatcherPriority.ApplicationIdle, new SendOrPostCallback(delegate(object state)
                            {
                                lock (m_ModifyingResultsLock)
                                {
                                    Results.Clear();
                                }
                            }), null);

                }

                // Both children run on their own workers, so this method returns at once. Results
                // arrive later through OnSearchWorkerCollectionChanged.
                StartOnlineSearch();
                StartLocalSearch();

                // Gives an initial progress value from the children right after they start.
                UpdateProgress();
            }
            catch (Exception)
            {
                ; // Timing issue - crash fix.  Once we've navigated to display a file we 
                //should'n get the results back.
            }
            if (CancellationPending)
            {
                // If cancelled, the children's keywords, tokens and pattern are cleared so a stale
                // query is not reused.
                ResetSearchWorkers();
            }
        }


        private void StartOnlineSearch()
        {
            if (OnlineSearch == null || !Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
            {
                return;
            }

            if (CancellationPending)
            {
                return;
            }

            if (Sources == SearchSource.LocalOnly)
            {
                return;
            }

            // Need to clear out search results in this case
            // Not having this prevented refresh search from operating properly when switching to online only as
            // old local results were stuck in the result set
            OnlineSearch.Results.Clear();
            // Stops any earlier online run before its settings are changed.
            OnlineSearch.StopSearch();

            OnlineSearch.Recursive = Recursive;
            OnlineSearch.AssetFilterList = AssetFilterList;
            OnlineSearch.SubTypeFilterList = SubTypeFilterList;
            OnlineSearch.IncludeFolders = IncludeFolders;
            OnlineSearch.IncludeNonBrowsable = IncludeNonBrowsable;
            ((ITemplateSearch)OnlineSearch).TemplateType = TemplateType;
            ((ITemplateSearch)OnlineSearch).TemplateIndustry = TemplateIndustry;
            OnlineSearch.MaxNumResultsToGet = MaxNumResultsToGet;
            // Keywords is set after the filters. A change here drops the child's cached tokens and
            // pattern.
            OnlineSearch.Keywords = Keywords;
            OnlineSearch.SortOrder = SortOrder;
            OnlineSearch.StartSearch(true);
        }


        private void StartLocalSearch()
        {
            if (LocalSearch == null)
            {
                return;
            }

            if (CancellationPending)
            {
                return;
            }

            if (Sources == SearchSource.OnlineOnly)
            {
                return;
            }

            // Need to clear out search results in this case
            // Not having this prevented refresh search from operating properly when switching to online only as
            // old local results were stuck in the result set
            //
            LocalSearch.Results.Clear();
            LocalSearch.StopSearch();

            LocalSearch.Recursive = Recursive;
            LocalSearch.AssetFilterList = AssetFilterList;
            LocalSearch.SubTypeFilterList = SubTypeFilterList;
            LocalSearch.IncludeFolders = IncludeFolders;
            ((ITemplateSearch)LocalSearch).TemplateType = TemplateType;
            ((ITemplateSearch)LocalSearch).TemplateIndustry = TemplateIndustry;
            LocalSearch.MaxNumResultsToGet = MaxNumResultsToGet;

            LocalSearch.Keywords = Keywords;
            // Listening is switched on only for the local child and switched off again in
            // StopSearch and OnDispose.
            LocalSearch.ListenForChanges(true);
            LocalSearch.StartSearch(true);
        }


        /// <summary>
        /// Stop the search.
        /// </summary>
        /// <returns></returns>
        override public bool StopSearch()
        {
            // The children are stopped before this worker, so they produce nothing further for a
            // search being cancelled.
            if (OnlineSearch != null)
            {
                OnlineSearch.StopSearch();
            }
            if (LocalSearch != null)
            {
                LocalSearch.ListenForChanges(false);
                LocalSearch.StopSearch();
            }
            return base.StopSearch();
        }


        /// <summary>
        /// Event handler that waits for the inner worker results collections to update with new items.
        /// For each new result or each time the inner search workers find a result, we need to 
        /// add it to ours.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnSearchWorkerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Only additions are mirrored. Removals or resets in a child collection do not
                // change the merged Results.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    //for each new result add it
                    //you are on the workers thread, not on the UI thread.
                    //This ensures access on the main thread.
                    List<ISearchResultViewModel> newItems = new List<ISearchResultViewModel>();
                    // NewItems is copied here, on the child's worker thread, because the callback
                    // below runs later on the UI thread.
                    foreach (ISearchResultViewModel resultUnderSCI in e.NewItems)
                        newItems.Add(resultUnderSCI);

                    UIThread.BeginInvoke(DispatcherPriority.ApplicationIdle,
                        new SendOrPostCallback(delegate(object state)
                        {
                            foreach (ISearchResultViewModel result in newItems)
                            {
                                // A cancel mid-batch drops the rest of the batch and skips the
                                // progress update.
                                if (CancellationPending)
                                {
                                    return;
                                }
                                AddResult(result);
                            }
                            UpdateProgress();
                        }), null);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps track of searches progress.
        /// </summary>
        private void UpdateProgress()
        {
            //Show progress based on either local or (or average of both) online progress.
            if ((OnlineSearch == null || Sources == SearchSource.LocalOnly) && LocalSearch != null) //LocalOnly uses local progress
            {
                // Example: with both children present and Sources set to LocalOnly, only local
                // progress counts even though the online child exists.
                Progress = LocalSearch.Progress;
            }
            else if (OnlineSearch != null && (LocalSearch == null || Sources == SearchSource.OnlineOnly)) //OnlineOnly uses online progress
            {
                Progress = OnlineSearch.Progress;
            }
            else if (OnlineSearch != null && LocalSearch != null)
            {
                // With both children active, progress is the mean. Example: local 40 and online 80
                // give 60.
                Progress = (OnlineSearch.Progress + LocalSearch.Progress) / 2;
            }
            else
            {
                // No children at all counts as finished.
                Progress = 100;
            }
        }

        /// <summary>
        /// This is the event handler when results of each online and local search provide their task
        /// interms of progress.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnProgressChanged(object sender, EventArgs e)
        {
            if (CancellationPending)
            {
                return;
            }
            UpdateProgress();
        }

        /// <summary>
        /// called from hybrid::OnSearchWorkerCollectionChanged event handler
        /// This tries to remap results based on unique IDs;
        /// when new items are added to a child, we add it to our same collection (hybrid::Results)
        /// </summary>
        /// <param name="result"></param>
        void AddResult(ISearchResultViewModel result)
        {
            if (CancellationPending)
            {
                return;
            }

            lock (m_ModifyingResultsLock)
            {
                // Merging runs on the UI thread under the lock shared with the Results.Clear in
                // Start.
                int iChosen = -1;
                Guid itemUniqueID = result.Model.UniqueID;

                //This is to get rid of duplicates: a result with the same unique ID
                //may be returned by both the local and the online search
                if (itemUniqueID != Guid.Empty)
                {
                    iChosen = Results.FindIndex(
                        delegate(ISearchResultViewModel existingItem)
                        {
                            return existingItem != null && existingItem.Model.UniqueID == itemUniqueID;
                        });

                    if (-1 != iChosen)  //found it
                    {
                        // A file-system result already listed wins: the new web result is attached
                        // to it and not listed itself.
                        FileSystemItemViewModel fileSysItem = Results[iChosen] as FileSystemItemViewModel;
                        if (fileSysItem != null)
                        {
                            WebItemViewModel webItemThatIsNew = result as WebItemViewModel;
                            if (webItemThatIsNew != null)
                            {
                                //Remap the web result to the file item which has the same unique/guid
                                fileSysItem.ItemForSCI = webItemThatIsNew;
                            }

                            //the file item has already been reported, so the later result is not inserted
                            return;
                        }

                        // Otherwise the earlier entry is replaced. If the new result is a file
                        // item, it takes over the older web item before that entry is removed.
                        FileSystemItemViewModel newAsFileSysItem = result as FileSystemItemViewModel;
                        if (newAsFileSysItem != null)
                        {
                            //add the web result to the filesystem result but remove the older result.
                            newAsFileSysItem.ItemForSCI = Results[iChosen] as WebItemViewModel;
                        }

                        // The replacement is appended at the end, so the merged item moves from
                        // its old position to the end of the list.
                        Results.RemoveAt(iChosen);
                    }
                }

                if (CancellationPending)
                {
                    return;
                }

                //Add the result here.
                this.Results.Add(result);
            }
        }
    }
}
