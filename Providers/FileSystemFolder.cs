/*
 * Represents a disk folder as a browsable tree node that lists its child directories lazily, keeps
 * that list current from a file system watcher, and serves as the target of copy, move, delete and
 * link operations. The child list in m_subFolders is filled on first read of Subfolders and
 * guarded by m_subFolderLock, because watcher callbacks walk and edit it from other threads.
 * Watcher events carry a path relative to the watched folder. ProcessDeleteNotify,
 * ProcessCreateNotify and ProcessRenameNotify split off its first segment, recurse into the
 * matching cached child, and otherwise fall back to RefreshSubFolders. Transfers pass through
 * CanAcceptItem, then either a direct shell copy or move, or the source's OnTransfer, which calls
 * back OnTransferFolder and OnTransferFile on the target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using Cyrofen.Utilities;
using Microsoft.VisualBasic.FileIO;

namespace Providers
{
    public class FileSystemFolder : FileSystemItem, ISearchFolder, ISearchFolderManipulator, ITransferTarget
    {
        /// <summary>
        /// Created by ListenForChanges(true), and disposed and set back to null by
        /// ListenForChanges(false); null whenever this folder is not watching.
        /// </summary>
        protected FileSystemWatcher m_FolderWatcher = null;

        /// <summary>
        /// Cached child folders: filled lazily by Subfolders or replaced by SetSubfolders, cleared
        /// by RefreshSubFolders, and edited by the watcher notify handlers.
        /// </summary>
        protected SearchList<ISearchFolder> m_subFolders = new SearchList<ISearchFolder>();
        /// <summary>
        /// Recursive lock, because Subfolders can be read while an upgradeable lock on this same
        /// folder is already held by FindSubfolder or the notify handlers.
        /// </summary>
        protected ReaderWriterLockSlim m_subFolderLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Cached shell icon, fetched on the first read of Icon.
        /// </summary>
        private ImageSource m_Icon = null;
        /// <summary>
        /// Backing field of AreChildrenLoaded; false means the next Subfolders read enumerates the
        /// disk again.
        /// </summary>
        private bool bChildrenLoaded = false;

        /// <summary>
        /// bListenForChanges chooses whether this folder starts its own watcher. Child folders
        /// built by Subfolders pass false, because the parent's watcher already covers the whole
        /// subtree.
        /// </summary>
        public FileSystemFolder(string path, bool bListenForChanges)
            : base(path)
        {
            AreChildrenLoaded = false;
            ListenForChanges(bListenForChanges);          
        }

        /// <summary>
        /// Always asks for a watcher; ListenForChanges still skips virtual paths, "NODISC" and
        /// missing paths.
        /// </summary>
        public FileSystemFolder(string path)
            : base(path)
        {
            AreChildrenLoaded = false;
            ListenForChanges(true);
        }

        /// <summary>
        /// Stops and releases the watcher, so its event handlers no longer reach this object.
        /// </summary>
        protected override void OnDispose()
        {
            ListenForChanges(false);
        }

        public virtual string FullDisplayName => Path;

        /// <summary>
        /// Returns true without touching the disk for UNC folders or once a non-empty child list is
        /// loaded. Otherwise it asks the disk, and any exception, such as a missing folder or
        /// denied access, yields false. A loaded but empty list still falls through to the disk
        /// check, so a directory created since loading is seen.
        /// </summary>
        public virtual bool HasChildren
        {
            get
            {
                // Since folder has already loaded the subfolders, just check it
                if (IsUNC || (AreChildrenLoaded && m_subFolders.Count > 0))
                    return true;

                bool bSubFolderExists = false;
                try
                {
                    bSubFolderExists = (Directory.GetDirectories(Path).Length > 0);
                }
                catch (Exception)
                {
                }

                return bSubFolderExists;
            }
        }

        public virtual bool LoadChildrenOnDemand => true;

        public virtual bool AreChildrenLoaded { get => bChildrenLoaded; protected set => bChildrenLoaded = value; }
        public virtual bool CanInvert => false;

        /// <summary>
        /// Rejects a path when it, or any ancestor below the drive root, carries the Hidden
        /// attribute. Otherwise, or when reading attributes throws, the answer comes from
        /// FileUtils.HasAccessToFolder. For example, "C:\A\B" checks "C:\A\B" and "C:\A". "C:\" is
        /// then skipped because its Parent is null, and GetDirectoryName of the root returns null,
        /// which ends the loop.
        /// </summary>
        private bool CanAccessFolder(string path)
        {

            try
            {
                // Make sure the path and its parents are not hidden
                string folderPath = path;
                while (!string.IsNullOrEmpty(folderPath))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(folderPath);

                    // A drive root (e.g., "C:\") has no parent and is not checked for the hidden attribute
                    if ((dirInfo.Parent != null) && 
                        ((dirInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden))
                    {
                        return false;
                    }

                    folderPath = System.IO.Path.GetDirectoryName(folderPath);
                }
            }
            catch (Exception)
            {

            }
            return Cyrofen.Utilities.FileUtils.HasAccessToFolder(path);
        }

        /// <summary>
        /// Enumerates child directories on first read, skipping hidden or inaccessible ones, and
        /// caches them. Later reads return the same list until RefreshSubFolders clears it.
        /// </summary>
        public virtual SearchList<ISearchFolder> Subfolders
        {
            get
            {
                if (!AreChildrenLoaded)
                {
                    try
                    {
                        // Held for the whole enumeration, so other threads never see a half-built
                        // list.
                        m_subFolderLock.EnterWriteLock();

                        // If this throws (folder gone, no access), the outer catch leaves
                        // AreChildrenLoaded false, so the next read tries again.
                        string[] subDirectories = Directory.GetDirectories(Path);

                        foreach (string subFolder in subDirectories)
                        {
                            try
                            {
                                if (!CanAccessFolder(subFolder))
                                {
                                    continue;
                                }

                                // Entries already present, matched by exact path, are not added
                                // twice.
                                if (!m_subFolders.Exists(t => t.Path == subFolder))
                                {
                                    // Children are built without their own watcher; changes below
                                    // them arrive through this folder's watcher and its notify
                                    // handlers.
                                    FileSystemFolder subFolderObject = new FileSystemFolder(subFolder, false);
                                    m_subFolders.Add(subFolderObject);
                                }
                            }
                            catch (ArgumentNullException)
                            {
                            }
                            catch (System.Security.SecurityException)
                            {
                            }
                            catch (ArgumentException)
                            {
                            }
                            catch (PathTooLongException)
                            {
                            }
                        }

                        // Reached only when the directory listing itself succeeded; failures on
                        // single children are skipped above.
                        AreChildrenLoaded = true;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The check covers the case where EnterWriteLock itself threw and no lock
                        // is held.
                        if (m_subFolderLock.IsWriteLockHeld)
                            m_subFolderLock.ExitWriteLock();
                    }
                }

                return m_subFolders;
            }
        }

        /// <summary>
        /// Installs a prebuilt child list only while nothing is loaded yet; once children are
        /// loaded, the call is ignored.
        /// </summary>
        public void SetSubfolders(SearchList<ISearchFolder> folderList)
        {
            if(AreChildrenLoaded)
                return;

            m_subFolderLock.EnterWriteLock();
            m_subFolders = folderList;
            AreChildrenLoaded = true;

            if (m_subFolderLock.IsWriteLockHeld)
                m_subFolderLock.ExitWriteLock();
        }

        /// <summary>
        /// Matches full paths case-insensitively among the cached children. Reading Subfolders
        /// loads them first if needed. Returns null when no child matches.
        /// </summary>
        public virtual ISearchFolder FindSubfolder(string pathToFind)
        {
            ISearchFolder found = null;
            try
            {
                m_subFolderLock.EnterUpgradeableReadLock();

                // Subfolders may take the write lock while this lock is held; only an upgradeable
                // lock can be upgraded to it.
                foreach (FileSystemFolder folder in Subfolders)
                {
                    if (string.Compare(folder.Path, pathToFind, true) == 0)
                    {
                        found = folder;
                        break;
                    }
                }
            }
            finally
            {
                if (m_subFolderLock.IsUpgradeableReadLockHeld)
                    m_subFolderLock.ExitUpgradeableReadLock();
            }

            return found;
        }

        /// <summary>
        /// Works like FindSubfolder but compares Title, case-insensitively. CreateFolder uses it to
        /// reuse an existing folder of the same name.
        /// </summary>
        private ISearchFolder FindSubfolderByName(string name)
        {
            ISearchFolder found = null;
            try
            {
                m_subFolderLock.EnterUpgradeableReadLock();

                foreach (ISearchFolder folder in Subfolders)
                {
                    if (string.Compare(folder.Title, name, true) == 0)
                    {
                        found = folder;
                        break;
                    }
                }
            }
            finally
            {
                if (m_subFolderLock.IsUpgradeableReadLockHeld)
                    m_subFolderLock.ExitUpgradeableReadLock();
            }

            return found;
        }

        /// <summary>
        /// Drops the cached children and marks them unloaded, so the next Subfolders read
        /// enumerates the disk again. The change notifications are raised after the lock is
        /// released, prompting bound views to re-read HasChildren and Subfolders.
        /// </summary>
        public void RefreshSubFolders()
        {
            try
            {
                m_subFolderLock.EnterWriteLock();

                m_subFolders.Clear();
                AreChildrenLoaded = false;
            }
            finally
            {
                if (m_subFolderLock.IsWriteLockHeld)
                    m_subFolderLock.ExitWriteLock();
            }
            NotifyPropertyChanged("HasChildren");
            NotifyPropertyChanged("Subfolders");
        }

        /// <summary>
        /// Resolves the shell icon for this path once and returns the cached image afterwards.
        /// </summary>
        public virtual object Icon
        {
            get
            {
                if (m_Icon == null)
                {
                    int iIconIndex = ShellUtils.GetFolderIconIndex(Path);
                    m_Icon = ShellUtils.GetFolderIcon(iIconIndex, NativeTypes.SHIL.SHIL_LARGE);
                }

                return m_Icon;
            }
        }

        public virtual bool IsListenForFolderChangesSupported => true;
        public virtual bool CanAcceptFileDrops => true;
        public virtual bool CanAcceptFolderDrops => true;

        public virtual bool IsReadOnly => false;

        public virtual ISearchFolderManipulator Manipulator => this;

        public virtual ISearchResultItem SearchResultItem => this;

        public ISearchFolder ManipulatedFolder => this;

        public ITransferTarget GetTransferTarget()
        {
            return this;
        }

        /// <summary>
        /// True when a file or a directory of that name exists directly in this folder.
        /// </summary>
        public virtual bool ContainsItem(string name)
        {
            return File.Exists(System.IO.Path.Combine(Path, name)) || Directory.Exists(System.IO.Path.Combine(Path, name));
        }

        /// <summary>
        /// True when the item comes from the same provider and its parent directory equals this
        /// folder's path, compared case-insensitively.
        /// </summary>
        public virtual bool ContainsItem(ISearchResultItem item)
        {
            if (ProviderID != item.ProviderID) return false;
            return 0 == string.Compare(System.IO.Path.GetDirectoryName((item as FileSystemItem).Path), Path, true);
        }

        /// <summary>
        /// Builds a fresh folder or file item for an existing entry of that name, or returns null
        /// when neither exists. The folder form uses the one-argument constructor, so it starts its
        /// own watcher.
        /// </summary>
        public virtual ISearchResultItem GetItem(string name)
        {
            ISearchResultItem ret = null;
            string sPath = System.IO.Path.Combine(Path, name);
            if (Directory.Exists(sPath))
            {
                ret = new FileSystemFolder(sPath);
            }
            else if (File.Exists(sPath))
            {
                ret = new FileSystemItem(sPath);
            }

            return ret;
        }

        /// <summary>
        /// Inserts an increasing counter before the extension until no file or folder of that name
        /// exists here. "report.txt" gives "report (2).txt", then "report (3).txt"; a free name is
        /// returned unchanged.
        /// </summary>
        public virtual string GetUniqueName(string name)
        {
            string sNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(name);
            string sExtension = System.IO.Path.GetExtension(name);
            string sUniqueName = name;
            int i = 2;
            while (ContainsItem(sUniqueName))
            {
                sUniqueName = string.Format("{0} ({1}){2}", sNameWithoutExtension, i++, sExtension);
            }
            return sUniqueName;
        }

        /// <summary>
        /// Returns true once the file or directory was passed to the delete call. Returns false
        /// when nothing of that name exists or the delete threw, including a user cancel in the
        /// dialogs.
        /// </summary>
        public virtual bool DeleteItem(string name, bool bWarn)
        {
            string sPath = System.IO.Path.Combine(Path, name);
            try
            {
                if (File.Exists(sPath))
                {
                    // With a warning, the shell dialogs are shown and the item goes to the recycle
                    // bin; cancelling throws, and the catch turns that into false.
                    if (bWarn)
                        FileSystem.DeleteFile(sPath, UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.ThrowException);
                    else
                        FileSystem.DeleteFile(sPath);
                    return true;
                }
                if (Directory.Exists(sPath))
                {
                    if (bWarn)
                        FileSystem.DeleteDirectory(sPath, UIOption.AllDialogs, RecycleOption.SendToRecycleBin, UICancelOption.ThrowException);
                    else
                        FileSystem.DeleteDirectory(sPath, DeleteDirectoryOption.DeleteAllContents);
                    return true;
                }
            }
            catch (Exception )
            {

            }
            return false;
        }

        public virtual void FreezeUpdateEvents()
        {

        }

        public virtual void UnfreezeUpdateEvents()
        {

        }

        /// <summary>
        /// Copies the file at path into this folder under name, overwriting silently in the quiet
        /// mode. Success means the destination exists afterwards. A source that is not an existing
        /// file, or any exception, gives false.
        /// </summary>
        public virtual bool Copy(string name, string path, bool bWarn, Func<long, long, bool> progress)
        {
            bool bSucceeded = false;
            try
            {
                string sPath = System.IO.Path.Combine(Path, name);

                FileInfo fi = new FileInfo(path);
                if (fi.Exists)
                {
                    if (bWarn)
                    {
                        // With bWarn the shell copy shows only error dialogs; a cancel throws and
                        // ends as false.
                        FileSystem.CopyFile(path, sPath, UIOption.OnlyErrorDialogs, UICancelOption.ThrowException);
                    }
                    else
                    {
                        File.Copy(path, sPath, true);
                    }
                    bSucceeded = File.Exists(sPath);
                }

                // Progress is reported once, as complete, after the copy: a 10000-byte file gives
                // the callback (10000, 10000), and its return value is not used.
                if (bSucceeded && null != progress)
                {
                    progress(fi.Length, fi.Length);
                }
            }
            catch (Exception )
            {
                bSucceeded = false;
            }
            return bSucceeded;
        }

        /// <summary>
        /// With bCreateUniqueName false, an existing child of that title is returned as is, which
        /// lets a transfer merge into it. Otherwise, or when no such child exists, a free name is
        /// chosen through GetUniqueName and the directory is created. Any failure returns null.
        /// </summary>
        public virtual ISearchFolder CreateFolder(string name, bool bCreateUniqueName)
        {
            ISearchFolder ret = null;
            try
            {
                if (!bCreateUniqueName)
                    ret = FindSubfolderByName(name);

                if (null == ret)
                {
                    // This also runs when reuse was allowed but no subfolder matched, so a file
                    // that already holds the name yields "name (2)" instead of a failing create.
                    name = GetUniqueName(name);

                    DirectoryInfo di = Directory.CreateDirectory(System.IO.Path.Combine(Path, name));
                    if (di.Exists)
                    {
                        // The returned folder is a new object with its own watcher, not an entry
                        // of the cached child list.
                        ret = new FileSystemFolder(di.FullName);
                    }
                }
            }
            catch
            {
                ret = null;
            }
            return ret;
        }

        /// <summary>
        /// Only file system items can be linked; with bCheckOnly the call just reports that ability
        /// and creates nothing.
        /// </summary>
        public virtual bool CreateLinkTo(ISearchResultItem srcItem, bool bCheckOnly)
        {
            FileSystemItem fsi = srcItem as FileSystemItem;
            if (null == fsi)
                return false;
            if (bCheckOnly)
                return true;

            string sPath = fsi.Path;
            string sName = srcItem.Title;

            // if roots, remove colon and slash.
            if (sPath == System.IO.Path.GetPathRoot(sPath))
            {
                // "C:\" trims to "C:" and then to "C", so the shortcut for a drive root is named
                // "C".
                sName = sPath.Trim('\\').Trim(':');
            }

            // The result comes from FileUtils.CreateShortcut, given the source path and a target
            // path inside this folder.
            return FileUtils.CreateShortcut(sPath, System.IO.Path.Combine(Path, sName));

        }

        public virtual ISearchFolder TargetFolder => this;

        /// <summary>
        /// Items whose ProviderID equals SearchProviders.kCyrofenContentGuid are never accepted. A
        /// direct query accepts only file system items whose path does not start with this folder's
        /// path, compared case-insensitively, so items already inside this folder, or the folder
        /// itself, are refused. An indirect query accepts any ITransferSource.
        /// </summary>
        public virtual bool CanAcceptItem(ISearchResultItem srcItem, bool bDirectTransferQuery)
        {
            if (srcItem.ProviderID == SearchProviders.kCyrofenContentGuid)
                return false;

            if (bDirectTransferQuery)
            {
                FileSystemItem src = srcItem as FileSystemItem;
                if (null != src)
                {
                    if (!src.Path.StartsWith(Path, true, null))
                        return true;
                }
            }
            else
            {
                return srcItem is ITransferSource;
            }
            return false;
        }

        /// <summary>
        /// A direct transfer uses the shell copy and move calls with all dialogs and keeps the
        /// source file name; a cancel or error gives false. Otherwise the source drives the
        /// transfer through its own OnTransfer with this folder as target, as
        /// FileSystemFolder.OnTransfer does through OnTransferFolder.
        /// </summary>
        public virtual bool TransferItemTo(ITransferContext context, ISearchResultItem srcItem, bool bMove)
        {
            // check for direct transfer
            if (CanAcceptItem(srcItem, true) && context.DirectTransfer)
            {
                string sSrc = (srcItem as FileSystemItem).Path;
                string sDst = System.IO.Path.Combine(Path, System.IO.Path.GetFileName(sSrc));

                try
                {
                    if (bMove)
                    {
                        if (File.Exists(sSrc))
                            FileSystem.MoveFile(sSrc, sDst, UIOption.AllDialogs, UICancelOption.ThrowException);
                        else if (Directory.Exists(sSrc))
                            FileSystem.MoveDirectory(sSrc, sDst, UIOption.AllDialogs, UICancelOption.ThrowException);
                    }
                    else
                    {
                        if (File.Exists(sSrc))
                            FileSystem.CopyFile(sSrc, sDst, UIOption.AllDialogs, UICancelOption.ThrowException);
                        else if (Directory.Exists(sSrc))
                            FileSystem.CopyDirectory(sSrc, sDst, UIOption.AllDialogs, UICancelOption.ThrowException);
                    }
                }
                catch (Exception )
                {
                    return false;
                }
                return true;
            }

            // indirect transfer
            if (CanAcceptItem(srcItem, false))
            {
                return (srcItem as ITransferSource).OnTransfer(context, this, bMove);
            }

            return false;
        }

        /// <summary>
        /// Receives one file of an indirect transfer, whose content is at cache. The context picks
        /// the final name, given GetUniqueName as the suggestion and the existing item of that name
        /// as the conflict (null when the name is free). An empty answer aborts with false. A
        /// source already inside this folder counts as done without copying.
        /// </summary>
        public virtual bool OnTransferFile(ITransferContext context, ISearchResultItem srcItem, string cache)
        {
            // Adapts the context's progress callback to Copy's (position, size) signature, adding
            // this folder and the source item.
            Func<long, long, bool> progress = (pos, size) => context.Progress(this, srcItem, pos, size);

            ISearchResultItem nameConflict = GetItem(srcItem.FileName);
            string sNameResolution = context.GetNameConflictResolution(this, nameConflict, srcItem, GetUniqueName(srcItem.FileName));
            if (string.IsNullOrEmpty(sNameResolution))
                return false;
            if (ContainsItem(srcItem))
                return true;

            return Copy(sNameResolution, cache, false, progress);
        }

        /// <summary>
        /// Mirrors a source folder here under the name the context resolves, and returns the new
        /// folder's transfer target, or null when the name is refused. Because CreateFolder runs
        /// with reuse allowed, a resolved name that matches an existing subfolder merges into it.
        /// </summary>
        public virtual ITransferTarget OnTransferFolder(ITransferContext context, ISearchResultItem srcItem)
        {
            ISearchResultItem nameConflict = GetItem(srcItem.Title);
            string sNameResolution = context.GetNameConflictResolution(this, nameConflict, srcItem, GetUniqueName(srcItem.Title));
            if (string.IsNullOrEmpty(sNameResolution))
                return null;

            ISearchFolder folder = CreateFolder(sNameResolution, false);
            // CreateFolder returns null when creation fails; the caller then counts the folder as
            // failed.
            return folder?.Manipulator.GetTransferTarget();
        }

        /// <summary>
        /// Transfers this folder to target recursively. The target makes the mirror folder, then
        /// each file and each subdirectory of this folder is handed to the mirror's TransferItemTo.
        /// For a FileSystemFolder mirror, subfolders that take the indirect path come back to this
        /// method. The result is true only when every child succeeded; exceptions are reported
        /// through context.OnError and return false.
        /// </summary>
        public override bool OnTransfer(ITransferContext context, ITransferTarget target, bool bMove)
        {
            // A cancelled transfer returns before anything is reported or created.
            if (context.CancellationPending)
                return false;

            bool bSucceeded = false;
            try
            {
                // indicate the beginning of the folder transfer
                context.Progress(target, this, 0, 0);

                // ask the target to create a folder to mirror it
                ITransferTarget dir = target.OnTransferFolder(context, this);
            
                // A null mirror (name refused or folder not created) leaves bSucceeded false, so
                // nothing is deleted.
                if (null != dir)
                {
                    bool bSubSucceeded = true;
                    // copy the sub items first
                    string[] arrSubFiles = Directory.GetFiles(Path);

                    foreach (string file in arrSubFiles)
                    {
                        // Files are wrapped fresh from the directory listing, because the cached
                        // child list holds only folders.
                        FileSystemItem fsi = new FileSystemItem(file);

                        bool bCopySucceeded = dir.TransferItemTo(context, fsi, bMove);
                        bSubSucceeded = bSubSucceeded && bCopySucceeded;
                    }
                    
                    // now sub folders
                    string[] arrSubDirectories = Directory.GetDirectories(Path);
                    foreach (string dirPath in arrSubDirectories )
                    {
                        // Subfolders are listed from disk rather than through Subfolders, so
                        // hidden or inaccessible ones are included and no watcher is started for
                        // them.
                        FileSystemFolder subDir = new FileSystemFolder(dirPath, false);
                        bool bCopySucceeded = dir.TransferItemTo(context, subDir, bMove);
                        bSubSucceeded = bSubSucceeded && bCopySucceeded;
                    }

                    // A failed child does not stop the loop; it only turns the overall result
                    // false.
                    bSucceeded = bSubSucceeded;
                }
                
                // finally delete the folder for move operations, unless the target already holds it
                // (then the mirror folder is this folder itself)
                if(bSucceeded && bMove && !context.IsPreparing && !target.ContainsItem(this))
                {
                    // The source is deleted permanently, not sent to the recycle bin, and only
                    // after every child transferred.
                    FileSystem.DeleteDirectory(Path, UIOption.OnlyErrorDialogs, RecycleOption.DeletePermanently, UICancelOption.ThrowException);
                }

                // Reported as complete even when a child failed; the (0, 0) call above marks the
                // start.
                context.Progress(target, this, 1, 1);
            }
            catch (Exception ex)
            {
                context.OnError(ex.Message);
                bSucceeded = false;
            }
            return bSucceeded;
        }

        /// <summary>
        /// Starting is idempotent: a watcher that is already running is left as is, and a failure
        /// while configuring it is swallowed, leaving no events. The watcher covers the whole
        /// subtree and raises its events on thread pool threads, which is why every edit of the
        /// child list takes m_subFolderLock.
        /// </summary>
        private void ListenForChanges(bool bWatch)
        {
            // Virtual folders, the "NODISC" placeholder and missing paths never get a watcher; a
            // watcher that exists is still stopped, also when its folder was deleted since.
            if (bWatch && (false == IsListenForFolderChangesSupported
                || "NODISC" == Path
                || false == Directory.Exists(Path)))
            {
                return;
            }

            if (bWatch)
            {
                if (null == m_FolderWatcher)
                {
                    m_FolderWatcher = new FileSystemWatcher();
                }
                if (!m_FolderWatcher.EnableRaisingEvents)
                {
                    try
                    {
                        // Watch for the folder to change
                        m_FolderWatcher.Path = Path;

                        // create and delete events need to know what folder the event occurs in.
                        m_FolderWatcher.Filter = "";

                        // should listen for changes in sub folders
                        m_FolderWatcher.IncludeSubdirectories = true;

                        // Watch for changes in LastWrite times, and the renaming of files or directories.
                        m_FolderWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;

                        // Only structural events are handled; no Changed handler is attached, so
                        // the LastWrite filter brings no handled event.
                        m_FolderWatcher.Created += OnCreated;
                        m_FolderWatcher.Deleted += OnDeleted;
                        m_FolderWatcher.Renamed += OnRename;
                        m_FolderWatcher.Error += OnError;

                        // Raising starts only after path, filters and handlers are in place, so no
                        // event arrives before its handler is attached.
                        m_FolderWatcher.EnableRaisingEvents = true;

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                if (m_FolderWatcher != null)
                {
                    m_FolderWatcher.Created -= OnCreated;
                    m_FolderWatcher.Deleted -= OnDeleted;
                    m_FolderWatcher.Renamed -= OnRename;
                    m_FolderWatcher.Error -= OnError;

                    // The watcher is stopped and released; watching again makes a new one.
                    m_FolderWatcher.EnableRaisingEvents = false;
                    m_FolderWatcher.Dispose();
                    m_FolderWatcher = null;
                }
            }
        }

        /// <summary>
        /// Splits a relative path at its first backslash: "A\B\C" gives "A" and "B\C", and a path
        /// without a backslash is returned whole with an empty remainder.
        /// </summary>
        private static void ExtractFirstSubPath(string strSource, out string firstSubPath, out string remainingPath)
        {
            firstSubPath = strSource;
            remainingPath = "";

            int nFirstSlashPos = strSource.IndexOf('\\');
            if (-1 != nFirstSlashPos)
            {
                firstSubPath = strSource.Remove(nFirstSlashPos).Trim('\\');
                remainingPath = strSource.Remove(0, nFirstSlashPos).Trim('\\');
            }
        }

        /// <summary>
        /// Walks the relative path of a deleted item down the cached tree by title. When the last
        /// segment names a cached child, that entry is removed and a Subfolders change is
        /// announced. A deeper path is forwarded to the child, and names not in the cache are
        /// ignored.
        /// </summary>
        private void ProcessDeleteNotify(string strPath)
        {
            string subFolder = "";
            string remainingPath = "";
            ExtractFirstSubPath(strPath, out subFolder, out remainingPath);

            bool bNeedRefreshFolders = false;
            try
            {
                m_subFolderLock.EnterUpgradeableReadLock();

                for (int i = 0; i < m_subFolders.Count; i++)
                {
                    if (string.Compare(m_subFolders[i].Title, subFolder, true) == 0)     // This is our entry
                    {
                        if (string.IsNullOrWhiteSpace(remainingPath))   // sub folder is deleted. remove from list
                        {
                            try
                            {
                                // Upgrades the upgradeable lock held above for the single removal.
                                m_subFolderLock.EnterWriteLock();
                                m_subFolders.RemoveAt(i);
                                bNeedRefreshFolders = true;
                            }
                            finally
                            {
                                if (m_subFolderLock.IsWriteLockHeld) m_subFolderLock.ExitWriteLock();
                            }
                        }
                        else  // The deletion happened inside this sub folder, recursively notify the sub folder.
                        {
                            (m_subFolders[i] as FileSystemFolder).ProcessDeleteNotify(remainingPath);
                        }
                        // Leaving right after the removal keeps i from pointing at the entry that
                        // shifted into its slot.
                        break;
                    }
                }
            }
            finally
            {
                if (m_subFolderLock.IsUpgradeableReadLockHeld) m_subFolderLock.ExitUpgradeableReadLock();
            }

            if (bNeedRefreshFolders) NotifyPropertyChanged("Subfolders");
        }

        /// <summary>
        /// A new directory directly in this folder triggers a full refresh, and a deeper one is
        /// passed to the child whose title matches. If no child matches, the list is stale and is
        /// also refreshed.
        /// </summary>
        private void ProcessCreateNotify(string strPath)
        {
            string subFolder = "";
            string remainingPath = "";
            ExtractFirstSubPath(strPath, out subFolder, out remainingPath);

            if (string.IsNullOrWhiteSpace(remainingPath))
            {
                RefreshSubFolders();
                return;
            }

            bool bIsSubfolderNew = true;

            // If create notify happenes in a sub folder that's newly created, our program don't know the change.
            try
            {
                m_subFolderLock.EnterUpgradeableReadLock();

                // Reading Subfolders here, not m_subFolders, loads the children first if needed;
                // its write lock nests inside the upgradeable lock.
                foreach (FileSystemFolder folder in Subfolders)
                {
                    if (string.Compare(folder.Title, subFolder, true) == 0)     // This is our entry
                    {
                        bIsSubfolderNew = false;
                        folder.ProcessCreateNotify(remainingPath);
                        break;
                    }
                }
            }
            finally
            {
                if (m_subFolderLock.IsUpgradeableReadLockHeld)
                    m_subFolderLock.ExitUpgradeableReadLock();
            }

            if (bIsSubfolderNew)
            {
                RefreshSubFolders();
            }
        }

        /// <summary>
        /// Follows the old relative path down the tree, and the child named by the last segment
        /// gets the new full path. An old name not found among the children means the list is
        /// stale, so it is refreshed.
        /// </summary>
        private void ProcessRenameNotify(string strOldPath, string strNewFullPath)
        {
            string subFolder = "";
            string remainingPath = "";
            ExtractFirstSubPath(strOldPath, out subFolder, out remainingPath);

            bool bMatchedFolder = false;
            try
            {
                m_subFolderLock.EnterUpgradeableReadLock();

                foreach (FileSystemFolder folder in Subfolders)
                {
                    if (string.Compare(folder.Title, subFolder, true) == 0)     // Find the sub folder in which renamed event happenes.
                    {
                        bMatchedFolder = true;
                        if (string.IsNullOrWhiteSpace(remainingPath))
                        {
                            // Only Path is updated; the object, its cached children and its place
                            // in the list stay.
                            folder.Path = strNewFullPath;
                        }
                        else
                        {
                            folder.ProcessRenameNotify(remainingPath, strNewFullPath);
                        }
                        break;
                    }
                }
            }
            finally
            {
                if (m_subFolderLock.IsUpgradeableReadLockHeld)
                    m_subFolderLock.ExitUpgradeableReadLock();
            }

            if (!bMatchedFolder)
            {
                // If this event reach here, it means a sub folder we don't know of, is renamed by user.
                RefreshSubFolders();
            }
        }

        /// <summary>
        /// The deleted item no longer exists, so access is checked on its parent directory. A path
        /// too long to handle falls back to a full refresh.
        /// </summary>
        private void OnDeleted(Object source, FileSystemEventArgs e)
        {
            try
            {
                string dirPath = System.IO.Path.GetDirectoryName(e.FullPath);
                if (CanAccessFolder(dirPath))
                {
                    // e.Name is relative to the watched folder, for example "A\B" for a deleted
                    // "B" under child "A".
                    ProcessDeleteNotify(e.Name);
                }
            }
            catch (PathTooLongException )
            {
                RefreshSubFolders();
            }
        }

        /// <summary>
        /// Only created directories are handled; created files are ignored because the cached tree
        /// holds folders only.
        /// </summary>
        private void OnCreated(Object source, FileSystemEventArgs e)
        {
            try
            {
                if (Directory.Exists(e.FullPath) && CanAccessFolder(e.FullPath))
                {
                    ProcessCreateNotify(e.Name);
                }
            }
            catch (PathTooLongException)
            {
                RefreshSubFolders();
            }
        }

        /// <summary>
        /// Handled only when the new path is a directory, so file renames are ignored.
        /// </summary>
        private void OnRename(Object source, RenamedEventArgs  e)
        {
            try
            {
                if (Directory.Exists(e.FullPath) && !String.IsNullOrEmpty(e.Name))
                {
                    ProcessRenameNotify(e.OldName, e.FullPath);
                }
            }
            catch (PathTooLongException)
            {
                RefreshSubFolders();
            }
        }

        /// <summary>
        /// Raised when the watcher cannot report changes, for example after its internal buffer
        /// overflows. Since events may have been lost, the whole child list is reloaded.
        /// </summary>
        private void OnError(Object source, ErrorEventArgs e)
        {
            RefreshSubFolders();
        }
    }
}
