/*
 * Turns online content data into search items and folders. WebDAMItem fills its properties from a
 * metadata dictionary, either one passed in or one fetched from the provider's digital asset
 * manager on a background task. If the manager is not ready when the item is built, the item waits
 * on the provider's PropertyChanged event and fetches once it is. OnlineFolder exposes an XML
 * category tree as folders, reads title, icon, URI and image values from node attributes, and
 * builds its child folders the first time they are asked for. UnloadedRootOnlineFolder is a fixed
 * root with no children and a null path. Image paths in both item and folder go through the
 * provider's GetCachedThumbnailURL.
 */
using System;
using System.Windows;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using Providers;
using Cyrofen.Utilities;
using TelvoRo;
using System.Threading.Tasks;
using System.Xml.XPath;

namespace SearchOnline
{
    /// <summary>
    /// Represents a single WebDAM content file
    /// </summary>
    internal class WebDAMItem : WebItem
    {
        #region Members
        /// <summary>
        /// Kept so the event handler, OnDispose and the cached-image getters can reach the provider
        /// after construction.
        /// </summary>
        private OnlineProvider   m_ProviderInstance = null;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// With the asset manager ready the item is refreshed at once. Otherwise it subscribes to
        /// the provider and refreshes on a later IsAvailable change. Unless the caller says
        /// otherwise, the item starts as a comp with badge 0 until metadata changes them.
        /// </summary>
        public WebDAMItem( OnlineProvider provider, string providerItemID, string title, AssetType assetType, string description, 
                string uri, string largeImageUrl, string smallImageUrl, string fileName, bool bIsComp = true, int badge = 0 )
            : base( provider, providerItemID, title, assetType, description, uri, largeImageUrl, smallImageUrl, fileName, bIsComp, badge )
        { 
            m_ProviderInstance = provider;

            // Both checks are needed because UpdateItemFromDAM calls the manager inside its task
            // without testing it again.
            if( provider.DigitalAssetManager != null && provider.DigitalAssetManager.IsInitialized )
            {
                UpdateItemFromDAM();
            }
            else
            {
                // The provider now holds a reference to this item until ContentProviderChanged or
                // OnDispose removes the handler.
                provider.PropertyChanged += ContentProviderChanged;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerItemID"></param>
        /// <param name="uri"></param>
        /// <param name="metadata"></param>
        public WebDAMItem( OnlineProvider provider, string providerItemID, string uri, ItemSingleVersionMetadata metadata )
            : base( provider, providerItemID, "", AssetType.Undefined, "", uri, "", "", "" )
        {
            m_ProviderInstance = provider;
            // This constructor never contacts the asset manager and never subscribes. A null
            // dictionary makes UpdateItemFromMetadata return at once, so the empty base values and
            // AssetType.Undefined stay.
            UpdateItemFromMetadata( metadata );
        }

        // Handles property changes of the provider
        public void ContentProviderChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property names are ignored. If the manager is still not ready, the handler
            // stays attached and tries again on the next IsAvailable change.
            if( e.PropertyName == "IsAvailable" )
            {
                if( m_ProviderInstance.DigitalAssetManager != null && m_ProviderInstance.DigitalAssetManager.IsInitialized )
                {
                    // UpdateItemFromDAM only starts a task, so the handler is removed right away,
                    // before the fetch has finished.
                    UpdateItemFromDAM();
                    // no need to update the item anymore, we've done it
                    m_ProviderInstance.PropertyChanged -= ContentProviderChanged;
                }
            }
        }
        #endregion

        #region Constructor Helpers

        /// <summary>
        /// Detaches from the provider. This matters when the manager never became ready and the
        /// handler is still attached.
        /// </summary>
        protected override void OnDispose()
        {
            m_ProviderInstance.PropertyChanged -= ContentProviderChanged;
            base.OnDispose();
        }

        /// <summary>
        /// Web items refuse copy and move: nothing is done and false is returned.
        /// </summary>
        public override bool OnTransfer( ITransferContext context, ITransferTarget target, bool bMove )
        {
            return false;
        }

        private void UpdateItemFromDAM()
        {
            // The work runs on a thread-pool task that nobody waits for. Properties and change
            // notifications are set from that thread, and the caller does not see exceptions
            // raised inside it.
            Task.Factory.StartNew( () =>
            {
                // With no connection the item is left as it is. Its URLs are cleared only when the
                // lookup itself fails.
                if( !InternetMonitor.GetInstance().IsInternetConnected )
                    return;

                TelvoRo.SearchResults searchResult = new TelvoRo.SearchResults();
                // A successful lookup uses only the first result and only its first entry. An
                // empty result changes nothing.
                if( m_ProviderInstance.DigitalAssetManager.SearchByAssetID( ProviderItemID, searchResult ) )
                {
                    if( searchResult.Count > 0 )
                    {
                        TelvoRo.ItemMetadata item = searchResult[0];
                        if( item.Count > 0 )
                            UpdateItemFromMetadata( item[0] );
                    }
                }
                else
                {
                    // seems we can't get it anymore, so clear our data
                    LargeImageUrl = SmallImageUrl = WebsiteUrl = URI = null;
                }
            } 
            );
        }

        /// <summary>
        /// Every key is optional, and a missing key leaves its property unchanged. A value of the
        /// wrong type throws at its cast, so the fields handled before that point stay updated. The
        /// whole dictionary is also kept in Metadata.
        /// </summary>
        public void UpdateItemFromMetadata( System.Collections.Generic.Dictionary<string, object> metadata )
        {
            if( metadata == null ) return;

            Metadata = metadata;
            object obj = null;
            
            // ToString accepts the asset ID whatever type it has. The keys after this one are cast
            // directly.
            if( metadata.TryGetValue( "assetID", out obj ) ) ProviderItemID = obj.ToString();
            if( metadata.TryGetValue( "fileName", out obj ) ) FileName = (string)obj;
            // graphics use this one
            if( String.IsNullOrEmpty( FileName ) && metadata.TryGetValue( "ipp_fileName", out obj ) ) FileName = (string)obj;
            if( metadata.TryGetValue( "assetType", out obj ) ) AssetType = (AssetType)obj;
            if( metadata.TryGetValue( "assetSubType", out obj ) ) AssetSubType = (AssetSubType)obj;
            if( metadata.TryGetValue( "contentID", out obj ) ) UniqueID = (Guid)obj;
            // Every occurrence of "Root" is replaced, case-sensitively, by the localized root
            // name. For example "Root/Photos" becomes that name followed by "/Photos".
            if( metadata.TryGetValue( "parentFolderID", out obj ) ) ParentFolderID = ((string)obj).Replace( "Root", Resources.RootFolderName );
            // DateTime.Parse reads the string with the current culture and throws if it cannot
            // parse it.
            if( metadata.TryGetValue( "importDate", out obj ) ) DateTime = DateTime.Parse( (string)obj );
            if( metadata.TryGetValue( "keywords", out obj ) ) Keywords = (MultiLanguageString)obj;
            // IsComp is the inverse of entitlement: an entitled asset has IsComp false.
            if( metadata.TryGetValue( "isEntitled", out obj ) ) IsComp = !(bool)obj;
            if( metadata.TryGetValue( "ownerNickname", out obj ) ) OwnerNickname = (string)obj;
            if( metadata.TryGetValue( "totalDownloads", out obj ) ) TotalNumberApplies = (int)obj;
            if( metadata.TryGetValue( "totalFavorites", out obj ) ) TotalNumberFavorites = (int)obj;
            if( metadata.TryGetValue( "netRating", out obj ) ) TotalNumberVotes = (int)obj;
            if( metadata.TryGetValue( "isUserFavorite", out obj ) ) IsUserFavorite = (bool)obj;
            if( metadata.TryGetValue( "userRating", out obj ) ) UserVote = (int)obj;
            
            // The asset URL becomes both the website link and the item's URI.
            if( metadata.TryGetValue( "assetURL", out obj ) )
            {
                WebsiteUrl = (string)obj;
                URI = WebsiteUrl;
            }
            
            if( metadata.TryGetValue( "smallImageUrl", out obj ) )
            {
                string url = (string)obj;
                // The query string is cut off before comparing. For example, a stored
                // "thumbs/a.png?v=2" and a new "thumbs/a.png?v=3" both reduce to "thumbs/a.png",
                // so the image is not counted as new.
                int index = url.IndexOf( '?' );
                url = index > -1 ? url.Remove( index ) : url;
                // With no earlier URL, the first assignment does not count as new, so nothing is
                // cleared.
                bool bIsNewUrl = SmallImageUrl != null && !SmallImageUrl.StartsWith( url );
                // The full value, query string included, is what gets stored.
                SmallImageUrl = (string)obj;
                if( bIsNewUrl )
                {
                    // The held image is dropped and Thumbnail is raised, so bound views load the
                    // new picture.
                    ClearImageMemory();
                    NotifyPropertyChanged( "Thumbnail" );
                }
            }
            if( metadata.TryGetValue( "largeImageUrl", out obj ) )
            {
                LargeImageUrl = (string)obj;
                // Raised every time the key is present, even if the value did not change.
                NotifyPropertyChanged( "LargeImageUrl" );
            }
            
            if( metadata.TryGetValue( "previewUrl", out obj ) )
            {
                PreviewImageUrl = (string)obj;
            }
            
            if( metadata.TryGetValue( "titles", out obj ) )
            {
                Titles = (MultiLanguageString)obj;
                // The title shown is the entry in Titles for the application's language folder.
                Title = Titles.GetLangString( AppBoxInfo.GetInstance().AppLangDir );
            }

            // badge
            bool bIsPremium = true;
            if( metadata.TryGetValue( "isPremium", out obj ) ) bIsPremium = (bool)obj;
            bool bIsUserUploaded = false;
            if( metadata.TryGetValue( "isUserAsset", out obj ) ) bIsUserUploaded = (bool)obj;
            // A user upload wins (2), then premium (1), otherwise 0. Because bIsPremium defaults
            // to true, metadata without isPremium or isUserAsset gives badge 1.
            Badge = bIsUserUploaded ? 2 : bIsPremium ? 1 : 0;

            // These collection, theme and effect types count as needing installation when picking
            // the description below.
            bool bInstallationRequired = AssetType == AssetType.ClipartCollection ||
                AssetType == AssetType.FontCollection ||
                AssetType == AssetType.PhotoCollection ||
                AssetType == AssetType.Theme ||
                AssetType == AssetType.Effect;

            // For a comp, the text depends on installation and premium. A non-comp needing
            // installation gets one fixed text. A non-comp that needs no installation keeps its
            // current description.
            if( IsComp ) // free
            {
                if( bInstallationRequired )
                {
                    Description = bIsPremium ?
                        Resources.PremiumContentDescriptionInstallationRequiredButCant :
                        Resources.ContentDescriptionInstallationRequiredButCant;
                }
                else
                {
                    Description = bIsPremium ?
                        Resources.PremiumContentDescriptionInstallationNotRequired :
                        Resources.ContentDescriptionInstallationNotRequired;
                }
            }
            else if( bInstallationRequired ) // locked
            {
                Description = Resources.ContentDescriptionInstallationRequired;
            }

            // else, we keep the description we have since it's probably more up-to-date
        }
        #endregion

        #region ISearchResultItem Implementation - Non Browseable
        /// <summary>
        /// Overridden to use the thumbnail cache of the online provider.
        /// </summary>
        public override string CachedSmallImagePath
        {
            get
            {
                // The cache lookup runs only while the stored path is null. A null result is not
                // stored, so the next read tries again.
                if( base.CachedSmallImagePath == null )
                {
                    base.CachedSmallImagePath = m_ProviderInstance.GetCachedThumbnailURL(SmallImageUrl);
                }
                return base.CachedSmallImagePath;
            }
        }

        /// <summary>
        /// Overridden to use the thumbnail cache of the online provider.
        /// </summary>
        public override string CachedLargeImagePath
        {
            get
            {
                // Same lazy pattern as the small image, keyed on LargeImageUrl.
                if( base.CachedLargeImagePath == null )
                {
                    base.CachedLargeImagePath = m_ProviderInstance.GetCachedThumbnailURL(LargeImageUrl);
                }
                return base.CachedLargeImagePath;
            }
        }

        /// <summary>
        /// Overridden to use the thumbnail cache of the online provider.
        /// </summary>
        public override string CachedPreviewImagePath
        {
            get
            {
                if( base.CachedPreviewImagePath == null )
                {
                    // Same lazy pattern, keyed on PreviewImageUrl.
                    base.CachedPreviewImagePath = m_ProviderInstance.GetCachedThumbnailURL(PreviewImageUrl);
                }
                return base.CachedPreviewImagePath;
            }
        }
        #endregion
    }

    //#################################################################################
    //#################################################################################
    //#################################################################################

    /// <summary>
    /// This class represents a single website folder/category through the ISearchFolder interface
    /// </summary>
    internal class OnlineFolder : WebItemFolder
    {
        #region Members
        /// <summary>
        /// Null for folders made with the second constructor, which take no provider.
        /// </summary>
        private OnlineProvider      m_ProviderInstance = null;
        /// <summary>
        /// The category node that attributes and child nodes are read from. It is null for folders
        /// built from a path.
        /// </summary>
        private XmlNode             m_XmlNode = null;
        /// <summary>
        /// A null parent marks a root. CanInvert, Icon, URI and FullDisplayName all branch on it.
        /// </summary>
        private OnlineFolder        m_ParentFolder = null;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// ProviderItemID comes from the node's categoryId attribute, or 1 when the attribute is
        /// absent. The root folder gets the localized root name as its title.
        /// </summary>
        public OnlineFolder( OnlineProvider provider, OnlineFolder parentFolder, XmlNode node )
            :base(provider,"UnknownDAMFolder",null,null,null,null,null)
        {
            m_ProviderInstance = provider;
            m_XmlNode = node;
            m_ParentFolder = parentFolder;
            AreChildrenLoaded = false;
            ProviderItemID = CategoryID.ToString();
            if (m_ParentFolder == null) //to be used in SearchScope combo box
            {
                base.Title = Resources.RootFolderName;
            }
        }

        /// <summary>
        /// Leaves the provider, node and parent null. Attribute reads therefore return null,
        /// CategoryID is 1, and the parent checks treat this folder as a root.
        /// </summary>
        public OnlineFolder(IProvider provider, string title, string description, string uri, string compositeURI, string thumbURI) : 
            base(provider, uri, title, description, uri, compositeURI, thumbURI)
        {
        }

        public override bool CanInvert
        {
            get
            {
                // Only a root folder reports that it can be inverted.
                if (m_ParentFolder == null)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool HasChildren
        {
            get
            {
                // Before loading, this counts every child "node" element, including ones without a
                // preview image that Subfolders skips. So it can return true while the loaded list
                // turns out empty.
                if (!AreChildrenLoaded)
                {
                    return (m_XmlNode != null && m_XmlNode.SelectNodes("node").Count > 0);
                }
                return Subfolders.Count > 0;
            }
        }

        public override SearchList<ISearchFolder> Subfolders
        {
            get
            {
                // Loads children once. An exception leaves the flag unset and empties the list, so a
                // later read tries again from the start.
                if (!AreChildrenLoaded)
                {
                    try
                    {
                        if (m_XmlNode != null)
                        {
                            // "node" selects only the direct child elements with that name.
                            foreach (XmlNode node in m_XmlNode.SelectNodes("node"))
                            {
                                // only nodes with a preview image become subfolders
                                XmlAttribute imageUrl = (XmlAttribute)node.Attributes.GetNamedItem("preview_image_url");
                                if (imageUrl != null)
                                {
                                    ISearchFolder subfolder = new OnlineFolder(m_ProviderInstance, this, node);
                                    m_subFolders.Add(subfolder);
                                }
                            }
                            // Sorting compares titles, and each child reads its title lazily from
                            // its own attributes.
                            m_subFolders.Sort(new SortFoldersByTitle());
                        }
                        // Also set when there is no XML node, which gives an empty list that is
                        // never rebuilt.
                        AreChildrenLoaded = true;
                    }
                    catch (Exception)
                    {
                        m_subFolders.Clear();
                    }
                }
                return m_subFolders;
            }
        }

        public override string Title
        {
            get
            {
                if (base.Title == null)
                {
                    if (m_ProviderInstance == null)
                    {
                        return "";
                    }
                    // For example, a language "EN" looks up "label_en" and falls back to "name".
                    // If neither exists, base.Title stays null and the lookup runs again on the
                    // next read.
                    base.Title = GetAttribute("label_" + m_ProviderInstance.Language.ToLower());
                    if (base.Title == null || base.Title.Length == 0)
                    {
                        base.Title = GetAttribute("name");
                    }
                }
                return base.Title;
            }
        }

        public override object Icon
        {
            get
            {
                // An icon URL is turned into a cached file path when one exists, or else returned
                // as the URL. Without an icon URL, roots get the bundled icon and other folders
                // the base icon. Nothing is stored between calls.
                string icon_uri = GetAttribute("icon_image_url");
                if (icon_uri != null && icon_uri.Length > 0)
                {
                    string fileName = m_ProviderInstance.GetCachedThumbnailURL(icon_uri);
                    if (fileName != null)
                    {
                        return fileName;
                    }
                    return icon_uri;
                }
                else if (m_ParentFolder == null)
                {
                    return new Uri("pack://application:,,,/SearchOnline;component/CyrofenIcon.ico", UriKind.Absolute);
                }
                return base.Icon;
            }
        }

        public override string URI
        {
            get
            {
                // When no base URI is set, the value is built on every read and not stored. The
                // name is joined to the parent's Path. For example, parent path "Photos" and name
                // "Animals" give "Photos\Animals" on Windows.
                if (base.URI == null)
                {
                    if (m_ParentFolder == null)
                        return GetAttribute("name");
                    else
                        return System.IO.Path.Combine(m_ParentFolder.Path, GetAttribute("name"));
                }
                return base.URI;
            }
        }

        public override string FullDisplayName
        {
            get
            {
                // Builds the display path from titles, not attribute names, by joining each
                // ancestor's title.
                if (m_ParentFolder == null)
                    return Title;
                else
                    return System.IO.Path.Combine(m_ParentFolder.FullDisplayName, Title);
            }
        }
        
        public override string SmallImageUrl
        {
            get
            {
                if (base.SmallImageUrl == null)
                {
                    // Read once from the preview_image_url attribute, the same attribute
                    // Subfolders requires for a child to be included.
                    base.SmallImageUrl = GetAttribute("preview_image_url");
                }
                return base.SmallImageUrl;
            }
        }

        public override object Thumbnail
        {
            get
            {
                // A folder made from a path (second constructor) holds no provider: it shows the image it was given.
                string url = m_ProviderInstance != null ? m_ProviderInstance.GetCachedThumbnailURL(SmallImageUrl) : null;
                // A cached local file is preferred. Otherwise the remote URL is returned. Both
                // branches write a log line.
                if (url != null)
                {
                    Logger.Log("Get thumbnail - CachedSmallImagePath - " + Title + ", " + url);
                    return url;
                }
                Logger.Log("Get thumbnail - SmallImageUrl - " + Title + ", " + SmallImageUrl);
                return SmallImageUrl;
            }
        }

        public int CategoryID
        {
            get
            {
                // A missing attribute gives 1. A value that is not a number makes Convert.ToInt32
                // throw, which also reaches the first constructor through ProviderItemID.
                string category = GetAttribute("categoryId");
                if (category == null)
                    return 1;

                return Convert.ToInt32(category);
            }
        }
        #endregion

        #region Constructor and Property Helpers
        /// <summary>
        /// Returns null when there is no node, when the attribute is missing, or when reading it
        /// throws. The exception is swallowed.
        /// </summary>
        private string GetAttribute(string attribute)
        {
            if (m_XmlNode != null)
            {
                try
                {
                    XmlAttribute item = (XmlAttribute)m_XmlNode.Attributes.GetNamedItem(attribute);
                    if (item != null)
                    {
                        return item.Value;
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
        #endregion

        #region ISearchFolder Members
        /// <summary>
        /// Searches for a child folder.
        /// </summary>
        /// <param name="pathToFind">A path of the form folder1/folder2 where folder2 is not necessarily an immediate child of folder1.</param>
        /// <returns>An ISearchFolder corresponding to the found folder or null if not found.</returns>
        public override ISearchFolder FindSubfolder(string pathToFind)
        {
            // For example, with Path "A" and pathToFind "B\C", fullPath is "A\B\C". A child "A\B"
            // matches the prefix and receives "C", which it joins back to "A\B\C".
            if (string.IsNullOrEmpty(pathToFind)) return null;
            string fullPath = System.IO.Path.Combine(Path, pathToFind);
            foreach (ISearchFolder subfolder in Subfolders)
            {
                // Each child is compared against this path joined with the requested one, ignoring
                // case; a path nested deeper is looked for below the child that begins it.
                if (string.Compare(subfolder.Path, fullPath, true) == 0)
                    return subfolder;
                if (fullPath.StartsWith(subfolder.Path + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    return subfolder.FindSubfolder(fullPath.Substring(subfolder.Path.Length + 1));
            }
            return null;
        }

        /// <summary>
        /// Gets an optional interface which implements UI functions that work on a folder.
        /// </summary>
        public override ISearchFolderManipulator Manipulator { get { return null; } }

        /// <summary>
        /// Gets an object that wraps this object as an ISearchResultItem instance.
        /// </summary>
        public override ISearchResultItem SearchResultItem { get { return this; } }

        /// <summary>
        /// Folders refuse transfers: nothing is done and false is returned.
        /// </summary>
        public override bool OnTransfer( ITransferContext context, ITransferTarget target, bool bMove )
        {
            return false;
        }
        #endregion
    }

    //#################################################################################
    //#################################################################################
    //#################################################################################
    /// <summary>
    /// This class doesn't enumerate the root nodes of the online root folder. This is done 
    /// in place to work around various performance issues (eg site is far away). The UI can't 
    /// tell the difference and lazily loads the nodes in their own threads when the user
    /// arrows over. When the user then clicks, we load the true root folder
    /// </summary>
    internal class UnloadedRootOnlineFolder : ISearchFolder
    {
        /// <summary>
        /// Holds no state. Every member returns a constant or the localized root name.
        /// </summary>
        public UnloadedRootOnlineFolder()
        {
        }

        public string Title
        {
            get
            {
                return Resources.RootFolderName;
            }
            // Assigned titles are discarded, so the title always comes from resources.
            set {}
        }

        public string FullDisplayName
        {
            get
            {
                return Title;
            }
        }

        /// <summary>
        /// A null path means this folder cannot be joined to other paths or looked up by path.
        /// </summary>
        public string Path { get { return null; } }
        public override string ToString() { return Title; }

        public object Icon
        {
            get { return new Uri("pack://application:,,,/SearchOnline;component/CyrofenIcon.ico", UriKind.Absolute); }
        }
        public bool LoadChildrenOnDemand
        {
            get { return true; }
        }
        /// <summary>
        /// Reporting children as loaded, together with HasChildren false, means nothing here asks
        /// for a load.
        /// </summary>
        public bool AreChildrenLoaded
        {
            get { return true; }
        }
        public bool HasChildren
        {
            get { return false; }
        }
        public bool CanAcceptFileDrops
        {
            get { return false; }
        }
        public bool CanAcceptFolderDrops
        {
            get { return false; }
        }
        public bool IsReadOnly
        {
            get { return true; }
        }
        /// <summary>
        /// Returns null rather than an empty list, so callers that enumerate it must check for null
        /// first.
        /// </summary>
        public SearchList<ISearchFolder> Subfolders
        {
            get { return null; }
        }
        /// <summary>
        /// Every lookup fails, since this folder has no children to search.
        /// </summary>
        public ISearchFolder FindSubfolder(string pathToFind)
        {
            return null;
        }
        public ISearchFolderManipulator Manipulator
        {
            get { return null; }
        }
        public ISearchResultItem SearchResultItem
        {
            get { return null; }
        }
        /// <summary>
        /// Matches a root OnlineFolder, which also reports that it can be inverted.
        /// </summary>
        public bool CanInvert
        {
            get { return true; }
        }
    }
}
