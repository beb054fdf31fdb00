/*
 * Browses, searches and downloads online assets through a DigitalAssetManager, and keeps a disk
 * cache of thumbnails under the temp folder. Assigning a SignInController creates a new manager
 * and resets availability; CheckAvailability then builds the real root folder from the manager's
 * merged category tree. Metadata lists with several versions are narrowed to one by the per-type
 * preferred-version settings, turned into view models, and optionally cached per item URI for
 * GetCachedMetaData. Downloads land in a folder chosen by asset type and are then renamed from the
 * server's file name to a name built from the item title. GetCachedThumbnailURL maps a web URL to
 * a cache path and queues it, and four background tasks started in the constructor take from that
 * queue and refresh the files until the finalizer cancels their token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cyrofen.Utilities;
using TelvoRo;
using Providers;
using System.Threading;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace SearchOnline
{
    /// <summary>
    /// Acts both as the search provider for the online content and as the template provider that
    /// answers metadata lookups for downloaded items.
    /// </summary>
    public class OnlineProvider : BaseWebProvider, ITemplateProvider
    {
        /// <summary>
        /// Preferred file versions per asset type, stored as app preferences; SelectAssetVersion
        /// uses each as an upper bound on the version it picks, and a value of 0 means no bound.
        /// </summary>
        public AppPrefObject<double> TemplateVersion = new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "Template", 1700);
        public AppPrefObject<double> VectorVersion = new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "Vector", 1700);
        public AppPrefObject<double> FillVersion = new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "Fill", 1);
        public AppPrefObject<double> PhotoFrameVersion = new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "PhotoFrame", 1600);
        public AppPrefObject<double> ImageListVersion = new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "ImageList", 1600);
        public AppPrefObject<double> PhotoObjectVersion = new AppPrefObject<double>(@"ContentExchange\PreferredVersion", "PhotoObject", 1600);

        private ISignInController m_SignInController = null;
        private string[] m_SupportedDisplayOptions = null;
        private List<Uri> m_OnlineBadges = null;
        private List<string> m_TemplateTypes = new List<string>();
        private List<string> m_TemplateIndustries = new List<string>();
        /// <summary>
        /// Keyed by item URI and filled only by CacheItemMetadata; ClearCachedData empties it
        /// whenever the sign-in controller reports a property change.
        /// </summary>
        private Dictionary<string, CachedMetaData> m_FileToMetadata = new Dictionary<string, CachedMetaData>();
        /// <summary>
        /// Four consumers that share m_ThumbnailQueue, so up to four thumbnails are fetched at the
        /// same time.
        /// </summary>
        private Task[] m_ThumbnailUpdateTasks = new Task[4];
        private CancellationTokenSource m_CancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Each entry pairs the original thumbnail URL with its local cache path, as produced by
        /// GetCachedThumbnailURL.
        /// </summary>
        private BlockingCollection<Tuple<string, string>> m_ThumbnailQueue = new BlockingCollection<Tuple<string, string>>();

        public OnlineProvider() : base()
        {
            Logger.Log("OnlineProvider");
            // FixUpLegacyStoredUrl searches stored paths for this same folder name, so renaming it
            // here also means changing it there.
            ThumbnailCacheFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Connect.ThumbnailCache");
            // A placeholder root until CheckAvailability can build an OnlineFolder from the
            // category tree.
            RootFolder = new UnloadedRootOnlineFolder();

            // Setup tasks for thumbnail cache updates.
            for (int i = 0; i < m_ThumbnailUpdateTasks.Length; ++i) {
                // Each task starts at once and blocks on the empty queue until a thumbnail is
                // queued.
                m_ThumbnailUpdateTasks[i] = CreateThumbnailUpdateTask();
            }
        }

        /// <summary>
        /// Cancelling the token ends the blocking Take in every worker, which stops all four tasks.
        /// </summary>
        ~OnlineProvider()
        {
            // Shutdown thumbnail update tasks.
            m_CancellationTokenSource.Cancel();
        }

        public override string Title { get { return Resources.RootFolderName; } }
        public override string FeatureID { get { return "Content Exchange"; } }
        public override Guid Guid => new Guid( "964c5adf-6062-4225-ab93-0b883a5543e2");
        public override bool IsDefaultChecked { get { return false; } }
        public override Uri Icon {
            get {
                return new Uri("pack://application:,,,/SearchOnline;component/CyrofenIcon.ico", UriKind.Absolute);
            }
        }

        public override Uri Logo {
            get {
                return new Uri("pack://application:,,,/SearchOnline;component/cyrofen.png", UriKind.Absolute);
            }
        }
        public override string LandingPageTitle { get { return RootFolder.Title; } }
        public override string LandingPageShortText { get { return string.Format(Resources.LandingPageShortText, LandingPageTitle); } }
        public override string LandingPageLongText
        {
            get
            {
                return string.Format(Resources.CyrofenOnlineLandingPageLongText, "Cyrofen");
            }
        }
        public override string LandingPageUnavailableTooltip
        {
            get
            {
                return string.Format(Resources.LandingPageUnavailableTooltip, LandingPageTitle);
            }
        }
        public override string TermsOfUse { get { return "www.cyrofen.example/tos"; } }
        /// <summary>
        /// The setter discards its value, so the provider always reports itself as visible.
        /// </summary>
        public override bool IsAlwaysVisible { get { return true; } set { } }
        public override bool IsRevokeable { get { return false; } }
        public override bool SupportsChildFolders { get { return true; } }
        public override ISearchFolder RootFolder { get; protected set; }
        public override bool SupportsActionPopup { get { return true; } }
        public override bool SupportsFavorites { get { return true; } }
        public override bool SupportsRating { get { return true; } }
        public override bool SupportsHide { get { return true; } }
        public override bool SupportsEditProperties { get { return false; } }
        public override bool SupportsDownloading { get { return true; } }
        public override bool SupportsTotalUsageCounts { get { return true; } }
        public override bool SupportsSorting { get { return true; } }
        private string ThumbnailCacheFolder { get; set; }
        /// <summary>
        /// Another view of TemplateVersion, so reading or writing it changes the stored template
        /// preference.
        /// </summary>
        public double FileFormatVersionSupported { get { return TemplateVersion.Value; } set { TemplateVersion.Value = value; } }
        public override bool ShowProgressDialog => true;
        public IPMMessageCallback ipmMessageCallback { get; set; }
        public override ISignInController SignInController
        {
            get
            {
                return m_SignInController;
            }
            set
            {
                // Assigning the same controller again does nothing, so the manager and
                // availability are kept.
                if (m_SignInController != value) {
                    Logger.Log("OnlineProvider SignInController - 1");
                    var oldNotifyPropertyChanged = m_SignInController as System.ComponentModel.INotifyPropertyChanged;
                    if (oldNotifyPropertyChanged != null) {
                        // Detaching the old controller stops it from clearing this provider's
                        // metadata cache later.
                        oldNotifyPropertyChanged.PropertyChanged -= SubscriptionChanged;
                    }
                    m_SignInController = value;
                    var notifyPropertyChanged = m_SignInController as System.ComponentModel.INotifyPropertyChanged;
                    if (notifyPropertyChanged != null) {
                        notifyPropertyChanged.PropertyChanged += SubscriptionChanged;
                    }
                    // Every new controller gets a fresh DigitalAssetManager; clearing the
                    // availability field and raising IsAvailable makes listeners read availability
                    // again with the new manager.
                    DigitalAssetManager = new DigitalAssetManager();
                    m_IsAvailable = null;
                    NotifyPropertyChanged("IsAvailable");
                    Logger.Log("OnlineProvider SignInController - 2");
                }
            }
        }

        void SubscriptionChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on the controller clears the cache, whatever the property name
            // is.
            ClearCachedData();
        }

        public override string[] SupportedDisplayOptions
        {
            get
            {
                // Built on first access, so the resource strings are read once and then reused.
                if (m_SupportedDisplayOptions == null) {
                    m_SupportedDisplayOptions = new string[] { Resources.DisplayAllContent, Resources.DisplayPremiumContent, Resources.DisplayStandardContent };
                }
                return m_SupportedDisplayOptions;
            }
        }
        public override object Badge(int badgeIndex)
        {
            // Double-checked lock: the list is built in a local and assigned only when complete,
            // so a caller outside the lock sees either null or the full three entries.
            if (m_OnlineBadges == null) {
                lock (this) {
                    if (m_OnlineBadges == null) {
                        List<Uri> newBadges = new List<Uri>();
                        Uri uri = new Uri(@"pack://application:,,,/SearchOnline;component/cyrofen-content-badge.ico");
                        newBadges.Add(uri);
                        uri = new Uri(@"pack://application:,,,/SearchOnline;component/cyrofen-content-badge.ico", UriKind.Absolute);
                        newBadges.Add(uri);                                          
                        uri = new Uri(@"pack://application:,,,/SearchOnline;component/cyrofen-community-content-badge.ico", UriKind.Absolute);
                        newBadges.Add(uri);
                        m_OnlineBadges = newBadges;
                    }
                }
            }
            // Any index outside 0 to 2 falls back to 0; for example badgeIndex 5 returns the first
            // badge.
            if (badgeIndex < 0 || badgeIndex > 2) badgeIndex = 0;
            return m_OnlineBadges[badgeIndex];
        }

        // Unable to download certain assets types from IPM (e.g Applications).
        public override bool RejectDownloadRequestAndWarn(AssetType assetType, bool bAutoWarn = true)
        {
            // Only these five types may be downloaded (false means not rejected); every other type
            // returns true.
            switch (assetType)
            {
                case AssetType.Photo:
                case AssetType.Bitmap:
                case AssetType.Vector:
                case AssetType.Clipart:
                case AssetType.PhotoObject:
                    return false;
                default:
                    break;
            }
            return true;
        }

        // This is used to download local copies for Cut, Copy, Drag'n Drop etc. (ConnectService.cs:ActionClicked)
        public override string GetLocalPath(ISearchResultViewModel item, bool bQuery, Func<long, long, bool> progressCallback = null) {

            // Works out the target folder, name and path first; with bQuery the path is returned
            // without checking for or downloading the file.
            GetDownloadInfo(item, out string downloadFolder, out string downloadFileName, out string downloadFilePath);

            if (bQuery) {
                return downloadFilePath;
            }

            // Without a manager nothing can be fetched, so the method returns null.
            if (DigitalAssetManager != null) {
                // Check to see if we already downloaded this asset.
                if (ValidateDownload(downloadFilePath)) {
                    // An existing non-empty file is reused and no new download is made.
                    return downloadFilePath;
                }
                // Adapts the caller's two-argument callback by passing 100 as the total; with no
                // callback the download is always allowed to continue.
                Func<long, bool> progressDelegate = ( pos) => { return progressCallback == null || progressCallback(pos, 100); };
                // Created once and reused, so later downloads only swap the progress delegate.
                if (ipmMessageCallback == null) ipmMessageCallback = new IPMMessageCallback();
                ipmMessageCallback.SetOnDownloadProgressChangedCallback(progressDelegate);
                // The manager saves the file under the server's own file name;
                // RelocateFileAfterDownloadFromIPM then renames it to the desired name.
                DigitalAssetManager.DownloadAsset(item.TargetPath, downloadFolder);
                // Only a successful rename and validation counts as an apply; otherwise the method
                // falls through and returns null.
                if (RelocateFileAfterDownloadFromIPM(item)) {
                    ++item.Model.TotalNumberApplies;
                    return downloadFilePath;
                }
            }
            return null;
        }

        public override bool GetLocalPaths(SearchList<ISearchResultViewModel> items) {
            // An empty list fails; a single item goes through GetLocalPath so it also gets the
            // reuse check.
            if (!(items.Count > 0)) return false;
            if (items.Count == 1) {
                return !string.IsNullOrEmpty(GetLocalPath(items[0], false));
            }

            // One batch request has one target folder, taken from the first item.
            string downloadFolder = DownloadFolder(items[0].Model.AssetType);

            // Set up for batch request.
            string batchRequest = "";
            string folder;
            SearchList<ISearchResultViewModel> relocateItems = new SearchList<ISearchResultViewModel>();
            foreach (var item in items) {
                folder = DownloadFolder(item.Model.AssetType);
                if (folder != downloadFolder) {
                    return false; // All items must be the same type.
                }
                relocateItems.Add(item);
                // Targets are joined with '|', e.g. three items give "a|b|c".
                batchRequest += (batchRequest == "") ? item.TargetPath : "|" + item.TargetPath;
            }

            if (DigitalAssetManager != null && batchRequest != "") {
                if (DigitalAssetManager.DownloadAssets(batchRequest, false, downloadFolder)) {
                    foreach (var item in relocateItems) {
                        // Stops at the first item that fails to rename or validate; earlier items
                        // have already had their apply count raised.
                        if (!RelocateFileAfterDownloadFromIPM(item)) {
                            return false;
                        }
                        ++item.Model.TotalNumberApplies;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A download is valid only if the file exists and is not empty; files that sit directly in
        /// the temp folder are also registered for deletion on shutdown.
        /// </summary>
        bool ValidateDownload(string downloadFilePath) {
            FileInfo currentFileInfo = new FileInfo(downloadFilePath);
            if (File.Exists(downloadFilePath) && currentFileInfo.Length > 0) {
                // Backslashes are trimmed from both sides so "C:\Temp\" and "C:\Temp" compare
                // equal; the comparison itself is case-sensitive.
                if (Path.GetDirectoryName(downloadFilePath).Trim(new char[] { '\\' }) == Path.GetTempPath().Trim(new char[] { '\\' })) {
                    Cyrofen.Utilities.FileUtils.AddToDeleteOnShutdownList(downloadFilePath);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Any exception during rename or validation makes this return false.
        /// </summary>
        bool RelocateFileAfterDownloadFromIPM(ISearchResultViewModel item) {
            try {
                // Fix-up and/or move the downloaded file if necessary.
                int iIndex = item.TargetPath.IndexOf('?');                                       // e.g .. << www.website.com/temp.cdr?sessionKey=abcd >>
                string itemFileNameFromIPM = (iIndex > -1) ? item.TargetPath.Remove(iIndex) : item.TargetPath; // e.g .. << www.website.com/temp.cdr >>
                itemFileNameFromIPM = System.IO.Path.GetFileName(itemFileNameFromIPM);                         // e.g .. << temp.cdr >>
                GetDownloadInfo(item, out string downloadFolder, out string desiredFileName, out string downloadFilePath);

                // Case-insensitive comparison; e.g. the server name temp.cdr against the desired
                // name Flyer.cdr differ, so the desired file is deleted first (File.Move fails if
                // the target exists) and temp.cdr is moved to Flyer.cdr.
                if (String.Compare(itemFileNameFromIPM, desiredFileName, true /*IgnoreCase*/) != 0) {
                    File.Delete(downloadFilePath);
                    File.Move(Path.Combine(downloadFolder, itemFileNameFromIPM), downloadFilePath);
                }
                // Also runs when no rename was needed, so it confirms the file is present and
                // non-empty.
                return ValidateDownload(downloadFilePath);
            }
            catch (Exception) {}
            return false;
        }

        /// <summary>
        /// Installable types keep their own file name; all other types get a name built from the
        /// title plus the file's extension.
        /// </summary>
        private void GetDownloadInfo(ISearchResultViewModel item, out string downloadFolder, out string downloadFileName, out string downloadFilePath)
        {
            downloadFolder = DownloadFolder(item.Model.AssetType);
            switch (item.Model.AssetType)
            {
                case AssetType.Font:
                case AssetType.Application:
                case AssetType.Plugin:
                case AssetType.Presentation:
                case AssetType.ContentPack:
                    // Falls back to the title when the model has no file name.
                    downloadFileName = !String.IsNullOrEmpty(item.Model.FileName) ? item.Model.FileName : item.Model.Title;
                    break;
                default:
                    {
                        // Characters not allowed in Windows file names become '_', e.g. Title
                        // "A/B: C" with FileName "x.jpg" gives "A_B_ C.jpg".
                        var temp = !string.IsNullOrEmpty(item.Model.Title) ? item.Model.Title + Path.GetExtension(item.Model.FileName) : item.Model.FileName;
                        temp = temp.Replace('\\', '_').Replace('/', '_').Replace(':', '_').Replace('*', '_').Replace('?', '_').Replace('<', '_').Replace('>', '_').Replace('"', '_').Replace('|', '_');
                        // Comp items get ".Watermark.jpg" appended, e.g. "A_B_
                        // C.jpg.Watermark.jpg".
                        downloadFileName = !item.Model.IsComp ? temp : temp + ".Watermark.jpg"; // Download watermarked proxy instead of original asset.
                        break;
                    }
            }
            downloadFilePath = System.IO.Path.Combine(downloadFolder, downloadFileName);
        }

        /// <summary>
        /// Maps asset types to install folders; types not listed go to the temp folder, where
        /// ValidateDownload schedules them for deletion.
        /// </summary>
        private string DownloadFolder(AssetType assetType) {
            string downloadFolder = null;
            if (assetType == AssetType.Font) {
                downloadFolder = AppBoxInfo.GetInstance().GetFontsDir();
            }
            else if (assetType == AssetType.Template) {  // AufLocal\Templates
                downloadFolder = AppBoxInfo.GetInstance().GetTemplatesDir();
            }
            // Either AUFLOCAL\UserContent\Applications\...
            else if (assetType == AssetType.Application) {
                downloadFolder = Path.Combine(AppBoxInfo.GetInstance().AppUserContentDir, "Applications");
            }
            // or AUFLOCAL\UserContent\Extensions\...
            else if (assetType == AssetType.Plugin) {
                downloadFolder = Path.Combine(AppBoxInfo.GetInstance().AppUserContentDir, "Extensions");
            }          
            // or AUFLOCAL\UserContent\Plugins\...
            else if (assetType == AssetType.Presentation) {
                downloadFolder = Path.Combine(AppBoxInfo.GetInstance().AppUserContentDir, "Plugins");
            }
            
            // or AUFLOCAL\ContentPacks'...
            else if (assetType == AssetType.ContentPack) {
                downloadFolder = Path.Combine(AppBoxInfo.GetInstance().AppDataRootDir, "ContentPacks");
            }
            else {
                downloadFolder = System.IO.Path.GetTempPath();
            }
            return downloadFolder;
        }
        public DigitalAssetManager DigitalAssetManager { get; set; }
        /// <summary>
        /// Returns false without an internet connection or a manager; otherwise it returns whether
        /// the root has been replaced, now or by an earlier call.
        /// </summary>
        public override bool CheckAvailability()
        {
            Logger.Log("OnlineProvider CheckAvailability - 1");
            if (!InternetMonitor.GetInstance().IsInternetConnected)
                return false;
            else if (DigitalAssetManager == null) return false;
            if (RootFolder is UnloadedRootOnlineFolder) {
                // If top level categories were cached the we can create a RootFolder from them.
                Logger.Log("OnlineProvider CheckAvailability - 2");
                // Only the first "nodes/node" element becomes the root; with none the placeholder
                // stays and the provider reports unavailable.
                var nodes = DigitalAssetManager.MergedCategoryTree.SelectNodes("nodes/node");
                Logger.Log("OnlineProvider CheckAvailability - 3");
                if (nodes.Count > 0) {
                    RootFolder = new OnlineFolder(this, null, nodes[0]);
                }
            }
            Logger.Log("OnlineProvider CheckAvailability - 4");
            return !(RootFolder is UnloadedRootOnlineFolder);
        }     

        private string FixUpLegacyStoredUrl(string path) {
            if (string.IsNullOrEmpty(path)) return null;
            Uri testUri = new Uri(path);
            if (testUri.IsFile) {
                //If we have a local URL something is screwed up, we can't convert it back since it's hashed.
                string exp = "Connect.ThumbnailCache";
                int iIndex = path.IndexOf(exp);
                if (iIndex > -1) {
                    path = "http://" + path.Substring(iIndex + exp.Length + 1);
                }
            }
            else if (DigitalAssetManager != null && InternetMonitor.GetInstance().IsInternetConnected && IsAvailable) {
                return DigitalAssetManager.RefreshUrl(path);
            }
            return path;
        }

        public override ISearchResultViewModel ConstructItem(string providerItemID, string name, AssetType assetType, string description,
                                                            string websiteUrl, string badgeId, bool bIsComp, string smallImageUrl, string largeImageUrl,
                                                            List<Tuple<string, string>> unknownAttributes)
        {
            // Stored URLs are repaired before the item is built so the view model gets usable
            // links.
            smallImageUrl = FixUpLegacyStoredUrl(smallImageUrl);
            largeImageUrl = FixUpLegacyStoredUrl(largeImageUrl);
            websiteUrl = FixUpLegacyStoredUrl(websiteUrl);

            // An empty badge id means badge 0; Badge later maps out-of-range values to 0 as well.
            int badgeIndex = string.IsNullOrEmpty(badgeId) ? 0 : Convert.ToInt32(badgeId);
            // The file name is the last segment of the website URL.
            string fileName = System.IO.Path.GetFileName(websiteUrl);
            WebDAMItem newItem = new WebDAMItem(this, providerItemID, name, assetType, description, websiteUrl, largeImageUrl, smallImageUrl, fileName, bIsComp, badgeIndex);
            newItem.UnknownAttributes = unknownAttributes;
            return new WebItemViewModel(this, newItem);
        }
        /// <summary>
        /// Uses the same lock object as Badge.
        /// </summary>
        public void ClearCachedData() {
            lock (this) {
                m_FileToMetadata.Clear();
            }
        }
        /// <summary>
        /// Resets the manager's cache, then removes the cache folder recursively; any error, such
        /// as a missing folder, is ignored.
        /// </summary>
        public void ClearThumbnailCache() {
            try {
                if (DigitalAssetManager != null) DigitalAssetManager.ResetCache();
                Directory.Delete(ThumbnailCacheFolder, true);
            }
            catch (Exception ) { }
        }

        public override ISearch NewSearch(ISearchFolder searchScope)
        {
            return new OnlineSearch(this, searchScope);
        }

        /// <summary>
        /// Returns the live lists, so callers share and can change the same instances.
        /// </summary>
        public List<string> GetTemplateTypes() { return m_TemplateTypes; }
        public List<string> GetTemplateIndustries() { return m_TemplateIndustries; }

        /// <summary>
        /// Returns null when the provider is unavailable or when no metadata was cached under that
        /// item URI.
        /// </summary>
        public CachedMetaData GetCachedMetaData(string filePath)
        {
            if (!IsAvailable)
                return null;

            CachedMetaData metaData = null;
            m_FileToMetadata.TryGetValue(filePath, out metaData);
            return metaData;
        }

        /// <summary>
        /// No category dictionary is kept, and cache progress is always reported as complete.
        /// </summary>
        public Dictionary<string, SearchList<ISearchResultViewModel>> CategoryDictionary { get { return null; } }
        public double CategoryCacheProgress { get { return 100; } }
        /// <summary>
        /// With several versions the asset type is read from the first entry only; the highest
        /// fileVersion not above the type's preference wins, e.g. versions 1500, 1800 and 1700 with
        /// preference 1700 give 1700, while preference 1400 finds none and keeps the first entry
        /// (1500).
        /// </summary>
        ItemSingleVersionMetadata SelectAssetVersion(ItemMetadata listOfMetadata)
        {
            if (listOfMetadata == null || listOfMetadata.Count <= 0) return null;
            ItemSingleVersionMetadata selectedMetadata = listOfMetadata[0];
            if (listOfMetadata.Count == 1) return selectedMetadata;          
            // We have multiple versions of an asset - select the most appropriate one (i.e based on the users version prefernce the latest file version).
            AssetType assetType = AssetType.All;
            object obj = null;

            if (selectedMetadata.TryGetValue("assetType", out obj)) {
                assetType = (AssetType)obj;
            }
            double preferredVersion = 0;                
            // Types not listed keep 0, which lets the highest version win.
            switch (assetType) {
                case AssetType.Vector:         { preferredVersion = VectorVersion.Value; } break;
                case AssetType.Template:       { preferredVersion = TemplateVersion.Value; } break;
                case AssetType.Fill:           { preferredVersion = FillVersion.Value; } break;
                case AssetType.PhotoFrame:     { preferredVersion = PhotoFrameVersion.Value; } break;
                case AssetType.ImageList:      { preferredVersion = ImageListVersion.Value; } break;
                case AssetType.PhotoObject:    { preferredVersion = PhotoObjectVersion.Value; } break;
            }

            double lastVersion = -1;
            foreach (var metaData in listOfMetadata) {
                double currentVersion = 0;
                if (metaData.TryGetValue("fileVersion", out obj)) {
                    // An entry without fileVersion counts as version 0.
                    currentVersion = (double)obj;
                }
                // Strictly greater, so among equal versions the earlier entry is kept.
                if (currentVersion > lastVersion) {
                    if ( (preferredVersion>0 && currentVersion <= preferredVersion) || (preferredVersion == 0))   {
                        selectedMetadata = metaData;
                        lastVersion = currentVersion;
                    }
                }
            } 
            return selectedMetadata;
        }

        /// <summary>
        /// Returns null when no version is chosen, when the asset id or URL is missing, or when any
        /// exception occurs, including one thrown while caching metadata.
        /// </summary>
        public WebItemViewModel CreateWebItem(ItemMetadata itemMetaData, bool bCache)
        {
            try {
                var metadata = SelectAssetVersion(itemMetaData); 
                if (metadata == null) return null;
                object obj = null;
                string originalItemID = null;
                if (metadata.TryGetValue("assetID", out obj))
                    originalItemID = obj.ToString();

                string path = null;
                if (metadata.TryGetValue("assetURL", out obj))
                    path = (string)obj;

                if (string.IsNullOrEmpty(originalItemID) || string.IsNullOrEmpty(path))
                    return null;

                WebItemViewModel itemVM = new WebItemViewModel(this, new WebDAMItem(this, originalItemID, path, metadata));

                // The chosen version's metadata is stored for GetCachedMetaData only when the
                // caller asks for it.
                if (bCache) {
                    CacheItemMetadata(itemVM, metadata);
                }
                return itemVM;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// The first metadata cached for a URI wins; later calls for the same URI leave it
        /// unchanged. The casts assume the stored value types, and a mismatch throws into
        /// CreateWebItem, which then returns null.
        /// </summary>
        void CacheItemMetadata(WebItemViewModel itemVM, ItemSingleVersionMetadata metadata)
        {
            if (itemVM == null || metadata == null)
                return;

            CachedMetaData newMetaData = null;
            if (m_FileToMetadata.TryGetValue(itemVM.URI, out newMetaData))
                return;

            newMetaData = new CachedMetaData();

            newMetaData.AssetType = itemVM.Model.AssetType.ToString();
            newMetaData.AssetSubType = itemVM.Model.AssetSubType.ToString();
            newMetaData.Title = itemVM.Model.Title;

            object obj = null;

            if (metadata.TryGetValue("fileVersion", out obj))
                newMetaData.CoreVersion = ((double)obj);

            if (metadata.TryGetValue("numPages", out obj))
                newMetaData.NumPages = (int)obj;

            if (metadata.TryGetValue("pageDimensions", out obj))
                newMetaData.PageDimensions = (string)obj;

            if (metadata.TryGetValue("pageSizeName", out obj))
                newMetaData.PageSizeName = (string)obj;

            if (metadata.TryGetValue("pageOrientation", out obj))
                newMetaData.PageOrientation = (int)obj;

            if (metadata.TryGetValue("pageWidth", out obj))
                newMetaData.PageWidth = (double)obj;

            if (metadata.TryGetValue("pageHeight", out obj))
                newMetaData.PageHeight = (double)obj;

            if (metadata.TryGetValue("templateSided", out obj))
                newMetaData.Template_Sided = (string)obj;

            if (metadata.TryGetValue("templateFolds", out obj))
                newMetaData.Template_Folds = (string)obj;

            if (metadata.TryGetValue("templateIndustry", out obj))
                newMetaData.Template_Industry = (string)obj;

            if (metadata.TryGetValue("templateType", out obj))
                newMetaData.Template_Type = (string)obj;
            
            // Reached only when the URI is absent, so Add cannot hit a duplicate key.
            m_FileToMetadata.Add(itemVM.URI, newMetaData);
        }

        /// <summary>
        /// The root path (compared case-insensitively) gets no thumbnail, and neither does any path
        /// while RootFolder is null; other paths are looked up as thumbnail URLs.
        /// </summary>
        public override ISearchFolder GetFolder(string path)
        {
            var thumbnail = RootFolder != null && string.Compare(path, RootFolder.Path, true) != 0 ? GetCachedThumbnailURL(path) : null;
            return new OnlineFolder(this, null, null, path, null, thumbnail);
        }

        public string GetCachedThumbnailURL(string thumbnailURL) {
            if (thumbnailURL == null || thumbnailURL.Length <= 0)
                return null;

            // The prefixes are checked case-sensitively.
            if (!thumbnailURL.StartsWith("http") && !thumbnailURL.StartsWith("www"))//does not support other protocals other than the above two
                return null;

            int iIndex = thumbnailURL.IndexOf("?sessionKey");
            // Only a "?sessionKey" suffix is removed; any other query text stays part of the cache
            // path.
            string pureHyperlink = (iIndex < 0) ? thumbnailURL : thumbnailURL.Remove(iIndex);
            pureHyperlink = pureHyperlink.Replace("http://", "").Replace("https://", "");

            String cachedPath = System.IO.Path.Combine(ThumbnailCacheFolder, pureHyperlink);
            // Rejects paths such as "host/../../x" that resolve outside the cache folder.
            if (!IsPathInsideFolder(cachedPath, ThumbnailCacheFolder))
                return null;
            // Existence is checked before queuing, so a file the workers write afterwards does not
            // change this call's result.
            bool isValidLocalFile = File.Exists(cachedPath);

            // Push item onto stack to be updated.
            m_ThumbnailQueue.Add(new Tuple<string, string>(thumbnailURL, cachedPath));

            if (isValidLocalFile) {
                return cachedPath;
            }

            return null;
        }

        /// <summary>
        /// The trailing separator keeps a sibling such as "Connect.ThumbnailCacheX" from matching
        /// the prefix; a path GetFullPath cannot handle gives false.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folder) {
            try {
                string fullFolder = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
                string fullPath = System.IO.Path.GetFullPath(path);
                return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception) {
                return false;
            }
        }

        private Task CreateThumbnailUpdateTask() {
            // The task holds the queue and the token, not the provider, so the finalizer can run and cancel it.
            var thumbnailQueue = m_ThumbnailQueue;
            // The token is also passed to StartNew, so a task cancelled before it starts never
            // runs.
            var token = m_CancellationTokenSource.Token;
            return Task.Factory.StartNew(() =>
            {
                while (true) {
                    if (token.IsCancellationRequested) {
                        break;
                    }

                    // Blocks until an item arrives; on cancellation Take throws
                    // OperationCanceledException outside the try, which ends the task.
                    var thumbnail = thumbnailQueue.Take(token);
                    try
                    {
                        // A link starting with www is taken as http, as GetCachedThumbnailURL caches it.
                        var myUri = new UriBuilder(thumbnail.Item1).Uri;
                        // The cache path is split back into folder and file name for
                        // FileUtils.DownloadFileIfNew; errors are swallowed so one bad URL does
                        // not stop the worker.
                        var path = System.IO.Path.GetDirectoryName(thumbnail.Item2);
                        var fileName = System.IO.Path.GetFileName(thumbnail.Item2);
                        FileUtils.DownloadFileIfNew(myUri, path, fileName);
                    }
                    catch (Exception) {
                    }
                }

            }, token);
        }
    }
}
