using System;
using System.Linq;
using TelvoRo;
using System.Windows;


namespace Providers
{
    #region WebItemFolder

    // In most providers, typically producers of image galleries, they don't have any
    // amount of folders. However, certain implementations allow a hierarchy of folders
    // in the provider. That is supported here and is the reason for the
    // ISearchFolder interface.

    public class WebItemFolder : WebItem, ISearchFolder
    {
        protected SearchList<ISearchFolder> m_subFolders = new SearchList<ISearchFolder>();

        public WebItemFolder(IProvider provider, string id, string title, string description,
                    string uri, string compositeURI, string thumbURI) : base(provider, id, title, AssetType.Unknown, description,
                    uri, compositeURI, thumbURI, title, true, 0)
        {
            // Starting unloaded makes the first Subfolders read query the provider.
            AreChildrenLoaded = false;
        }

        #region ISearchFolder interface

        // Does this search folder have child folders?
        public virtual bool HasChildren
        {
            get
            {
                // If we already loaded them, return true or false
                if (!AreChildrenLoaded)	// Should never get here
                    return true;
                return Subfolders.Count > 0;
            }
        }

        // Do I need to QE or M_Search to load subfolders?
        public virtual bool LoadChildrenOnDemand
        {
            get
            {
                return true;
            }
        }

        // Already loaded subfolders?
        private bool _AreChildrenLoaded;

        public virtual bool AreChildrenLoaded
        {
            get
            {
                return _AreChildrenLoaded;
            }
            protected set
            {
                _AreChildrenLoaded = value;
            }
        }

        // Child subfolders
        public virtual SearchList<ISearchFolder> Subfolders
        {
            get
            {
                // If we haven't loaded the subfolders, do a server query
                if (!AreChildrenLoaded)
                {
                    // The search is only started here. This getter returns the current list, which
                    // may still be empty. Children arrive later through SetSubfolders.
                    try
                    {
                        var search = ProviderInstance.NewSearch(this);
                        search.Recursive = false;
                        search.IncludeFolders = true;
                        // Subfolder listings are limited to 5000 results.
                        search.MaxNumResultsToGet = 5000;
                        search.Keywords = "*.*";
                        search.StartSearch(false);
                    }
                    catch (Exception) { }
                }
                return m_subFolders;
            }
        }

        // Called when a subfolder is searched (in EO provider, this is after the virutal
        // folder that represents a provider passes a ISearchResultItem back to the
        // consumer, who then calls its .Subfolders).
        //
        // "Virturl folder" is used here to describe a powebrButton (right) pane folder that
        // corresponds to a provider.
        public void SetSubfolders(SearchList<ISearchFolder> folderList)
        {   
            if (AreChildrenLoaded)
                return;
            
            // The list passed in is stored directly, so later changes made by the caller appear in
            // Subfolders.
            m_subFolders = folderList;
            AreChildrenLoaded = true;
        }

        // Lets a drop target create a folder on the fly.
        public virtual ISearchFolderManipulator Manipulator
        {
            get
            {
                // Not supported.
                return null;
            }
        }

        // ISearchResultItem representing this folder.
        public virtual ISearchResultItem SearchResultItem
        {
            get
            { 
                return this;
            }
        }

        // Allows client to quickly search a subfolder or unmapped nested path
        // relative to this folder. Allow this to be an implicit spawned search, but
        // don't make this search be the result of an M_LIST search - explicitly spawn
        // it.
        public virtual ISearchFolder FindSubfolder(string pathToFind)
        {
            // While we could do an M_Search with keywords of AND(path, title), then
            // verify that the search folder's URI matches the path to be found (in the
            // EO database for example, each AssetURI is a unique path pointing to the
            // entire path
            // type/tray/asset - and we could potentially return more than one search
            // folder or none, it is best to maintain the data structure in the provider.

            foreach (ISearchFolder folder in Subfolders)
            {
                // Paths are compared without regard to case.
                if (String.Compare(folder.Path, pathToFind, true) == 0)
                    return folder;
            }

            // Not found.
            return null;
        }

        public virtual object Icon
        {
            get
            {
                // Use shell's folder icon as a fallback if derived class doesn't override this
                // with provider-specific icon.
                int res = Cyrofen.Utilities.ShellUtils.GetFolderIconIndex(
                                    Cyrofen.Utilities.NativeTypes.CSIDL.CSIDL_COMMON_DOCUMENTS);
                return Cyrofen.Utilities.ShellUtils.GetFolderIcon(res, Cyrofen.Utilities.NativeTypes.SHIL.SHIL_LARGE);
            }
        }
        #endregion //ISearchFolder interface

        public override object  Thumbnail
        {
            get
            {
                // Only a null URL is replaced. An empty string would make the base getter fall
                // back to the generic file image instead of the folder image.
                if (this.SmallImageUrl == null)
                {
                    // This permanently sets SmallImageUrl on the object.
                    this.SmallImageUrl = "pack://application:,,,/Providers;component/GenericFolderThumb.png";
                }

                return base.Thumbnail;
            }
        }

        // This is the filename to set in EO dialogs. It's not just for files. For ex in PixabayFolders
        // which come from a scrape, and where we can browse them but they're searchable, we need this
        // to return the name of the folder, eg "Sweets", which is what we want to appear in the file
        // name dialog for saving after the click.
        public override string FileName
        {
            get
            {
                return Title;
            }
        }

        public override void GetProperties(ref ItemProperties props)
        {
            props.Name = Title;
            props.Location = WebsiteUrl;
            props.Descr = Description;

            // The provider is looked up by ID rather than taken from ProviderInstance. If the ID
            // is not registered, provider.Title is read from null.
            IProvider provider = SearchProviders.Instance.FindProviderById(this.ProviderID);
            props.Provider = provider.Title;

            props.thumbnailUri = this.Thumbnail.ToString();
        }

        //===============================================================
        // Synopsis		: Transfer the item from one place to another.
        // Return type	: bool
        // Argument		: ITransferContext context
        // Argument		: ITransferTarget target
        // Argument		: bool bMove
        //===============================================================
        public override bool OnTransfer(ITransferContext context,
                                    ITransferTarget target, bool bMove)
        {
            // Given that to transfer an empty folder is to transfer nothing, just
            // return false here.

            return false;
        }

        /// <summary>
        /// A folder has nothing to download, and OnTransfer already returns false before this is
        /// reached.
        /// </summary>
        protected override bool Download(string path, Func<long, long, bool> progress = null)
        {
            // Overridden to do nothing here - folders have nothing to download.
            return false;
        }

        #region common ISearchResultItem implementation
        // Common implementation --------------------------------------------------
        public virtual bool CanInvert
        {
            get
            {
                // Unlike VirtualFolder, web item folders report that they can be inverted.
                return true;
            }
        }

        public virtual bool CanAcceptFileDrops
        {
            get
            {
                return false;
            }
        }

        public virtual bool CanAcceptFolderDrops
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The folder's URI is used as its path, and FindSubfolder compares against it.
        /// </summary>
        public virtual string Path
        {
            get
            {
                return URI;
            }

        }

        /// <summary>
        /// The display name is the path, not the title, so it shows the URI.
        /// </summary>
        public virtual string FullDisplayName
        {
            get
            {
                return Path;
            }
        }

        #endregion // common ISearchResultItem implementation
    }

    #endregion //WebItemFolder
} // ProviderNS
