using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Cyrofen.Utilities;
using System.Data.Common;

using Providers;

namespace SearchOnline
{
    public class NetworkProvider : BaseProvider, ITemplateProvider
    {
        private Uri m_OnlineBadge = null;

        private ISearchFolder            m_rootFolder;
        private NetworkContentDatabase   m_Database;

        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkProvider() 
        {
            // The database is created before any root path is set, because InitializeRootPath
            // reads and writes its ContentRoot.
            m_Database = new NetworkContentDatabase();
            CategoryCacheProgress = 0.0;
            // The install directory comes from a media key; when the key is absent no path is
            // passed, so the placeholder root is installed.
            string installDir = (string)MediaKeys.KeyMap["Cyrofen Content"];
            if (installDir != null)
            {
                InitializeRootPath(installDir);
            }
            else
            {
                InitializeRootPath(null);
            }
        }

        /// <summary>
        /// Returns false and installs a placeholder root when no usable path is known; returns true
        /// when the path is already current or has just been applied.
        /// </summary>
        public override bool InitializeRootPath(string path) 
        {
            // An empty value or the literal install-directory token that was never replaced means
            // there is no real content location yet.
            if (path == null || path == "" || path == "[NETWORKINSTALLDIR]")
            {
                // An already loaded root is kept, so a later empty path never discards a working
                // folder tree.
                if (RootFolder == null)
                {
                    RootFolder = new UnloadedRootNetworkFolder();
                }
                return false;
            }

            // The comparison ignores case, so the same directory spelled differently does not
            // rebuild the root folder.
            if (string.Compare(Database.ContentRoot, path, true) == 0)
                return true;

            // The database location is reset before the root changes, so it is resolved again
            // against the new content root.
            Database.DatabaseLocation = null;
            Database.ContentRoot = path;
            RootFolder = new NetworkRootFolder(this, Database);
            // This assigns the backing field directly and then raises the notification, so the
            // getter never starts a background availability check for this path.
            m_bIsAvailable = Database.IsAvailable;
            NotifyPropertyChanged("IsAvailable");
            return true;
        }

        // Misc. Provider Properties and Methods

        #region Provider Info
        /// <summary>
        /// Gets the title of the provider
        /// </summary>
        public override string Title
        {
            get { return Resources.RootFolderName; }
        }

        /// <summary>
        /// Gets the provider Guid.
        /// </summary>
        public override Guid Guid
        {
            get { return new Guid("964c5adf-6062-4225-ab93-0b883a5543e2"); }
        }

        /// <summary>
        /// Gets whether this provider is default checked.
        /// </summary>
        public override bool IsDefaultChecked
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the "Search Online" collection should always be visible, or whether it should 
        /// only be visible if the Internet is available.
        /// </summary>
        public override bool IsAlwaysVisible
        {
            get { return true; }
            set {  }
        }

        /// <summary>
        /// Gets the icon of this provider
        /// </summary>
        public override Uri Icon
        {
            get { return new Uri("pack://application:,,,/SearchOnline;component/CyrofenIcon.ico", UriKind.Absolute); }
        }

        /// <summary>
        /// Gets the logo to be used by the UI (i.e. placeholder content).
        /// </summary>
        public override Uri Logo
        {
            get { return new Uri("pack://application:,,,/SearchOnline;component/cyrofen.png", UriKind.Absolute); }
        }

        /// <summary>
        /// The landing page short text of the Online Provider
        /// </summary>
        public override string LandingPageShortText
        {
            get { return string.Format(Resources.LandingPageShortText, LandingPageTitle); }
        }

        /// <summary>
        /// The landing page long text of the Online Provider
        /// </summary>
        public override string LandingPageLongText
        {
            get { return string.Format(Resources.CyrofenInstalledLandingPageLongText, LandingPageTitle); }
        }

        /// <summary>
        /// The tooltip to be used when the Online Provider landing page is visible due to 
        /// lack of internet connectivity
        /// </summary>
        public override string LandingPageUnavailableTooltip
        {
            get { return string.Format(Resources.LandingPageUnavailableTooltip, LandingPageTitle); }
        }

        /// <summary>
        /// Gets the content Terms of Use url.
        /// </summary>
        public override string TermsOfUse
        {
            get { return "www.vendor.example/tos"; }
        }

        public override bool SupportsChildFolders
        {
            get { return true; }
        }
        #endregion

        #region Root Item
        /// <summary>
        /// Gets the root folder -- this must be set by InitializeRootPath.
        /// </summary>
        public override ISearchFolder RootFolder
        {
            get { return m_rootFolder; }
            protected set { m_rootFolder = value; }
        }
        #endregion

        #region Badge
        /// <summary>
        /// The badge index is ignored; every item from this provider shows the same badge, created
        /// once on first use.
        /// </summary>
        public override object Badge(int badgeIndex)
        {
            if (m_OnlineBadge == null)
            {
                m_OnlineBadge = new Uri("pack://application:,,,/SearchOnline;component/cyrofen-content-badge.ico", UriKind.Absolute);
            }
            return m_OnlineBadge;
        }
        #endregion

        #region Resources
        /// <summary>
        /// Database
        /// </summary>
        public NetworkContentDatabase Database
        {
            get { return m_Database; }
            private set { m_Database = value; }
        }

        /// <summary>
        /// File format version supported.
        /// </summary>
        public double FileFormatVersionSupported
        {
            get { return m_nFileFormatVersionSupported; }
            set { m_nFileFormatVersionSupported = value; }
        }
        double m_nFileFormatVersionSupported;
        #endregion

        #region Online/Offline

        /// <summary>
        /// On the first read the getter answers false at once and starts a background check;
        /// listeners learn the real value from the IsAvailable change notification.
        /// </summary>
        public override bool IsAvailable
        {
            get
            {
                if (m_bIsAvailable == null)
                {
                    // Set before the thread starts so later reads return false instead of starting
                    // another check while the first is running, and the thread's result stays.
                    m_bIsAvailable = false;
                    // start it off asynchronously so it doesn't hold us up
                    Thread thread = new Thread(CheckAvailability);
                    thread.IsBackground = true;
                    thread.Start(this);
                }
                return m_bIsAvailable.Value;
            }
            set
            {
                m_bIsAvailable = value;
                NotifyPropertyChanged("IsAvailable");
            }
        }
        private bool? m_bIsAvailable = null;

        /// <summary>
        /// Runs on a background thread; RootFolder is announced as changed too, because what the
        /// root can show depends on availability.
        /// </summary>
        public static void CheckAvailability(object param)
        {
            var provider = (NetworkProvider)param;
            provider.IsAvailable = provider.Database.IsAvailable;
            provider.NotifyPropertyChanged("RootFolder");
        }
        #endregion

        #region Search
        public override ISearch NewSearch(ISearchFolder searchScope)
        {
            return new NetworkSearch(this, searchScope);
        }
        #endregion

        #region ITemplateProvider
        /// <summary>
        /// The flag test outside the lock lets readers skip locking once the lists are read;
        /// ReadMetaData checks the flag again, so a second thread entering the lock does not read the
        /// database again.
        /// </summary>
        public List<string> GetTemplateTypes()
        {
            if (!m_bReadMetaData)
            {
                lock (this)
                {
                    ReadMetaData();
                }
            }
            return m_TemplateTypes;
        }

        public List<string> GetTemplateIndustries()
        {
            if (!m_bReadMetaData)
            {
                lock (this)
                {
                    ReadMetaData();
                }
            }
            return m_TemplateIndustries;
        }

        /// <summary>
        /// Only paths are converted here, so the lookup goes to the local provider while this one
        /// is reported available.
        /// </summary>
        public CachedMetaData GetCachedMetaData(string filePath)
        {
            if (!IsAvailable)
                return null;

            // we just need the conversion between file path and asset ID and database ID, 
            // so let's grab it from the local database
            var localProvider = (ITemplateProvider)SearchProviders.Instance.LocalSearchProvider;
            return localProvider.GetCachedMetaData(filePath);
        }

        private volatile bool m_bReadMetaData = false;
        private List<string> m_TemplateTypes = null;
        private List<string> m_TemplateIndustries = null;
        private Dictionary<string, SearchList<ISearchResultViewModel>> m_CategoryDictionary = null;

        public Dictionary<string, SearchList<ISearchResultViewModel>> CategoryDictionary
        {
            get
            {
                if (!m_bReadMetaData)
                {
                    lock (this)
                    {
                        ReadMetaData();
                    }
                }
                return m_CategoryDictionary;
            }
        }

        public double CategoryCacheProgress
        {
            get { return m_CategoryCacheProgress; }
            set { m_CategoryCacheProgress = value; }
        }
        private double m_CategoryCacheProgress;

        /// <summary>
        /// Fills both category lists and the category dictionary in one pass. The public getters
        /// lock until the flag is set at the end, so they never return lists that are still filling;
        /// after a failed read the next call starts over with new lists.
        /// </summary>
        private void ReadMetaData()
        {
            if (m_bReadMetaData)
                return;

            m_TemplateTypes = new List<string>();
            m_TemplateIndustries = new List<string>();
            m_CategoryDictionary = new Dictionary<string, SearchList<ISearchResultViewModel>>();

            ReadMetaData(NetworkContentDatabase.TemplateCategory.Type);
            // Progress is reported in two equal steps, 50 after the type categories and 100 after
            // the industry categories.
            CategoryCacheProgress = 50.0;
            NotifyPropertyChanged("CategoryCacheProgress");
            ReadMetaData(NetworkContentDatabase.TemplateCategory.Industry);
            CategoryCacheProgress = 100.0;
            NotifyPropertyChanged("CategoryCacheProgress");
            m_bReadMetaData = true;
        }

        /// <summary>
        /// Each category name becomes a dictionary key and is added to the type list or the
        /// industry list only the first time it appears. Rows whose file no longer exists on disk
        /// are skipped.
        /// </summary>
        private void ReadMetaData(NetworkContentDatabase.TemplateCategory category)
        {
            DbDataReader dataReader = Database.BeginTemplateCategorySearch(category);

            string filePath = null;
            string categoryName = null;
            string locale = null;
            while (Database.ReadNext(dataReader, Language, out filePath, out categoryName, out locale))
            {
                // for the row, verify the file
                if (!File.Exists(filePath))
                {
                    continue;
                }

                var item = new FileSystemItemViewModel(filePath, null, locale);
                SearchList<ISearchResultViewModel> resultsList = null;
                if (!m_CategoryDictionary.TryGetValue(categoryName, out resultsList))
                {
                    resultsList = new SearchList<ISearchResultViewModel>();
                    m_CategoryDictionary.Add(categoryName, resultsList);
                    if (category == NetworkContentDatabase.TemplateCategory.Type)
                    {
                        m_TemplateTypes.Add(categoryName);
                    }
                    else
                    {
                        m_TemplateIndustries.Add(categoryName);
                    }
                }

                resultsList.Add(item);
            }
        }
        #endregion

        #region Folders
        public override ISearchFolder GetFolder(string path)
        {
            return new FileSystemFolder(path);
        }
        #endregion
    }
}
