/*
 * Presents the Network tree through the shell namespace instead of the disk. The root uses a
 * virtual path, server entries become NetworkFolder objects holding their own IShellFolder, and
 * shares become plain FileSystemFolder objects. Subfolders enumerates the held shell folder once,
 * skipping duplicates and sorting by title. FindSubfolder parses a single name through the shell
 * and caches the result in the same list. The COM shell folder is released by the finalizer, or
 * right after FindSubfolder when it was obtained only for that call.
 */
using System;
using System.Runtime.InteropServices;
using Cyrofen.Utilities;

namespace Providers
{
    public class NetworkFolder : FileSystemFolder
    {
        private string m_Title = "";
        private IShellFolder m_shellFolder = null;

        /// <summary>
        /// The root starts without a shell folder; Subfolders and FindSubfolder fetch one on
        /// demand.
        /// </summary>
        public NetworkFolder()
            : base("CONNECT_VIRTUAL_PATH_NETWORK")
        {
            ShellFolder = null;
            Title = ShellUtils.GetFolderName(NativeTypes.CSIDL.CSIDL_NETWORK);
        }

        /// <summary>
        /// Used for server entries, with the shell folder bound to that server and its in-folder
        /// display name as the title.
        /// </summary>
        public NetworkFolder(IShellFolder shellFolder, string title, string path)
            : base(path)
        {
            ShellFolder = shellFolder;
            Title = title;
        }

        /// <summary>
        /// Releases the held shell folder when the object is collected.
        /// </summary>
        ~NetworkFolder()
        {
            if (ShellFolder != null)
            {
                Marshal.ReleaseComObject(ShellFolder);
            }
        }

        public override string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public override string FullDisplayName => Title;

        /// <summary>
        /// The root node, and nodes for which IsRootUNCPath holds, get no watcher and accept no
        /// drops.
        /// </summary>
        public override bool IsListenForFolderChangesSupported => !IsRootNetworkFolder && !IsRootUNCPath;

        public override bool CanAcceptFileDrops => !IsRootNetworkFolder && !IsRootUNCPath;

        public override bool CanAcceptFolderDrops => !IsRootNetworkFolder && !IsRootUNCPath;

        /// <summary>
        /// The Network root and server folders are read-only, as the drop properties report.
        /// </summary>
        public override bool IsReadOnly => IsRootNetworkFolder || IsRootUNCPath;

        private IShellFolder ShellFolder { get => m_shellFolder; set => m_shellFolder = value; }

        /// <summary>
        /// Always reported true, without enumerating.
        /// </summary>
        public override bool HasChildren => true;

        public override bool LoadChildrenOnDemand => false;

        public override bool IsUNC => true;

        public bool IsRootNetworkFolder => (Path == "CONNECT_VIRTUAL_PATH_NETWORK");

        /// <summary>
        /// Enumerates the folder entries of the shell folder, fetching the Network shell folder
        /// first when none is held. A null enumerator returns the current list without marking it
        /// loaded, so the next read tries again. After an exception, the partial list is still
        /// sorted and marked loaded.
        /// </summary>
        public override SearchList<ISearchFolder> Subfolders
        {
            get
            {
                if (!AreChildrenLoaded)
                {
                    IntPtr itemIdList = IntPtr.Zero;
                    IEnumIDList pEnum = null;

                    try
                    {
                        if (ShellFolder == null)
                        {
                            ShellFolder = ShellUtils.GetShellFolder(NativeTypes.CSIDL.CSIDL_NETWORK);
                        }

                        pEnum = ShellUtils.GetEnumerator(ShellFolder, NativeTypes.SHCONTF.SHCONTF_FOLDERS);

                        if (pEnum == null)
                            return m_subFolders;

                        int fetched;
                        // The PIDL is freed at the end of each pass, and before a "continue"; the
                        // pointer is then cleared so the finally block does not free it again.
                        while (pEnum.Next(1, out itemIdList, out fetched) == 0)
                        {
                            // The title is the in-folder display name and the path is the parsing
                            // name, such as "\\SERVER" or "\\SERVER\share".
                            string szTitle = ShellUtils.GetDisplayName(ShellFolder, itemIdList, NativeTypes.SHGDN.SHGDN_INFOLDER);
                            string szPath = ShellUtils.GetDisplayName(ShellFolder, itemIdList, NativeTypes.SHGDN.SHGDN_FORPARSING);

                            // Entries whose parsing path contains this class identifier are
                            // skipped.
                            if (szPath.Contains("{2227A280-3AEA-1069-A2DE-08002B30309D}"))
                            {
                                Marshal.FreeCoTaskMem(itemIdList);
                                itemIdList = IntPtr.Zero;
                                continue;
                            }

                            bool bFoundDuplicate = false;
                            foreach (FileSystemFolder folder in m_subFolders)
                            {
                                // A duplicate is a child already cached, for example by
                                // FindSubfolder, with the same path compared case-insensitively.
                                if (string.Compare(folder.Path, szPath, true) == 0)
                                {
                                    bFoundDuplicate = true;
                                    break;
                                }
                            }

                            if (!bFoundDuplicate)
                            {
                                FileSystemFolder folder = null;
                                // Searching for a backslash from index 2 skips the leading "\\".
                                // "\\SERVER" has none, so it becomes a NetworkFolder with its own
                                // shell folder; "\\SERVER\share" finds one at index 8 and becomes
                                // a FileSystemFolder.
                                if (szPath.IndexOf('\\', 2) == -1)      // This is a server folder, we need process it differently
                                {
                                    IShellFolder shellFolder = ShellUtils.GetShellFolder(ShellFolder, itemIdList);
                                    folder = new NetworkFolder(shellFolder, szTitle, szPath);
                                }
                                else
                                {
                                    folder = new FileSystemFolder(szPath);
                                }
                                m_subFolders.Add(folder);
                            }

                            Marshal.FreeCoTaskMem(itemIdList);
                            itemIdList = IntPtr.Zero;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (itemIdList != IntPtr.Zero)
                            Marshal.FreeCoTaskMem(itemIdList);

                        if (pEnum != null)
                            Marshal.ReleaseComObject(pEnum);
                    }
                    // Sorted once after loading; entries that FindSubfolder adds later are
                    // appended unsorted.
                    m_subFolders.Sort(new SortFoldersByTitle());
                    AreChildrenLoaded = true;
                }

                return m_subFolders;
            }
        }

        public override object Icon
        {
            get
            {
                int iIconIndex = ShellUtils.GetFolderIconIndex(!IsRootNetworkFolder ? NativeTypes.CSIDL.CSIDL_DRIVES : NativeTypes.CSIDL.CSIDL_NETWORK);
                return ShellUtils.GetFolderIcon(iIconIndex, NativeTypes.SHIL.SHIL_LARGE);
            }
        }

        /// <summary>
        /// Resolves one name below this node; at the root, names get a "\\" prefix, so "SERVER"
        /// becomes "\\SERVER". A loaded child list is searched first. Otherwise the shell parses
        /// the name, and a NetworkFolder (at the root) or a FileSystemFolder (below a server) is
        /// built. Returns null when parsing fails.
        /// </summary>
        public override ISearchFolder FindSubfolder(string pathPartToFind)
        {
            // under Network->Workgroup node, everything start a "\\"
            if (IsRootNetworkFolder)
            {
                pathPartToFind = "\\\\" + pathPartToFind;
            }

            ISearchFolder folder = null;

            // optimization for subsequent calls
            if (AreChildrenLoaded)
            {
                folder = base.FindSubfolder(pathPartToFind);
                if (folder != null)
                    return folder;
            }

            // Note:
            // UNC paths based on last known location of computers
            // So, just because a path is there doesn't mean it is still there
            // Which is why we just return the explorer display name

            // After getting item ID, get information from the item Id by calling GetDisplayName
            IntPtr itemId = IntPtr.Zero;
            bool bReleaseShellFolder = false;
            string szTitle = "";
            string szPath = "";

            try
            {
                if (ShellFolder == null)
                {
                    ShellFolder = ShellUtils.GetShellFolder(NativeTypes.CSIDL.CSIDL_NETWORK);
                    // The shell folder was obtained just for this call, so the finally block
                    // releases it again.
                    bReleaseShellFolder = true;
                }

                if (ShellFolder != null)
                {
                    uint eaten = (uint)pathPartToFind.Length;
                    NativeTypes.SFGAO attribute = NativeTypes.SFGAO.SFGAO_NONE;

                    ShellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, pathPartToFind, ref eaten, out itemId, ref attribute);
                    if (itemId != IntPtr.Zero)
                    {
                        if (IsRootNetworkFolder)
                        {
                            IShellFolder shellFolder = ShellUtils.GetShellFolder(ShellFolder, itemId);
                            szTitle = ShellUtils.GetDisplayName(ShellFolder, itemId, NativeTypes.SHGDN.SHGDN_INFOLDER);
                            szPath = ShellUtils.GetDisplayName(ShellFolder, itemId, NativeTypes.SHGDN.SHGDN_FORPARSING);
                            folder = new NetworkFolder(shellFolder, szTitle, szPath);
                        }
                        else
                        {
                            // Below a server, the child path joins this node's path and the name:
                            // "\\SERVER" and "share" give "\\SERVER\share".
                            folder = new FileSystemFolder(System.IO.Path.Combine(Path, pathPartToFind));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (itemId != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(itemId);
                }

                // Clearing ShellFolder after the release makes the next Subfolders or
                // FindSubfolder call fetch a fresh one.
                if (bReleaseShellFolder)
                {
                    if (ShellFolder != null)
                    {
                        Marshal.ReleaseComObject(ShellFolder);
                        ShellFolder = null;
                    }
                }
            }

            // Add to Subfolder to cache result
            if (folder != null)
            {
                // Also before the children are loaded, a path is cached once: a repeated call
                // releases its new folder and returns the cached one.
                int nCached = m_subFolders.FindIndex(t => string.Compare(t.Path, folder.Path, true) == 0);
                // Paths are compared case-insensitively, so a later call on a loaded list finds
                // this entry through base FindSubfolder.
                if (nCached == -1)
                {
                    m_subFolders.Add(folder);
                }
                else
                {
                    ((IDisposable)folder).Dispose();
                    folder = m_subFolders[nCached];
                }
            }

            return folder;
        }
    }
}
