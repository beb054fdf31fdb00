/*
 * Presents the Computer node, a virtual folder whose children are the logical drives, each a
 * watched FileSystemFolder. Its path is virtual, and the overridden
 * IsListenForFolderChangesSupported keeps the base constructor from starting a watcher. The node
 * is read-only and refuses drops.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Cyrofen.Utilities;

namespace Providers
{
    public class MyComputerFolder : FileSystemFolder
    {
        public MyComputerFolder()
            : base("CONNECT_VIRTUAL_PATH_MYCOMPUTER")
        {
        }

        public override string Title => ShellUtils.GetFolderName(NativeTypes.CSIDL.CSIDL_DRIVES);

        public override string FullDisplayName => Title;

        public override bool HasChildren => true;

        public override bool IsListenForFolderChangesSupported => false;

        public override bool CanAcceptFileDrops => false;

        public override bool CanAcceptFolderDrops => false;

        public override bool IsReadOnly => true;

        public override SearchList<ISearchFolder> Subfolders
        {
            // The drive listing is tried once: AreChildrenLoaded is set even when it throws, so a
            // failure leaves an empty list until RefreshSubFolders.
            get
            {
                if (!AreChildrenLoaded)
                {
                    try
                    {
                        string[] drives = Directory.GetLogicalDrives();
                        foreach (string drive in drives)
                        {
                            m_subFolders.Add(new FileSystemFolder(drive));
                        }
                    }
                    catch (Exception )
                    {
                    }
                    AreChildrenLoaded = true;
                }
                return m_subFolders;
            }
        }
        public override object Icon
        {
            // Looked up on every read, not cached like the base icon.
            get
            {
                int iIconIndex = ShellUtils.GetFolderIconIndex(NativeTypes.CSIDL.CSIDL_DRIVES);
                return ShellUtils.GetFolderIcon(iIconIndex, NativeTypes.SHIL.SHIL_LARGE);
            }
        }
    }
}
