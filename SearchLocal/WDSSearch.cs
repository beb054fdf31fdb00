/*
 * Manages extra file system watchers for a set of listen folders, alongside the single watcher
 * inherited from the base search. The constructor that takes listen folders builds one watcher per
 * existing folder. ListenForChanges attaches the change, create, delete, rename and error
 * handlers, or detaches them and turns watchers off when stopping. StartListening turns event
 * raising on for every watcher that has a path. A watcher already raising events gets no new
 * handlers, so handlers are attached by ListenForChanges(true) before StartListening enables it.
 */
using System;
using System.Collections.Generic;
using Providers;
using System.IO;

namespace SearchLocal
{
    class WDSSearch : BaseLocalSearch
    {
        /// <summary>
        /// Watchers beyond the base m_FolderWatcher, one per listen folder that existed when
        /// CreateFolderWatchers ran.
        /// </summary>
        List<FileSystemWatcher> m_FolderWatchers = new List<FileSystemWatcher>();

        public WDSSearch(LocalProvider provider, ISearchFolder searchScope) :
            base(provider, searchScope)
        {
        }

        public WDSSearch(LocalProvider provider, ISearchFolder searchScope, List<ISearchFolder> listenFolders) :
            base(provider, searchScope)
        {
            CreateFolderWatchers(listenFolders);

        }
        protected void StartListening()
        {
            try
            {
                // A watcher with an empty path was never configured; turning on its events would
                // throw. One watcher that cannot start leaves the others listening.
                if (m_FolderWatcher.Path != "")
                {
                    try { m_FolderWatcher.EnableRaisingEvents = true; } catch (Exception) { }
                }

                foreach (FileSystemWatcher watcher in m_FolderWatchers)
                {
                    if (watcher.Path != "")
                    {
                        try { watcher.EnableRaisingEvents = true; } catch (Exception) { }
                    }
                }
            }
            catch (Exception)
            {                   
            }
        }

        /// <summary>
        /// Adds each subfolder of the search scope that CanAddSearchResult accepts, built from its
        /// path; the exclusion check is not requested for folders.
        /// </summary>
        private void AddSubfolders(List<ISearchResultViewModel> results)
        {
            foreach (ISearchFolder sfolder in m_searchScope.Subfolders)
            {
                string ikey = null;
                if (CanAddSearchResult(sfolder.Path, false, ref ikey))
                {
                    results.Add(new FileSystemItemViewModel(sfolder.Path, ikey));
                }
            }
        }
 
        /// <summary>
        /// Create the folder watchers to monitor the folders for changes
        /// Used when doing a search across the network
        /// </summary>
        /// <param name="listenFolders"></param>
        protected void CreateFolderWatchers(List<ISearchFolder> listenFolders)
        {
            // A null or empty list keeps any existing watchers, while a non-empty one replaces
            // them all.
            if (listenFolders != null && listenFolders.Count > 0)
            {
                m_FolderWatchers.Clear();

                foreach (ISearchFolder lfolder in listenFolders)
                {
                    try
                    {
                        if (lfolder != null)
                        {
                            try
                            {
                                // Null or missing folders get no watcher. A security, argument or
                                // too-long-path error skips only that folder, and any other
                                // exception is written to standard error.
                                DirectoryInfo inf = new DirectoryInfo(lfolder.Path);
                                if (!inf.Exists)
                                    continue;      //Path not available, don't add

                                // Watchers are created here with events off, and
                                // IncludeSubdirectories copies Recursive as it is now, so changing
                                // Recursive later leaves existing watchers unchanged.
                                FileSystemWatcher folderWatcher = new FileSystemWatcher();

                                // Only do recursion when recursion enabled
                                folderWatcher.IncludeSubdirectories = Recursive;
                                folderWatcher.Path = lfolder.Path;
                                folderWatcher.Filter = "";    // all files and folders
                                // Renames, creations and deletions of files or directories and
                                // writes to files are reported; attribute-only changes are not.
                                folderWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;

                                m_FolderWatchers.Add(folderWatcher);

                            }
                            catch (System.Security.SecurityException ex1)
                            {
                                ex1.ToString();

                            }
                            catch (ArgumentException ex2)
                            {
                                ex2.ToString();

                            }
                            catch (PathTooLongException ex3)
                            {
                                ex3.ToString();

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.ToString());
                    }

                }
            }
        }

        /// <summary>
        /// Calls the base first, then handles each listen-folder watcher. When watching, it skips a
        /// watcher whose folder has gone and attaches handlers, without enabling events, only to a
        /// watcher not yet raising them. When not watching, it detaches the handlers and turns
        /// events off. Removing a new delegate works because delegates for the same method and
        /// target compare equal.
        /// </summary>
        public override void ListenForChanges(bool bWatch)
        {
            base.ListenForChanges(bWatch);

            foreach (FileSystemWatcher folderWatcher in m_FolderWatchers)
            {
                if (bWatch)
                {
                    // The watcher stays in the list and is only skipped for this call.
                    if (!Directory.Exists(folderWatcher.Path))
                        continue;   // path no longer valid, forget it

                    if (!folderWatcher.EnableRaisingEvents)
                    {
                        // Add event handlers.
                        folderWatcher.Changed += new FileSystemEventHandler(OnChanged);
                        folderWatcher.Created += new FileSystemEventHandler(OnCreated);
                        folderWatcher.Deleted += new FileSystemEventHandler(OnDeleted);
                        folderWatcher.Renamed += new RenamedEventHandler(OnRename);
                        folderWatcher.Error += new ErrorEventHandler(OnError);
                    }
                }
                else
                {
                    // Shutdown the watchers.
                    folderWatcher.Changed -= new FileSystemEventHandler(OnChanged);
                    folderWatcher.Created -= new FileSystemEventHandler(OnCreated);
                    folderWatcher.Deleted -= new FileSystemEventHandler(OnDeleted);
                    folderWatcher.Renamed -= new RenamedEventHandler(OnRename);
                    folderWatcher.Error -= new ErrorEventHandler(OnError);

                    folderWatcher.EnableRaisingEvents = false;
                }
            }
        }
    }
}
