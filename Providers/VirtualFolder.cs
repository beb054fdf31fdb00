using System;
using System.Collections.Generic;
using System.Linq;
using TelvoRo;
using Cyrofen.Utilities;
using System.Windows;
using Cyrofen.Utilities.NativeTypes;



namespace Providers
{
    // A virtual folder is made up of one or more search folders (from one or more providers).
    // For now, a virtual folder is the search folder at the search folder root level of the
    // provider. For example, "Find fill" lists the available providers in the left pane
    // and provider virtual folders in the right pane. The search folders in the right are
    // "virtual folders".

    // A provided creates the virtual folder and is the only one that knows whether it is being
    // displayed, and spawns the searches that return the search folders represented by
    // virtual folders.

    public class VirtualFolder : ISearchFolder
    {
        // Client name for the virtual folder
        private string _Title;
        // The full display name is the localized name as in c:\\Programfiles\Cyrofen\VGv16\Resource\fill_texture.rsf
        private string _FullDisplayName;
        // Consuming clients set this to describe the semantics of the virtual folder,
        // eg spawn searches, drill into subfolders, etc.
        private bool _LoadChildrenOnDemand;
        // The provider that allocated this virtual folder.
        private IProvider _BaseProvider = null;
        // In case the virtual folder spawns a search for results. This is the base folder
        // for the search. If null, assume the provider exports a powebrButton for the root
        // search folder.
        private ISearchFolder _BaseFolder = null;
        // In case the virtual folder takes the place of the search folder powebrButton
        // for the root level search folder.
        private List<ISearchFolder> _MultipleSearchFolders = null;
        private UserAction? _UserActionFilter = null;
        private string _SearchFilter = null;
        protected List<IProvider> m_subFolderProviders = new List<IProvider>();
        protected SearchList<ISearchFolder> m_subFolders = new SearchList<ISearchFolder>();

        public VirtualFolder(string title = null, IProvider baseProvider = null,
            ISearchFolder baseFolder = null, UserAction? userActionFilter = null,
            string searchFilter = null)
        {
            // Title is set first because FullDisplayName is copied from it at the end, so a
            // derived class overriding Title must work during construction.
            Title = title;
            BaseFolder = baseFolder;
            BaseProvider = baseProvider;
            UserActionFilter = userActionFilter;
            SearchFilter = searchFilter;
            // FullDisplayName starts equal to the title; set it afterwards when a localized name
            // differs from the client name.
            FullDisplayName = Title;
        }

        public virtual string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
            }
        }

        /// <summary>
        /// The path of a virtual folder is its title, so two virtual folders with the same title
        /// get the same path.
        /// </summary>
        public virtual string Path
        {
            get
            {
                return Title;
            }
        }

        public virtual string FullDisplayName
        {
            get
            {
                return _FullDisplayName;
            }
            set
            {
                _FullDisplayName = value;
            }
        }

        public virtual bool CanInvert
        {
            get
            {
                return false;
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

        public virtual bool LoadChildrenOnDemand
        {
            get
            {
                return this._LoadChildrenOnDemand;
            }
            set
            {
                this._LoadChildrenOnDemand = value;
            }
        }

        public virtual bool AreChildrenLoaded
        {
            get
            {
                // Virtual folders all have children loaded, otherwise, an item
                // in the provider window tree won't get an exansion caret.
                return true;
            }
        }

        /// <summary>
        /// Always null here, even when children were added through AddChild, because those children
        /// are reached only through Subfolders.
        /// </summary>
        public virtual ISearchFolder FindSubfolder(string path)
        {
            // No subfolders
            return null;
        }

        public ISearchFolderManipulator Manipulator
        {
            get
            {
                return null;
            }
        }

        public ISearchResultItem SearchResultItem
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null to show that no folder was created, since a virtual folder is read-only.
        /// </summary>
        public virtual string CreateSubFolder(string name)
        {
            // Not supported
            return null;
        }

        /// <summary>
        /// Returns false without calling progressCallback, so callers must not wait for a final
        /// progress report.
        /// </summary>
        public virtual bool CopyFile(ISearchResultItem item, Func<long, long, bool> progressCallback = null)
        {
            // Not supported.
            return false;
        }

        public IProvider BaseProvider
        {
            get
            {
                return _BaseProvider;
            }
            set
            {
                _BaseProvider = value;
            }
        }

        public ISearchFolder BaseFolder
        {
            get
            {
                return _BaseFolder;
            }
            set
            {
                _BaseFolder = value;
            }
        }

        public List<ISearchFolder> MultipleSearchFolders
        {
            get
            {
                return _MultipleSearchFolders;
            }
            set
            {
                _MultipleSearchFolders = value;
            }
        }

        public UserAction? UserActionFilter
        {
            get
            {
                return _UserActionFilter;
            }
            set
            {
                _UserActionFilter = value;
            }
        }

        public string SearchFilter
        {
            get
            {
                return _SearchFilter;
            }
            set
            {
                _SearchFilter = value;
            }
        }

        /// <summary>
        /// Both lists grow together, so the provider at index i belongs to the subfolder at index
        /// i. Add children only through this method to keep them paired.
        /// </summary>
        public void AddChild(
            IProvider childProvider,
            ISearchFolder childFolder)
        {
            // Nulls and duplicates are accepted as they are, and no check ties the child folder to
            // the provider it is given with.
            m_subFolderProviders.Add(childProvider);
            m_subFolders.Add(childFolder);
        }

        public virtual object Icon
        {
            get
            {
                // Every virtual folder shows the shell icon of the common documents folder unless
                // a derived class overrides Icon.
                int res = ShellUtils.GetFolderIconIndex(CSIDL.CSIDL_COMMON_DOCUMENTS);
                return ShellUtils.GetFolderIcon(res, SHIL.SHIL_LARGE);
            }
        }

        /// <summary>
        /// This reads the list that AddChild fills, so it is false until at least one child is
        /// added.
        /// </summary>
        public virtual bool HasChildren
        {
            get
            {
                return Subfolders.Count > 0;
            }
        }

        /// <summary>
        /// The live list is returned rather than a copy, so changes made by callers appear in
        /// HasChildren and in the tree.
        /// </summary>
        public virtual SearchList<ISearchFolder> Subfolders
        {
            get
            {
                return m_subFolders;
            }
        }

        /// <summary>
        /// The live list is returned, and it has to stay index-aligned with Subfolders.
        /// </summary>
        public List<IProvider> SubfolderProviders
        {
            get
            {
                return m_subFolderProviders;
            }
        }
    } // class VirtualFolder
} // ns Providers
