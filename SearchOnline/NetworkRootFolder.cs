using System;

using Providers;

namespace SearchOnline
{
    /// <summary>
    /// The root folder of a network installation: the content root on disk, shown with the provider's
    /// title and icon. Its subfolders are plain file system folders.
    /// </summary>
    internal class NetworkRootFolder : FileSystemFolder
    {
        private NetworkProvider m_Provider;

        public NetworkRootFolder(NetworkProvider provider, NetworkContentDatabase database)
            : base(database.ContentRoot)
        {
            m_Provider = provider;
        }

        public override string Title => m_Provider.Title;

        public override string FullDisplayName => Title;

        public override object Icon => m_Provider.Icon;

        public override bool CanInvert => true;
    }

    /// <summary>
    /// The placeholder root while no content root is known: like the online one, no path and no children.
    /// </summary>
    internal class UnloadedRootNetworkFolder : UnloadedRootOnlineFolder
    {
    }
}
