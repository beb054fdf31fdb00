using System;
using System.Collections.Generic;
using System.Linq;
using TelvoRo;
using System.Windows;


namespace Providers
{
    public class WebItem : Cyrofen.Utilities.PropertyChangeNotifier, ISearchResultItem, ITransferSource
    {
        /// <summary>
        /// These counters come from the service. Each setter raises change notification so bound
        /// views refresh.
        /// </summary>
        private int m_nTotalApplies = 0;                // The total number of times this pattern has been applied
        private int m_nTotalFavorites = 0;              // The total number of times this pattern has been favorited
        private int m_nVotes = 0;						// The voting tally for this pattern
        /// <summary>
        /// Holds the user's signed vote, which ResetTotalNumberVotes subtracts from the tally.
        /// </summary>
        private int m_nUserVote = 0;					// Whether the user voted for this pattern already (Up, Middle (1), Down, N/A)
        private bool m_bIsUserFavorite = false;         // Whether user has favorite the fill

        /// <summary>
        /// Constructs and instance of a web item
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="providerItemID"></param>
        /// <param name="title"></param>
        /// <param name="assetType"></param>
        /// <param name="description"></param>
        /// <param name="uri"></param>
        /// <param name="largeImageUrl"></param>
        /// <param name="smallImageUrl"></param>
        /// <param name="fileName"></param>
        /// <param name="bIsComp"></param>
        /// <param name="badge"></param>
        public WebItem(IProvider provider, string providerItemID, string title, AssetType assetType, string description,
                    string uri, string largeImageUrl, string smallImageUrl, string fileName, bool bIsComp = true, int badge = 0)
        {
            ProviderInstance = provider;
            // provider must not be null, because its Guid is read here.
            ProviderID = provider.Guid;
            ProviderItemID = providerItemID;
            Title = title;
            // Empty descriptions are stored as null, so a Description never holds an empty string.
            Description = string.IsNullOrEmpty(description) ? null : description; // EO keyword popup code crashes if we pass empty string
            FileName = fileName;
            this.AssetType = assetType;
            WebsiteUrl = uri;
            SmallImageUrl = smallImageUrl;
            LargeImageUrl = largeImageUrl;
            IsComp = bIsComp;
            Badge = badge;
            // Set through the property, whose setter only stores the null.
            ThumbToSaveToTray = null;
            URI = uri;
            Metadata = new Dictionary<string, object>();
        }

        // Destructor
        ~WebItem()
        {
        }

        protected IProvider ProviderInstance
        {
            get;
            set;
        }

        public virtual Guid ProviderID { get; private set; }

        public virtual string ProviderItemID { get; set; }


        public virtual string Title { get; set; }


        public virtual string Description { get; set; }


        public virtual string FileName { get; set; }

        public virtual Guid UniqueID { get; set; }


        public virtual string WebsiteUrl { get; set; }


        public virtual string SmallImageUrl { get; set; }


        public virtual string LargeImageUrl { get; set; }


        public virtual string PreviewImageUrl { get; set; }

        /// <summary>
        /// The provider should return -1 if it doesn't know, otherwise
        /// it should return the whole physical file size in bytes.
        /// </summary>
        public virtual Int64 FileSize
        {
            get
            {
                // Returns -1 when the size is unknown. OnTransfer passes this value straight to
                // Progress while preparing.
                return -1;  // Default implementation is that we don't know
            }
        }

        public virtual int Badge { get; set; }

        public virtual bool IsComp { get; set; }


        public virtual AssetType AssetType { get; set; }


        public virtual AssetSubType AssetSubType { get; set; }

        /// <summary>
        /// Date and time component or DateTime.MinValue
        /// </summary>

        public virtual DateTime DateTime { get; set; }

        public virtual String ParentFolderID { get; set; }

        public virtual MultiLanguageString Keywords { get; set; }


        public virtual MultiLanguageString Titles { get; set; }


        public virtual object  FullImage
        {
            get
            {
                // Not supported.
                return null;
            }
        }

        public virtual List<Tuple<string, string>> UnknownAttributes { get; set; }


        public virtual string OwningTray { get; set; }


        public virtual Guid OwningTrayItemID { get; set; }

        /// <summary>
        /// The URI at which this item resides, which may be non-local.
        /// </summary>
        public virtual string URI { get; set; }


        public virtual string CachedSmallImagePath { get; set; }


        public virtual string CachedLargeImagePath { get; set; }


        public virtual string CachedPreviewImagePath { get; set; }


        public virtual string OwnerNickname { get; set; }


        public virtual int TotalNumberApplies
        {
            get
            {
                return m_nTotalApplies;
            }
            set
            {
                m_nTotalApplies = value;
                NotifyPropertyChanged("TotalNumberApplies");
            }
        }


        public virtual int TotalNumberFavorites
        {
            get
            {
                return m_nTotalFavorites;
            }
            set
            {
                m_nTotalFavorites = value;
                NotifyPropertyChanged("TotalNumberFavorites");
            }
        }


        public virtual int TotalNumberVotes
        {
            get
            {
                return m_nVotes;
            }
            set
            {
                m_nVotes = value;
                NotifyPropertyChanged("TotalNumberVotes");
            }
        }

        public virtual int UserVote
        {
            get
            {
                return m_nUserVote;
            }
            set
            {
                m_nUserVote = value;
                NotifyPropertyChanged("UserVote");
            }
        }

        /// <summary>
        /// Takes the user's vote back out of the tally. With a tally of 10 and a user vote of 1,
        /// the tally becomes 9. UserVote itself is left unchanged.
        /// </summary>
        public virtual void ResetTotalNumberVotes()
        {
            TotalNumberVotes = TotalNumberVotes + -1 * m_nUserVote;
        }


        public virtual bool IsUserFavorite
        {
            get
            {
                return m_bIsUserFavorite;
            }
            set
            {
                m_bIsUserFavorite = value;
                NotifyPropertyChanged("IsUserFavorite");
            }
        }

        // These will be used over the attributes[] preventing
        // crashes due to late binding of values.
        public virtual Dictionary<string, object> Metadata { get; set; }

        /// <summary>
        /// m_Thumbnail is typically a System.Windows.Media.Imaging.BitmapImage, but
        /// not necessarily. Anything it maintains a pointer to should be cleaned up
        /// when m_Thumbnail is cleaned up, when strong RC hits zero. That, in turn,
        /// frees Stream resources like BitmapSource maintains. In the off chance it's
        /// not a Bitmapimage, override Dispose so that it disposes of the image properly.
        /// It's possible that it contains pointers to things that have nothing to do 
        /// with the System.IO.Stream instances retained by m_Thumbnail. Therefore,
        /// always _at the barest minimum_ call base.Dispose() so it cleans up the
        /// m_Thumbnail variable.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

        }


        protected object m_Thumbnail = null;  // Memory pointer to image (BitmapSource, usually)
        /// <summary>
        /// The provider item sets this to cause the thumbnail stream to be saved in the tray. For a provider supporting
        /// real URLS, the EO provider (andplugins that extend the EO provider), the tray is used to cache
        /// downloads for offline. When the provider is given a URL not on the file system, or a virtual URL
        /// like EO, it can rely on the tray to give a meaningful thumbnail instead of a generic one, even if offline.
        /// </summary>
        private System.IO.Stream m_ThumbToSaveToTray = null;

        public virtual object Thumbnail
        {
            get
            {
                Cyrofen.Utilities.Logger.Log("Get thumbnail - Start - " + Title);
                // The decoded image is cached. The generic fallback below is never cached, so
                // every read retries the sources until one succeeds.
                if (m_Thumbnail == null)
                {
                    // Get the thumbnail from the Tray, if any, so we don't need to
                    // redownload it. A bug in the thumbnail would ensure it gets
                    // updated next time cache is updated.
                    try
                    {
                        System.IO.Stream thumbStream = GetThumbnailStream();
                        if (thumbStream != null)
                        {
                            System.Windows.Media.Imaging.BitmapImage thumb = new System.Windows.Media.Imaging.BitmapImage();
                            thumb.BeginInit();
                            // Decodes at 256 pixels wide to keep memory small. The height keeps
                            // the aspect ratio.
                            thumb.DecodePixelWidth = 256;
                            thumb.StreamSource = thumbStream;
                            thumb.EndInit();
                            // Freezing lets the image be used on threads other than the one that
                            // created it.
                            thumb.Freeze();
                            m_Thumbnail = thumb;

                            if (!string.IsNullOrEmpty(CachedSmallImagePath))
                                Cyrofen.Utilities.Logger.Log("Get thumbnail - CachedSmallImagePath - " + Title + ", " + CachedSmallImagePath);
                            else if (OwningTray != null)
                                Cyrofen.Utilities.Logger.Log("Get thumbnail - From Tray - " + Title + ", " + OwningTray.ToString() + ", " + OwningTrayItemID);
                            else
                                Cyrofen.Utilities.Logger.Log("Get thumbnail - SmallImageUrl - " + Title + ", " + SmallImageUrl);
                        }
                    }
                    catch (Exception) { }
                    if (m_Thumbnail == null)
                    {
                        // Fall back to a pack URI for a generic asset thumbnail, unless the
                        // small image URL is already a pack URI.
                        string thumbName = "pack://application:,,,/Providers;component/GenericFileThumb.png";
                        // Lets a caller supply its own packaged image. WebItemFolder uses this to
                        // show a folder picture.
                        if (SmallImageUrl != null &&
                            SmallImageUrl.StartsWith("pack://"))
                        {
                            thumbName = SmallImageUrl;
                        }

                        Cyrofen.Utilities.Logger.Log("Get thumbnail - From generic thumb - End - " + Title);
                        var bm = new System.Windows.Media.Imaging.BitmapImage(new Uri(thumbName, UriKind.Absolute));
                        bm.Freeze();
                        return bm;
                    }
                }

                Cyrofen.Utilities.Logger.Log("Get thumbnail - End - " + Title);
                return m_Thumbnail;
            }
        }

        public virtual object TiledPreview
        {
            get
            { 
                // Only fills with a preview URL get a tiled preview. The order is the cached file,
                // then the web URL when online, then the thumbnail.
                if (this.AssetType == AssetType.Fill && !string.IsNullOrEmpty(PreviewImageUrl))
                {
                    // A path or URL string is returned rather than an image, so the binding has to
                    // resolve it.
                    if (!string.IsNullOrEmpty(CachedPreviewImagePath))
                        return CachedPreviewImagePath;
                    else if(Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
                        return PreviewImageUrl;
                    else
                        return Thumbnail;
                }
                else
                { 
                    return Composite;
                }
            }
        }

        // We overridde Composite everywhere this is used so this won't likely be used.
        // THe provider toolbox's regular and expanded preview in particular is different.
        public virtual object Composite
        {
            get
            {
                // The order is the cached file, then the web URL only when online, then the
                // thumbnail, which may be the generic image.
                if (!string.IsNullOrEmpty(CachedLargeImagePath))
                {
                    Cyrofen.Utilities.Logger.Log("Get large preview - CachedLargeImagePath - " + Title + ", " + CachedLargeImagePath);
                    return CachedLargeImagePath;
                }
                else if (!string.IsNullOrEmpty(LargeImageUrl) &&
                    Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
                {
                    Cyrofen.Utilities.Logger.Log("Get large preview - LargeImageUrl - " + Title + ", " + LargeImageUrl);
                    return LargeImageUrl;
                }
                else
                {
                    return Thumbnail;
                }
            }
        }


        /// <summary>
        /// Sources are tried in order: the cached small file, then the tray thumbnail, then the
        /// web. Returns null on any failure.
        /// </summary>
        public virtual System.IO.Stream GetThumbnailStream()
        {
            try
            {
                System.IO.Stream thumbStream = null;
                if (!string.IsNullOrEmpty(CachedSmallImagePath))
                {
                    Uri uri = new Uri(CachedSmallImagePath);
                
                    if (uri.IsFile && System.IO.File.Exists(uri.LocalPath))
                    {
                        // The file is read fully into memory so the file is not kept locked while
                        // the stream is alive.
                        thumbStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(uri.LocalPath));
                    }
                }


                bool alreadyInTray = false;
                if (thumbStream == null &&
                    OwningTray != null)
                {
                    var tray = new Tray(OwningTray);
                    if (tray.Exists)
                    {
                        thumbStream = tray.GetThumbnail(ProviderID, OwningTrayItemID);
                        // Remembers that the thumbnail came from the tray, so it is not queued to
                        // be saved there again.
                        alreadyInTray = thumbStream != null;
                    }
                }

                // Pack URIs are skipped because WebClient cannot fetch them. The Thumbnail
                // fallback handles them.
                if (thumbStream == null && !string.IsNullOrEmpty(this.SmallImageUrl) && !SmallImageUrl.StartsWith("pack://") &&
                    Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
                {
                    using (var webClient = new System.Net.WebClient())
                    {
                        thumbStream = webClient.OpenRead(SmallImageUrl);
                    }
                }

                if(thumbStream != null)
                {
                    // Like many streams, the one we get back seems to be forward-only so
                    // copy it to something we can use repeatedly.
                    System.IO.Stream newThumbStream = new System.IO.MemoryStream();
                    try
                    {
                        thumbStream.CopyTo(newThumbStream);
                    }
                    finally
                    {
                        // Closing the source frees the network or tray handle, also when the copy
                        // fails. The copy at position 0 is what callers receive.
                        thumbStream.Close();
                    }
                    newThumbStream.Position = 0;

                    // Only items that belong to a tray queue their thumbnail. The setter stores a
                    // separate copy, so reading the returned stream does not move the saved one.
                    if (!alreadyInTray && OwningTray != null)
                    {
                        // EO does not cache _any_ thumbnails locally. If media is in the tray,
                        // cache the thumbnail there. If the tray then goes away, at least
                        // one thumb would have been cached.
                        ThumbToSaveToTray = newThumbStream;
                    }

                    return newThumbStream;
                }
            }
            catch (Exception) { }
            return null;
        } // GetThumbnailStream()

        public virtual System.IO.Stream ThumbToSaveToTray
        {
            get
            { 
                return m_ThumbToSaveToTray;
            }
            set
            { 
                // Memory assocaited with an old image is cleaned up when property RC
                // hits zero along with anything m_Thumbnail points to, normally 
                // System.Windows.Media.Imaging.BitmapImage, which we clean up in
                // m_Thumbnail instance destructor as a method in our PropertyChangeNotifier
                // base class. Save image temporarily in MemoryStream here. If we don't,
                // the eventual consumption of it by the tray or whoever will take the 
                // m_Thumbnail instance with it and the m_Thumbnail object will be
                // invalid later - it's the job of the provider item to clean up
                // value when it is handed off like this.
                if (value != null)
                {
                    System.IO.Stream newStream = new System.IO.MemoryStream();
                    value.CopyTo(newStream);
                    newStream.Position = 0;
                    value.Position = 0;

                    m_ThumbToSaveToTray = newStream;
                }
                else
                {
                    m_ThumbToSaveToTray = value;
                }
            }
        }

        /// <summary>
        /// Drops the references so the next Thumbnail read rebuilds the image and memory can be
        /// reclaimed.
        /// </summary>
        public virtual void ClearImageMemory()
        {
            m_Thumbnail = null;
            m_ThumbToSaveToTray = null;
        }

        public virtual void GetProperties(ref ItemProperties props)
        {
            props.Name = Title;
            props.Location = WebsiteUrl;
            props.Descr = Description;
            // Throws if ProviderInstance is null. Reading Thumbnail here may load the image from
            // the web.
            props.Provider = ProviderInstance.Title;
            props.SubFoldersCount = 0;
            props.SubFilesCount = 0;
            props.thumbnailUri = Thumbnail.ToString();
        }

        public virtual bool ModifyProperties(ItemProperties props)
        {
            return false;
        }

        protected bool CommonModifyProperties(ItemProperties props)
        {
            bool bChanged = false;

            // Blank names are ignored. Returns true only when the title actually changed.
            if (!string.IsNullOrWhiteSpace(props.Name) && props.Name != Title)
            {
                Title = props.Name;
                bChanged = true;
            }

            return bChanged;
        }

        //===============================================================
        // Synopsis		: Transfer the item from one place to another.
        // Return type	: bool
        // Argument		: ITransferContext context
        // Argument		: ITransferTarget target
        // Argument		: bool bMove
        //===============================================================
        public virtual bool OnTransfer(ITransferContext context, ITransferTarget target, bool bMove)
        {
            // A cancelled transfer returns false before any temporary file is created.
            if (context.CancellationPending)
                return false;

            bool bRet = false;
            string tempPath = string.Empty;
            try
            {
                // The preparing pass passes an empty path and reports the full size, which may be
                // -1, without downloading.
                if (context.IsPreparing)
                {
                    bRet = target.OnTransferFile(context, this, tempPath);
                    context.Progress(target, this, this.FileSize, this.FileSize);
                }
                else
                {
                    Func<long, long, bool> progress = (pos, size) =>
                    {
                        return context.Progress(target, this, pos, size);
                    };
                    // Reports zero progress before the download, which may take a long time.
                    context.Progress(target, this, 0, 0);
                    // GetTempFileName creates the file, so the finally block removes it even when
                    // the download fails.
                    tempPath = System.IO.Path.GetTempFileName();
                    if (Download(tempPath, progress))
                    {
                        bRet = target.OnTransferFile(context, this, tempPath);
                    }
                    // The source is deleted only after the target has accepted the file. Delete is
                    // a no-op in this class.
                    if (bRet && bMove)
                        Delete();
                }
            }
            catch (Exception e)
            {
                // Errors are reported through the context instead of being thrown. The result is
                // false.
                context.OnError(e.Message);
                bRet = false;
            }
            finally
            {
                if (!string.IsNullOrEmpty(tempPath))
                {
                    // This runs after the target has handled the file, so OnTransferFile must
                    // finish using the temporary path before it returns.
                    System.IO.File.Delete(tempPath);
                }
            }
            return bRet;
        }

        protected virtual bool Download(string path, Func<long, long, bool> progress = null)
        {
            // The large image is what gets transferred. Without a URL there is nothing to
            // download.
            if (String.IsNullOrEmpty(LargeImageUrl))
                return false;

            // Default implementation does no progress notification. Download it.
            try
            {
                var webClient = new System.Net.WebClient();
                // DownloadFile overwrites the temporary file, and this path never calls progress.
                webClient.DownloadFile(LargeImageUrl, path);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        protected virtual bool Delete()
        {
            return false;
        }

    } // class WebItem
} // ns Providers
