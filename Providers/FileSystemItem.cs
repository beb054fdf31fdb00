using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using Cyrofen.Utilities;
using Cyrofen.Utilities.NativeTypes;
using TelvoRo;
using ShellInterop;

namespace Providers
{
    /// <summary>
    /// Represents a generic item/asset that is managed by providers
    /// </summary>
    public class FileSystemItem : Cyrofen.Utilities.PropertyChangeNotifier, ISearchResultItem, ITransferSource
    {
        /// <summary>
        /// Pairs an extension, stored with its leading dot as Path.GetExtension returns it, with
        /// the asset type it maps to.
        /// </summary>
        private struct AssetStringAndType
        {
            private readonly string m_Str;
            private readonly AssetType m_Type;
            public AssetStringAndType(string strIN, AssetType typeIN)
            {
                this.m_Str = strIN;
                this.m_Type = typeIN;
            }
            public string Extension { get { return this.m_Str; } }
            public AssetType Type { get { return this.m_Type; } }
        }
        private AssetType m_AssetType = AssetType.Unknown;
        private AssetSubType? m_AssetSubType = null;
        private bool m_bRealThumbLoaded = false;
        private string m_URI;

        /// <summary>
        /// Only the first entry whose extension matches counts, compared without regard to case. So
        /// ".Jpg" and ".JPG" both give Photo. An extension listed here wins over the font check and
        /// the filter lists that follow.
        /// </summary>
        private static readonly IList<AssetStringAndType> m_AssetTypeLookup = new ReadOnlyCollection<AssetStringAndType>(new[]
        {
            new AssetStringAndType(".CDT", AssetType.Template),
            new AssetStringAndType(".CPT", AssetType.PhotoObject),
            new AssetStringAndType(".CDR", AssetType.Vector),
            new AssetStringAndType(".PAT", AssetType.VectorPattern),
            new AssetStringAndType(".JPG", AssetType.Photo),
            new AssetStringAndType(".JPEG", AssetType.Photo),
            new AssetStringAndType(".PNG", AssetType.Photo),
            new AssetStringAndType(".BMP", AssetType.Photo),
            new AssetStringAndType(".TIF", AssetType.Photo),
            new AssetStringAndType(".TIFF", AssetType.Photo),
            new AssetStringAndType(".GIF", AssetType.Photo),
            new AssetStringAndType(".ICO", AssetType.Photo),
            new AssetStringAndType(".RAW", AssetType.Photo),
            new AssetStringAndType(".CR2", AssetType.Photo),
            new AssetStringAndType(".NEF", AssetType.Photo),
            new AssetStringAndType(".ORF", AssetType.Photo),
            new AssetStringAndType(".FILL", AssetType.Fill),
        });
        /// <summary>
        /// Set while a thumbnail load is in progress, so repeated reads of Thumbnail do not start a
        /// second STA thread for the same item.
        /// </summary>
        private bool m_bLoadingRealThumb = false;

        /// <summary>
        /// Shared by every instance, so only one thread at a time calls the shell thumbnail
        /// interfaces.
        /// </summary>
        private static object m_IOReadLock = new object();

        /// <summary>
        /// Creates a new item with the given path.
        /// The URI is also the path.
        /// </summary>
        /// <param name="path"></param>
        public FileSystemItem(string path)
        {
            // ProviderItemID and URI both start as the path. The FileName setter keeps them in
            // step after a rename.
            this.ProviderID = SearchProviders.kFileSystemProviderGuid;
            this.ProviderItemID = path;
            this.URI = path;
            this.Metadata = new Dictionary<string, object>();
        }
        ~FileSystemItem()
        {
        }

        #region ISearchResultItem members

        /// <summary>
        /// Gets/sets the GUID of the provider that manages this item.
        /// </summary>
        public virtual Guid ProviderID { get; private set; }

        /// <summary>
        /// Gets/sets the ID of this item
        /// </summary>
        public virtual String ProviderItemID { get; private set; }

        /// <summary>
        /// Gets/sets the description of this item
        /// </summary>
        public virtual String Description { get; private set; }

        /// <summary>
        /// Gets the URL where more information about this asset and its creator can be found
        /// </summary>
        public virtual String WebsiteUrl
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the URL to a small sized thumbnail that is used in list views in portal
        /// </summary>
        public virtual String SmallImageUrl
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the URL to a medium sized thumbnail that is used in list views in AppReady
        /// </summary>
        public virtual String LargeImageUrl
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the URL to a larger thumbnail that is used in thumbnail views in both apps
        /// and preview
        /// </summary>
        public virtual String PreviewImageUrl
        {
            get { return null; }
        }

        /// <summary>
        /// Gets/sets the badge this item has...is used to in AppReady to filter results based
        /// on the badge of the item
        /// </summary>
        public virtual Int32 Badge { get; private set; }

        /// <summary>
        /// Gets/sets whether the item is currently a composition or not
        /// </summary>
        public virtual Boolean IsComp { get; private set; }

        /// <summary>
        /// Get stream for the thumbnail for the item
        /// </summary>
        /// <returns></returns>
        public virtual Stream GetThumbnailStream()
        {
            return null;
        }

        /// <summary>
        /// List of additional properties in dot syntax that do
        /// not have definitions in SearchProviders. For example for an asset this might be
        /// asset.description.
        /// </summary>
        public virtual List<Tuple<string, string>> UnknownAttributes { get; set; }

        /// <summary>
        /// Gets/sets tray that the item belongs to.
        /// This is only set in AppReady.
        /// In PortalPanel all items are assumed to be owned by the local tray.
        /// In AppReady for items owned by remote trays and not a member of Collections, this would be the its Tray ID.
        /// For items owned by remote trays that are members of Collections, this would be the Collection's ID.
        /// </summary>
        public virtual String OwningTray { get; set; }

        /// <summary>
        /// Gets/sets the tray's ID for the item when this item is a member of Collection.
        /// When it is in the element of from the root tray level, this value matches with UniqueID (Item's ID in Library).
        /// This value needed for reporting such as Apply, Unlike, Remove item.
        /// When item is inside Collection, set the item's id (it has another item uniqueID) in Collection.
        /// </summary>
        public virtual Guid OwningTrayItemID { get; set; }

        /// <summary>
        /// Stream for passing item thumbnail to tray.
        /// The thumbnail is only generated when an item has been downloaded, and it often needs to be retrieved
        /// even when the item has been streamed (skipping the default thumbnail process).
        /// For this reason, the thumbnail is created and stored here
        /// </summary>
        public virtual Stream ThumbToSaveToTray { get; set; }

        /// <summary>
        /// Gets the owner's CNID / nickname. Used for Collection item nickname when applying.
        /// null if signed out, non-null empty if not a Cyrofen.net asset.
        /// </summary>
        public virtual string OwnerNickname
        {
            get { return null; }
        }

        /// <summary>
        /// TotalNumberApplies is used for displaying item's number in thumbnail
        /// and as proxy for downloading and downloading_complete call.
        /// </summary>
        public virtual Int32 TotalNumberApplies { get; set; }

        /// <summary>
        /// TotalNumberFavorites is used for displaying item's number in thumbnail
        /// </summary>
        public virtual Int32 TotalNumberFavorites { get; set; }

        /// <summary>
        /// TotalNumberVotes is used for displaying item's number in thumbnail
        /// and as a proxy for rating call.
        /// </summary>
        public virtual Int32 TotalNumberVotes { get; set; }

        /// <summary>
        /// UserVote is used for rating call.
        /// </summary>
        public virtual Int32 UserVote { get; set; }

        /// <summary>
        /// calculates total number of votes based on downloads required for
        /// downloading call.
        /// </summary>
        public virtual void ResetTotalNumberVotes()
        {
        }

        /// <summary>
        /// Gets/Sets an item is favorited by current user
        /// </summary>
        public virtual Boolean IsUserFavorite { get; set; }

        #endregion ISearchResultItem members

        #region Public properties
        /// <summary>
        /// Path to the file or folder.
        /// This can be a file or folder on local disk
        /// or it can be a URI
        /// </summary>
        public virtual String Path
        {
            get { return this.URI; }
            set { this.URI = value; }
        }

        public virtual String URI
        {
            get { return this.m_URI; }
            // Changing the URI clears the cached title, so the next read of Title works it out
            // again from the new path.
            set { this.m_URI = value;
            this.m_Title = null;
            this.NotifyPropertyChanged("Path");
            this.NotifyPropertyChanged("Title");}
        }

        public virtual Boolean IsUNC
        {
            // Reads Path, so it throws when Path is null.
            get { return Path.StartsWith(@"\\"); }
        }

        public Boolean IsRootUNCPath
        {
            // True only for "\\server" with no backslash after the leading pair. "\\server\share"
            // is not a root UNC path.
            get { return IsUNC && Path.IndexOf(@"\", 2) == -1; }
        }

        /// <summary>
        /// If this item represents a shortcut, returns the path to the item to which it points.
        /// If this item does not represent a shortcut, returns the same string as Path
        /// </summary>
        private String TargetPath
        {
            get
            { 
                // An empty or null result means the path is not a shortcut, and the item then uses
                // its own path.
                string ret = FileUtils.GetShortCutTargetPath(this.Path); 
                if (String.IsNullOrEmpty(ret))
                {
                    ret = this.Path;
                }
                return ret;
            }
        }

        /// <summary>
        /// This is the parent folder's identifier, useful when iterating through item results.
        /// For file system paths, this returns a string containing the
        /// parent folder's path.
        /// </summary>
        public string ParentFolderID
        {
            get
            {
                return System.IO.Path.GetDirectoryName(this.Path);
            }
        }

        /// <summary>
        /// Last write time of the file the item points to.
        /// Returns a zero date when the file does not exist.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                string targetPath = TargetPath;
                // A folder, or a missing target, gives DateTime ticks of zero rather than an
                // exception.
                if (!File.Exists(targetPath))
                    return new DateTime(0);
                FileInfo info = new FileInfo(targetPath);
                return info.LastWriteTime;
            }
        }
        /// <summary>
        /// This is the generated UID of this asset if it's
        /// already in the library
        /// </summary>
        public virtual Guid UniqueID
        {
            get
            {
                // Only a non-empty GUID is cached. An item with no zip container, or with an empty
                // stored GUID, opens the container again on every read.
                if (this.m_UniqueID != Guid.Empty)
                    return this.m_UniqueID;
                // Each read of Keywords, Titles and UniqueID opens the container from disk. None
                // of them cache a value apart from a non-empty UniqueID.
                if (ZipContainer.IsZipContainer(TargetPath))
                {
                    try
                    {
                        using (ZipContainer zip = new ZipContainer(TargetPath, ZipFileOpenMode.ReadOnly))
                        {
                            this.m_UniqueID = zip.GetGUIDMetadata(MetadataProperty.Identifier);
                            zip.Close();
                        }
                    }
                    catch (InvalidDataException)
                    {
                        // not a valid zip container
                    }
                }
                return this.m_UniqueID;
            }
        }

        private Guid m_UniqueID = Guid.Empty;

        /// <summary>
        /// Gets/sets the keywords for this container
        /// </summary>
        public MultiLanguageString Keywords
        {
            get
            {
                if (ZipContainer.IsZipContainer(TargetPath))
                {
                    try
                    {
                        using (ZipContainer zip = new ZipContainer(TargetPath, ZipFileOpenMode.ReadOnly))
                        {
                            MultiLanguageString retVal = zip.GetMultiLanguageStringMetadata(MetadataProperty.Keywords);
                            zip.Close();
                            return retVal;
                        }
                    }
                    catch (InvalidDataException)
                    {
                        // not a valid zip container
                    }
                }
                return null;
            }
            // The value is discarded. Setting Keywords only raises the change notification.
            set
            {
                this.NotifyPropertyChanged("Keywords");
            }
        }

        /// <summary>
        /// Gets/sets the titles for this container
        /// </summary>
        public MultiLanguageString Titles
        {
            get
            {
                if (ZipContainer.IsZipContainer(TargetPath))
                {
                    try
                    {
                        using (ZipContainer zip = new ZipContainer(TargetPath, ZipFileOpenMode.ReadOnly))
                        {
                            MultiLanguageString retVal = zip.GetMultiLanguageStringMetadata(MetadataProperty.Title);
                            zip.Close();
                            return retVal;
                        }
                    }
                    catch (InvalidDataException)
                    {
                        // not a valid zip container
                    }
                }
                return null;
            }
            set
            {
                // Fills have titles that must be synchronized,
                // but other assets are much less important
                if (this.AssetType == AssetType.Fill)
                {
                    try
                    {
                        // Opened in Update mode so the title metadata can be rewritten in place.
                        using (ZipContainer zip = new FillContainer(TargetPath, ZipFileOpenMode.ReadWrite))
                        {
                            zip.SetMultiLanguageStringMetadata(MetadataProperty.Title, value);
                            zip.Close();
                        }
                    }
                    catch (InvalidDataException)
                    {
                        // not a valid zip container
                    }
                }
                this.NotifyPropertyChanged("Titles");
            }
        }

        /// <summary>
        /// The title is an alias for the asset that is displayed to the user.
        /// </summary>
        public virtual String Title
        {
            get
            {
                // The title is worked out once and cached until URI changes or Title is set.
                if (null == this.m_Title)
                {
                    if(IsUNC)
                    {
                        // For "\\server\share", Split gives "", "", "server", "share", which is 4
                        // parts, so the share name becomes the title. "\\server\share\dir" gives 5
                        // parts and goes on to the checks below.
                        string[] paraPath = Path.Split('\\');
                        if(paraPath.Length < 5) // need at least: "", "", server name, share name, remaining path
                        {
                            m_Title = System.IO.Path.GetFileName(Path);
                        }
                    }
                    if (this.m_Title == null)
                    {
                        // A font name found here is replaced by the container title or by the
                        // shell display name when either applies. Otherwise it is kept, because
                        // the else branch only fills an empty title.
                        if (FontUtils.IsFontFile(Path))
                        {
                            // font title
                            m_Title = FontUtils.GetFontName(Path);
                        }
                        MultiLanguageString titles = null;
                        // Folders never read container titles, even when the folder path would
                        // pass IsZipContainer.
                        if (!(this is FileSystemFolder) && null != (titles = Titles))
                        {
                            m_Title = titles.GetLangString(AppBoxInfo.GetInstance().AppLangDir);
                        }
                        else if (Directory.Exists(Path))
                        {
                            // The title of a folder is the shell display name.
                            SHFILEINFO shFileInfo = new SHFILEINFO();
                            // SHGetFileInfo returns zero on failure. The title is then left null
                            // and filled from the file name at the end.
                            IntPtr retVal = NativeMethods.SHGetFileInfo(Path, 0, ref shFileInfo, System.Runtime.InteropServices.Marshal.SizeOf(typeof(SHFILEINFO)), SHGFI.SHGFI_DISPLAYNAME);
                            if (IntPtr.Zero != retVal)
                            {
                                this.m_Title = shFileInfo.szDisplayName;
                                // Only for drive roots such as "C:\" are question marks removed
                                // from the shell display name. This read of Title returns the
                                // value just stored in m_Title and does not recurse into the
                                // lookup.
                                if (Path == System.IO.Path.GetPathRoot(Path))
                                {
                                    this.m_Title = this.Title.Replace("?", "");
                                }
                            }
                        }
                        else
                        {
                            if (this.m_Title == null || this.m_Title == "")
                            {
                                var extension = System.IO.Path.GetExtension(Path);
                                // Shortcuts show their name without ".lnk". "Report.docx.lnk"
                                // becomes "Report.docx".
                                if (extension.Equals(@".LNK", StringComparison.InvariantCultureIgnoreCase))
                                    this.m_Title = System.IO.Path.GetFileNameWithoutExtension(Path);
                                else
                                    this.m_Title = System.IO.Path.GetFileName(Path);
                            }
                            // GetFileName returns empty for a path ending in a separator.
                            // DirectoryInfo.Name then gives the last folder name.
                            if (this.m_Title == null || this.m_Title == "")
                            {
                                // Could be a folder with a trailing directory separator ON some Windows
                                // versions (WindowsServer 2008 R2)
                                DirectoryInfo info = new DirectoryInfo(Path);
                                this.m_Title = info.Name.TrimEnd(System.IO.Path.DirectorySeparatorChar);
                            }
                        }
                    }
                    // Last resort. This can still be empty for paths such as "C:\".
                    if (String.IsNullOrEmpty(this.m_Title))
                    {
                        this.m_Title = System.IO.Path.GetFileName(Path);
                    }
                }
                return this.m_Title;
            }
            set
            {
                this.m_Title = value;
                this.NotifyPropertyChanged("Title");
            }
        }

        private String m_Title;

        public virtual AssetType AssetType
        {
            get
            {
                // Only a type assigned through the setter is cached. A type found by lookup is
                // worked out again on every read.
                if (this.m_AssetType != AssetType.Unknown) return this.m_AssetType;

                // Takes the extension of URI, not TargetPath, because resolving a shortcut target
                // is costly. Only ".lnk" paths resolve it.
                var extension = System.IO.Path.GetExtension(this.URI);
                // Don't call GetShortCutTargetPath when its not necessary because it's extremely intensive
                if (extension.Equals(@".LNK", StringComparison.InvariantCultureIgnoreCase))
                {
                    extension = System.IO.Path.GetExtension(TargetPath);
                }

                foreach (var element in m_AssetTypeLookup)
                {
                    if (element.Extension.Equals(extension, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return element.Type;
                    }
                }

                // need to check fonts, when it's a font the extension is
                // not set
                if (FontUtils.IsFontFile(this.URI))
                {
                    return AssetType.Font;
                }

                // Matching in the external filter lists is also case-insensitive. Bitmap formats
                // are checked before vector formats, so an extension in both lists counts as
                // Photo.
                if(FiltersINI.BitmapFormats.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    return AssetType.Photo;
                }

                if (FiltersINI.VectorFormats.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    return AssetType.Vector;
                }
                
                // fall back - we may not know the type yet
                return AssetType.Unknown;
            }
            set
            {
                this.m_AssetType = value;
            }
        }

        public  virtual AssetSubType AssetSubType
        {
            get
            {
                if (this.m_AssetSubType.HasValue) return this.m_AssetSubType.Value;
                // Stored as None before the container is read. A failed or unreadable fill then
                // keeps None and is not read again.
                this.m_AssetSubType = AssetSubType.None;
                if (AssetType == AssetType.Fill)
                {
                    // retrieve extra info from the zip itself
                    try
                    {
                        using (var fill = new FillContainer(TargetPath, ZipFileOpenMode.ReadOnly))
                        {
                            // Any fill type other than these three leaves the subtype as None.
                            switch (fill.Type)
                            {
                                case FillType.bitmapTile:
                                    m_AssetSubType = AssetSubType.BitmapFill;
                                    break;
                                case FillType.vectorTile:
                                    m_AssetSubType = AssetSubType.VectorFill;
                                    break;
                                case FillType.fountain:
                                    m_AssetSubType = AssetSubType.FountainFill;
                                    break;
                            }
                        }
                    }
                    catch (InvalidDataException)
                    {
                        // not a valid zip container
                    }
                }

                return this.m_AssetSubType.Value;
            }
            set
            {
                this.m_AssetSubType = value;
            }
        }

        public virtual String FileName
        {
            get
            {
                // sometime the FileName is empty and we have problem.
                // So in this case we return the title.
                var fileName = System.IO.Path.GetFileName(URI);
                // GetFileName of a path ending in a separator, or of a drive root, is empty. Title
                // is used instead.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Title;
                }
                return fileName;
            }
            set
            {
                // add lnk extension if shortcut
                var extension = System.IO.Path.GetExtension(Path);
                // The caller passes the name without ".lnk". It is added back so a shortcut stays
                // a shortcut after the rename.
                if (extension.Equals(@".LNK", StringComparison.InvariantCultureIgnoreCase))
                    value += ".LNK";

                // Ordinal, case-sensitive comparison, so a change in case alone still goes on to a
                // move.
                if (System.IO.Path.GetFileName(URI) == value)
                {
                    // there is nothing to do here. File names are equal...
                    return;
                }

                var folder = System.IO.Path.GetDirectoryName(Path);
                // GetUniqueName picks the name inside the folder. When the name is taken, the
                // final file name can differ from value.
                var newPath = FileUtils.GetUniqueName(folder, value);
                bool IsRenameComplete = false;
                // When the path is neither a file nor a folder, nothing is moved and Path keeps
                // its old value. File.Move and Directory.Move exceptions reach the caller.
                if (File.Exists(Path))
                {
                    System.IO.File.Move(Path, newPath);
                    IsRenameComplete = true;
                }
                else if (Directory.Exists(Path))
                {
                    System.IO.Directory.Move(Path, newPath);
                    IsRenameComplete = true;
                }

                if (IsRenameComplete)
                {
                    // Setting Path goes through URI, which clears the cached title and raises Path
                    // and Title notifications.
                    Path = newPath;
                    ProviderItemID = Path;

                    // Fills with a non structured name need to update their container
                    if (AssetType == AssetType.Fill)
                    {
                        // Titles is null when the moved file is not a valid container, which then
                        // keeps no title to update. The title is set from value, not from the
                        // unique name actually used.
                        MultiLanguageString titles = Titles;
                        if (titles != null)
                        {
                            titles.SetLangString(AppBoxInfo.GetInstance().AppLangDir, System.IO.Path.GetFileNameWithoutExtension(value));
                            Titles = titles;
                        }
                    }
                }
            }
        }


        public virtual Int64 FileSize
        {
            get
            {
                string targetPath = TargetPath;
                // Returns -1 for folders and for missing targets. OnTransfer passes this value to
                // progress as it is.
                if (!File.Exists(targetPath))
                    return -1;
                FileInfo info = new FileInfo(targetPath);
                return info.Length;
            }
        }
        #endregion

        #region private variables

        /// <summary>
        /// Compared against the item's parent directory ignoring case, as Windows paths are, so
        /// only a trailing separator makes the comparison fail.
        /// </summary>
        private static string kSystemFontFolder = System.IO.Path.Combine(Environment.GetEnvironmentVariable("SystemRoot"), "Fonts");

        /// <summary>
        /// Image from the STA loader. When a real thumbnail is loaded, Thumbnail prefers it over
        /// m_Thumbnail.
        /// </summary>
        private object m_STAThumbnail = null;
        private object m_FullImage = null;

        private object m_Thumbnail = null;

        bool CancelLoadBitmap { get; set; }

        /// <summary>
        /// Gets the thumbnail of the item.
        /// If the real thumbnail has not been loaded, an empty thumbnail is returned
        /// while the real one is loaded on a separate STA thread.
        /// </summary>
        public virtual object Thumbnail
        {
            get
            {
                Logger.Log("Get thumbnail - Start - " + TargetPath);
                // Each read clears an earlier cancel from ClearImageMemory, so a cleared item can
                // load its thumbnail again.
                CancelLoadBitmap = false;
                if (IsRealThumbLoaded)
                {
                    Logger.Log("Get thumbnail - End - " + TargetPath);
                    if (m_STAThumbnail != null)
                        return m_STAThumbnail;
                    return m_Thumbnail;
                }

                // Checked before loading, so an unreachable drive or share returns null without
                // blocking on shell calls.
                if (!IsPathAvailable)
                    return null;

                if (!m_bLoadingRealThumb && !CancelLoadBitmap)
                {
                    string targetPath = TargetPath;
                    m_bLoadingRealThumb = true;
                    // Runs synchronously on the calling thread. m_Thumbnail is set only when a
                    // real image is found.
                    LoadThumbMTA(targetPath);
                    if (m_Thumbnail == null)
                    {
                        // While the placeholder is shown, the STA loader fetches an icon-based
                        // image and raises a Thumbnail change when it is done.
                        BitmapImage emptyThumb = new BitmapImage(new Uri("pack://application:,,,/Providers;component/EmptyThumb.png", UriKind.Absolute));
                        m_bShowingEmptyThumb = true;
                        emptyThumb.Freeze();
                        m_Thumbnail = emptyThumb;
                        if (!CancelLoadBitmap)
                        {
                            Thread thread = new Thread(() => LoadThumbSTA(targetPath));
                            thread.SetApartmentState(ApartmentState.STA);
                            thread.Start();
                        }
                    }
                    // After the MTA path the placeholder has filled m_Thumbnail, so the flag
                    // clears here before the STA thread finishes. A later read can then start
                    // another STA load.
                    if (m_Thumbnail != null || CancelLoadBitmap)
                    {
                        m_bLoadingRealThumb = false;
                    }
                }
                Logger.Log("Get thumbnail - End - " + TargetPath);
                return m_Thumbnail;
            }
        }

        BitmapImage m_TiledPreviewImage = null;

        private bool m_bShowingNoImageThumb = false;

        /// <summary>
        /// Starts true because no image has been loaded yet. Both the MTA and STA loaders clear it.
        /// </summary>
        private bool m_bShowingEmptyThumb = true;

        private bool IsRealThumbLoaded
        {
            get { return m_bRealThumbLoaded; }
            set { m_bRealThumbLoaded = value; }
        }

        public Boolean ShowingNoImageThumb
        {
            get { return m_bShowingNoImageThumb; }
        }

        public Boolean ShowingEmptyThumb
        {
            get { return m_bShowingEmptyThumb; }
        }

        private bool IsPathAvailable
        {
            get
            {
                // Root UNC paths and drive roots count as available without touching the disk.
                if (IsRootUNCPath) return true;
                // Throws on an empty or malformed path. Thumbnail does not catch it.
                var driveRoot = Directory.GetDirectoryRoot(Path);
                if (driveRoot == Path) return true;

                return Directory.Exists(driveRoot) && (File.Exists(Path) || Directory.Exists(Path));
            }
        }

        private void LoadThumbMTA(string targetPath)
        {
            try
            {
                if (CancelLoadBitmap) return;

                // Windows version 6.0 is Vista. Earlier versions have a major version below 6.
                bool isVistaOS = Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0;
                bool isOlderThanVista = Environment.OSVersion.Version.Major < 6;
                // Returns without setting m_Thumbnail, so the caller shows the placeholder and
                // starts the STA loader.
                if ((isOlderThanVista || isVistaOS) && FontUtils.IsFontFile(targetPath))
                {
                    // Windows XP and Windows Vista do not support font thumbnails; the STA loader handles them
                    return;
                }

                // Tried in order: root UNC icon, zip thumbnail, shell thumbnail, then shell icon.
                // The first non-null result wins.
                BitmapSource source = null;

                if (IsRootUNCPath)
                {
                    source = (BitmapSource)LoadRootUNCThumb();
                }

                if (null == source && ZipContainer.IsZipContainer(targetPath))
                {
                    source = (BitmapSource)ReadThumbnailFromZip(targetPath);
                }

                if (null == source)
                {
                    lock (m_IOReadLock)
                    {
                        source = (BitmapSource)LoadThumbFromThumbnailInterfaces(targetPath);
                    }
                }

                if (null == source)
                {
                    // Fall back on Thumbnail Icons
                    source = (BitmapSource)LoadThumbFromIconInterfaces(targetPath);
                }

                if (source != null)
                {
                    // Frozen so the image can be handed to the UI thread from this thread.
                    source.Freeze();
                    SetThumbnailForTray(source);
                    m_Thumbnail = source;
                    m_bShowingEmptyThumb = false;
                    m_bShowingNoImageThumb = false;
                    IsRealThumbLoaded = true;
                }
            }
            catch (System.Exception)
            {
                // error
            }
        }

        private ImageSource LoadThumbFromThumbnailInterfaces(string targetPath)
        {
            if (CancelLoadBitmap)
                return null;

            ImageSource source = null;

            if (Environment.OSVersion.Version.Major >= 6) // Vista or higher
            {
                SIIGBF resize = SIIGBF.SIIGBF_THUMBNAILONLY;
                // for folders, the memory usage is too high.
                if (Directory.Exists(targetPath))
                {
                    // For folders, the first request asks only for an already cached thumbnail.
                    resize |= SIIGBF.SIIGBF_INCACHEONLY;
                }
                source = Shell.GetThumbnailFromIShellItemImageFactory(targetPath, (int)resize);
                // A cached folder thumbnail smaller than 256 on either side is fetched again
                // without the cache-only flag.
                if (Directory.Exists(targetPath) && source != null && (source.Width < 256 || source.Height < 256))
                {
                    resize = SIIGBF.SIIGBF_THUMBNAILONLY;
                    source = Shell.GetThumbnailFromIShellItemImageFactory(targetPath, (int)resize);
                }

                if (CancelLoadBitmap)
                    return null;

                // Font files in the system fonts folder are copied to the temp folder to get a
                // thumbnail. File.Copy throws when a file of that name is already there, and the
                // load then fails.
                if (null == source && string.Equals(System.IO.Path.GetDirectoryName(Path), kSystemFontFolder, StringComparison.OrdinalIgnoreCase))
                {
                    // Copy the file to a local temp path
                    string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(targetPath));
                    File.Copy(targetPath, tempPath);
                    try
                    {
                        source = Shell.GetThumbnailFromIShellItemImageFactory(tempPath, (int)resize);
                    }
                    finally
                    {
                        // Deleted even when the shell call throws, so the next copy finds no
                        // file of that name left behind.
                        File.Delete(tempPath);
                    }
                }

                if (CancelLoadBitmap)
                    return null;

                if (null == source)
                {
                    // For executables, dlls, etc
                    source = Shell.GetThumbnailFromIThumbnailProvider(targetPath);
                }
            }

            if (null == source)
            {
                if (CancelLoadBitmap)
                    return null;
                // This is also the only thumbnail path below Windows version 6.
                source = Shell.GetThumbnailFromIExtractImage(targetPath);
            }

            return source;
        }

        private ImageSource LoadThumbFromIconInterfaces(string targetPath)
        {
            // These asset types get no icon fallback, so without a real thumbnail they end with
            // the STA placeholder or the no-image image.
            if (this.AssetType == AssetType.Template ||
                this.AssetType == AssetType.Vector ||
                this.AssetType == AssetType.PhotoObject ||
                this.AssetType == AssetType.VectorPattern ||
                this.AssetType == AssetType.BitmapPattern)
                return null;

            if (CancelLoadBitmap)
                return null;

            ImageSource source = null;

            if (Environment.OSVersion.Version.Major >= 6)
            {
                // Windows Vista and higher
                source = Shell.GetThumbnailFromIShellItemImageFactory(targetPath, (int)SIIGBF.SIIGBF_ICONONLY);
            }

            if (CancelLoadBitmap)
                return null;

            if (null == source)
            {
                // Fall back on icon for specific folder or generic folder
                var size = Environment.OSVersion.Version.Major >= 6 ? SHIL.SHIL_JUMBO : SHIL.SHIL_EXTRALARGE; 
                var folderIndex = ShellUtils.GetFolderIconIndex(targetPath);
                source = ShellUtils.GetFolderIcon(folderIndex, size);
            }

            return source;
        }

        private void LoadThumbSTA(string targetPath)
        {
            try
            {
                if (CancelLoadBitmap)
                    return;
                m_bShowingEmptyThumb = false;
                m_bShowingNoImageThumb = false;

                BitmapSource source = null;

                // check if the OS is Windows Vista
                if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0 && FontUtils.IsFontFile(Path))
                {
                    source = (BitmapSource)Shell.GetThumbnailFromIShellItemImageFactory(targetPath, (int)SIIGBF.SIIGBF_RESIZETOFIT);
                }
                else
                {
                    source = (BitmapSource)Shell.GetThumbnailFromIExtractIcon(targetPath);
                }

                // Use a no-image fallback
                if (null == source)
                {
                    // The no-image fallback sets m_bShowingNoImageThumb, so the UI can tell it
                    // apart from a real image.
                    source = new BitmapImage(new Uri("pack://application:,,,/Providers;component/NoThumb.png", UriKind.Absolute));
                    m_bShowingNoImageThumb = true;
                }
                source.Freeze();
                // ClearImageMemory can run during the shell calls above; the cleared item then
                // keeps nothing of this load.
                if (!CancelLoadBitmap)
                {
                    SetThumbnailForTray(source);
                    m_STAThumbnail = source;
                    // Set directly, so the next read returns m_STAThumbnail.
                    m_bRealThumbLoaded = true;
                    NotifyPropertyChanged("Thumbnail");
                }
            }
            catch (System.Exception)
            {
                // error
            }
    
            // Runs on every path out of this method, including cancel and failure.
            this.m_bLoadingRealThumb = false;
        }

        public object ReadThumbnailFromZip(string targetPath)
        {
            try
            {
                // Opens TargetPath, not the targetPath argument. The argument is the same value
                // when called from LoadThumbMTA.
                using (ZipContainer zip = new ZipContainer(TargetPath, ZipFileOpenMode.ReadOnly))
                {
                    BitmapImage thumb = null;
                    // A null stream means the container has no thumbnail, and null is returned.
                    using (Stream stream = zip.GetThumbnail(256, 256))
                    {
                        if (stream != null)
                        {
                            thumb = new BitmapImage();
                            thumb.BeginInit();
                            thumb.StreamSource = stream;
                            thumb.DecodePixelWidth = 256;
                            // OnLoad decodes the whole stream before it is disposed, so the image
                            // outlives the stream and the zip.
                            thumb.CacheOption = BitmapCacheOption.OnLoad;
                            thumb.EndInit();
                            thumb.Freeze();
                        }
                    }
                    zip.Close();
                    return thumb;
                }
            }
            catch (InvalidDataException)
            { }
            return null;
        }

        /// <summary>
        /// Gets the tiled preview image for fills.
        /// Other assets, fills that cannot be read and fills with neither a tile nor a thumbnail
        /// return the thumbnail.
        /// </summary>
        public virtual object TiledPreview
        {
            get
            {
                if (this.AssetType == AssetType.Fill)
                {
                    try
                    {
                        // Cached after the first successful read. A read that throws keeps no
                        // cache and falls back to Thumbnail.
                        if (m_TiledPreviewImage == null)
                        {
                            using (FillContainer fill = new FillContainer(TargetPath, ZipFileOpenMode.ReadOnly))
                            {
                                using (Stream stream = fill.GetImageForTiledPreview(400, 200))
                                {
                                    if (stream == null)
                                        return this.Thumbnail;
                                    BitmapImage preview = new BitmapImage();
                                    preview.BeginInit();
                                    preview.StreamSource = stream;
                                    preview.DecodePixelWidth = 400;
                                    preview.CacheOption = BitmapCacheOption.OnLoad;
                                    preview.EndInit();
                                    preview.Freeze();
                                    m_TiledPreviewImage = preview;
                                }
                                fill.Close();
                            }
                        }
                        return m_TiledPreviewImage;
                    }
                    catch (InvalidDataException)
                    {
                        // not a valid zip container
                    }
                    catch (NotSupportedException)
                    {
                        // preview data in no known image format
                    }
                    catch (FileFormatException)
                    {
                        // corrupt preview image data
                    }
                }
                return this.Thumbnail;
            }
        }
        #endregion

        public ImageSource LoadRootUNCThumb()
        {
            CSIDL csidl = CSIDL.CSIDL_DRIVES;
            int folderIndex = ShellUtils.GetFolderIconIndex(csidl);
            return ShellUtils.GetFolderIcon(folderIndex, Environment.OSVersion.Version.Major >= 6 ? SHIL.SHIL_JUMBO : SHIL.SHIL_EXTRALARGE);
        }

        /// <summary>
        /// Gets the composition image.
        /// If the image has not been loaded, it will attempt to load it asynchronously
        /// and return the thumbnail in the interim.
        /// </summary>
        public virtual object Composite
        {
            get
            {
                
                // This getter does not start any background load. FullImage loads synchronously,
                // and non-images fall through to Thumbnail.
                return this.FullImage != null ? this.FullImage : this.Thumbnail;
            }
        }

        /// <summary>
        /// Gets the composition image using a path
        /// </summary>
        public virtual object FullImage
        {
            get
            {
                if (this.m_FullImage == null)
                {
                    try
                    {
                        var targetPath = TargetPath;
                        var extension = System.IO.Path.GetExtension(targetPath);
                        // Only these extensions load as a full image. RAW and camera formats that
                        // count as Photo in the type table return null here.
                        var isImage = ((string.Compare(extension, ".jpg", true) == 0  || string.Compare(extension, ".jpeg", true) == 0 
                            || string.Compare(extension, ".png", true) == 0 || string.Compare(extension, ".bmp", true) == 0
                            || string.Compare(extension, ".tif", true) == 0 || string.Compare(extension, ".tiff", true) == 0
                            || string.Compare(extension, ".gif", true) == 0)
                            || string.Compare(extension, ".ico", true) == 0);

                        //if not an image return
                        if (!isImage)
                        {
                            return null;
                        }
                        // Reading all the bytes first means the decoder keeps no lock on the file
                        // after loading.
                        var data = File.ReadAllBytes(targetPath);
                        var image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = new MemoryStream(data);
                        image.EndInit();
                        image.Freeze();

                        // A second decode is done only for images taller than 900 pixels.
                        // "DecodePixelHeight = 900" with no width keeps the aspect ratio.
                        if (image.PixelHeight > 900)
                        {
                            image = new BitmapImage();
                            image.BeginInit();
                            //set image to no bigger than 900px, downsize the image
                            image.DecodePixelHeight = 900;
                            //we explicitly read the bytes from the file so we don't keep a lock on it
                            image.StreamSource = new MemoryStream(data);
                            image.EndInit();
                            image.Freeze();
                        }

                        this.m_FullImage = image;
                    }
                    catch
                    {
                    }
                }
                return this.m_FullImage;
            }
        }

        /// <summary>
        /// Generate a Thumbnail for Tray to save
        /// Tray only supports jpg format for thumbnail,
        /// so we have to convert the thumbnail instead of passing it directly
        /// </summary>
        public void SetThumbnailForTray(System.Windows.Media.Imaging.BitmapSource bmpSrc)
        {
            // Items with no owning tray never get a tray thumbnail.
            if (OwningTray == null) //only generate Tray thumbnail if it is in the Tree
                return;

            Stream fStream = new MemoryStream();

            // Cannot apply BitmapCacheOption.OnLoad during this time, Jpg encoder is picky.
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            // BitmapSource input is encoded to JPEG, whatever format the source was.
            encoder.Frames.Add(BitmapFrame.Create(bmpSrc));
            encoder.Save(fStream);

            fStream.Position = 0; // reset stream position, otherwise following operation will nullify the fStream object

            ThumbToSaveToTray = fStream;
        }

        public virtual void ClearImageMemory()
        {
            // Stops any load in progress at its next cancel check. The next Thumbnail read clears
            // the flag again.
            CancelLoadBitmap = true;
            this.m_Thumbnail = null;
            this.m_FullImage = null;
            this.m_STAThumbnail = null;
            this.ThumbToSaveToTray = null;
            m_bShowingNoImageThumb = false;
            m_bShowingEmptyThumb = true;
            m_bRealThumbLoaded = false;
            m_TiledPreviewImage = null;

        }

        public virtual void GetProperties(ref ItemProperties props)
        {}

        public virtual bool ModifyProperties(ItemProperties props)
        {
            return false;
        }

        #region ITransferSource Members

        /// <summary>
        /// Called when this source is asked to transfer itself
        /// </summary>
        /// <param name="context">information about the request</param>
        /// <param name="target">the target to which the data should be given</param>
        /// <param name="bMove">whether the source should be deleted after the transfer is completed</param>
        /// <returns>whether the source handled the transfer</returns>
        public virtual bool OnTransfer(ITransferContext context, ITransferTarget target, bool bMove)
        {
            // Returns before any progress report when the transfer has already been cancelled.
            if(context.CancellationPending)
                return false;

            bool retVal = false;
            try
            {
                context.Progress(target, this, 0, 0);
                retVal = target.OnTransferFile(context, this, this.Path);
                // FileSize is -1 for folders and missing files.
                context.Progress(target, this, this.FileSize, this.FileSize);

                // The source is deleted only after the target accepted the file, and never during
                // the preparing pass, nor when it already lives in the target (then no copy was
                // made). File.Delete does not remove a folder.
                if (retVal == true && bMove == true && context.IsPreparing == false && !target.ContainsItem(this))
                {
                    File.Delete(this.Path);
                }
            }
            catch (Exception ex)
            {
                // Every exception, including one from the delete, is reported to the context and
                // the transfer counts as failed.
                context.OnError(ex.Message);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Additional metadata of the item as a key value pair
        /// </summary>
        public virtual Dictionary<string, object> Metadata { get; set; }

        #endregion
    }
}
