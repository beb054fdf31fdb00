using System;
using System.ComponentModel;
using System.Windows;
using Cyrofen.Utilities;

namespace Providers
{
    /// <summary>
    /// This abstract class represents a view model for an item in search results. It provides basic data binding capabilities. Extend this class
    /// when you have to make additions of your own to the item to satisfy your specific data binding needs. It encapsulates an item of type ISearchResultItem
    /// which is a representation of the object from the underlying provider.
    /// </summary>
    public abstract class ItemViewModel : Cyrofen.Utilities.PropertyChangeNotifier, ISearchResultViewModel
    {

        /// <summary>
        /// Constructs an item view model.
        /// </summary>
        /// <param name="provider">the provider that owns this object</param>
        /// <param name="model">the data item that implements basic functionality needed by all search providers such as thumbnails, image upload, and name and filename</param>
        public ItemViewModel(IProvider provider, ISearchResultItem model)
        {
            Provider = provider;
            m_Model = model;
            // Decided once, from the file name at construction. Folders never count. Later
            // FileName changes do not update this flag.
            m_bIsFontFile = !(model is ISearchFolder) && Cyrofen.Utilities.FontUtils.IsFontFile(model.FileName);
            // Only PropertyChangeNotifier models are listened to. Other INotifyPropertyChanged
            // models raise nothing through this view model.
            PropertyChangeNotifier propertyChangeNotifier = m_Model as PropertyChangeNotifier;
            if (propertyChangeNotifier != null)
            {
                propertyChangeNotifier.PropertyChanged += new PropertyChangedEventHandler(ModelPropertyChanged);
            }
        }

        ~ItemViewModel()
        {
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        protected override void OnDispose()
        {
            // The view model owns a notifying model and disposes it. A model must not be shared
            // between view models, or disposing one breaks the other.
            base.OnDispose();

            PropertyChangeNotifier propertyChangeNotifier = Model as PropertyChangeNotifier;
            if (propertyChangeNotifier != null)
            {
                // A new delegate instance still removes the handler, because delegates compare
                // equal by target and method.
                propertyChangeNotifier.PropertyChanged -= new PropertyChangedEventHandler(ModelPropertyChanged);
                propertyChangeNotifier.Dispose();
            }
        }

        /// <summary>
        /// The provider that owns this result item.
        /// </summary>
        public IProvider Provider
        {
            get;
            private set;
        }

        /// <summary>
        /// The base object that holds the actual item info such as title and type.
        /// </summary>
        public ISearchResultItem Model
        {
            get
            {
                return m_Model;
            }
        }

        /// <summary>
        /// The title to be displayed for this item
        /// </summary>
        public virtual string Title
        {
            get
            {
                // Re-reads the model on every get, so DisplayName follows the model title even
                // when the change arrived without a notification.
                this.DisplayName = this.Model.Title;
                return DisplayName;
            }
            set
            {
                this.Model.Title = value;
                NotifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// The description to be displayed for this item
        /// </summary>
        public string Description
        {
            get
            {
                // The description is hidden whenever the installed icon shows, so the two never
                // appear together.
                if (this.IsInstalledIconVisible)
                    return null;

                return this.Model.Description;
            }
        }

        /// <summary>
        /// Get and set the filename of the item. This can indicate a filename on disk or
        /// a filename of thumbnail image in the thumbnail cache. In case of thumbnail filenames,
        /// this field must be dumped cleanly of special chars before use.
        /// </summary>
        public virtual string FileName
        {
            get
            {
                return this.Model.FileName;
            }
            set
            {
                this.Model.FileName = value;
                NotifyPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// The URI location of the file this item represents, which could be the TargetPath of a ShortCut file or the
        /// Actual path of the ContentDisc or FileSystem Provider.
        /// </summary>
        public string URI
        {
            get
            {
                return this.Model.URI;
            }
            set
            {
                this.Model.URI = value;
                NotifyPropertyChanged("URI");
                // Title is raised as well, so Title bindings re-read after a URI change.
                NotifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// The URI location of the file this item represents. In case, of short cuts (i.e. .lnk files), this field stores that targetpath
        /// of the .lnk file that can be accessed to create an instance of provider such as Local Search provider
        /// </summary>
        public string ShortCutTargetPath
        {
            get;
            protected set;
        }

        /// <summary>
        /// The URI location of the file this item represents. It gets the ShortCutTargetPath, if present and is not null.
        /// Otherwise, defaults to the Model.URI field which contains the URI of the item.
        /// </summary>
        public string TargetPath
        {
            get
            {
                // A non-null shortcut target wins, even when it is an empty string.
                return (this.ShortCutTargetPath != null) ? this.ShortCutTargetPath : this.URI;
            }
        }



        /// <summary>
        /// Gets the thumbnail for this item with necessary data binding.
        /// If its busy loading the image, it shows the busy cog, or the
        /// error if it could not load, etc. We have support the the busy cog
        /// by volunteering the loading of the image (via Model.LoadImage 
        /// in the Thumbnail).If nobody has tried downloading, the thumbnail will return null.
        /// </summary>
        public Object Thumbnail
        {
            get
            {
                if (Model == null)
                    return null;

                Object thumbnail = this.Model.Thumbnail;

                // Every read of Thumbnail re-raises IsBorderVisible. Overrides that depend on the
                // image's load state rely on this.
                NotifyPropertyChanged("IsBorderVisible");
                return thumbnail;
            }
        }

        /// <summary>
        /// Gets the image for this item in a composite view with necessary data binding
        /// </summary>
        public Object Composite
        {
            get
            {
                return this.Model.Composite;
            }
        }

        /// <summary>
        /// Gets the tiled preview of an item
        /// </summary>
        public Object TiledPreview
        {
            get
            {
                return this.Model.TiledPreview;
            }
        }

        /// <summary>
        /// Indicates whether the composite image for this item is available to be displayed.
        /// </summary>
        public virtual bool IsCompositeAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the full-size image for this item (for example for the lightbox UI).
        /// </summary>
        public Object FullImage
        {
            get
            {
                return this.Model.FullImage;
            }
        }

        /// <summary>
        /// Indicates whether the item is in rename edit state
        /// </summary>
        public bool IsRenaming
        {
            get
            {
                return m_IsRenaming;
            }
            set
            {
                m_IsRenaming = value;
                NotifyPropertyChanged("IsRenaming");
            }
        }

        /// <summary>
        /// Indicates whether the item has been "cut" - in which state, it should be shown faded.
        /// </summary>
        public bool IsBeingCut
        {
            get
            {
                return m_IsBeingCut;
            }
            set
            {
                m_IsBeingCut = value;

                NotifyPropertyChanged("IsBeingCut");
            }
        }


        /// <summary>
        /// Determines whether the item is visible. Clears the memory cache of
        /// the item if it is not to be shown. If shown, it does nothing so that
        /// an implementor can always bump the priority up and download
        /// only if needed.
        /// </summary>
        public Visibility Visible
        {
            get
            {
                return m_Visibility;
            }
            set
            {
                m_Visibility = value;
                // Hidden and Collapsed both drop the image memory. Setting Visible does nothing,
                // and no notification is raised either way.
                if (m_Visibility != Visibility.Visible)
                {
                    Model.ClearImageMemory();
                }
            }
        }

        /// <summary>
        /// Indicates whether the border of the thumbnail should be visible or not. 
        /// There are cases when the border image and the theme are the same. In such cases, we should not
        /// show the border until the image has been downloaded.
        /// </summary>
        public virtual bool IsBorderVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates whether the item can be navigated to. Used to filter navigation options on the UI
        /// </summary>
        public virtual bool CanNavigateTo
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Indicates whether the item can be dragged
        /// </summary>
        public virtual bool IsDraggable
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Gets or sets the ISearchResultViewModel corresponding to the SearchControllerItem. When non-null, should be used for the UI.
        /// </summary>
        public ISearchResultViewModel ItemForSCI
        {
            get
            {
                // Never returns null. Without an assigned item it falls back to this view model.
                return m_ItemForSCI != null ? m_ItemForSCI : this;
            }
            set
            {
                m_ItemForSCI = value;
            }
        }

        /// <summary>
        /// Font change notification
        /// </summary>
        public void NotifyFontChange()
        {
            // Only items that were font files at construction raise these notifications.
            if (m_bIsFontFile)
            {
                NotifyPropertyChanged("Description");
                NotifyPropertyChanged("IsInstalledIconVisible");
            }
        }

        /// <summary>
        /// Indicates whether the Installed icon can be shown in a search result for a font search result or not
        /// </summary>
        public bool IsInstalledIconVisible
        {
            get
            {
                if (this.Model is ISearchFolder)
                    return false;
                // Navigable items are checked by URI. Others are checked by the download file name
                // derived from FileName.
                string sFileNameToCheck = CanNavigateTo ? this.Model.URI : FileUtils.DownloadContentFileName(this.Model.FileName);

                // The installed check runs only for font files, because && stops at the first
                // false.
                return FontUtils.IsFontFile(sFileNameToCheck) && FontUtils.IsFontFileInstalled(sFileNameToCheck);
            }
        }

        /// <summary>
        /// Clears the memory cache of the result item model and raises appropriate notifications
        /// so that the image will be reloaded again.
        /// </summary>
        public void UpdateThumbnail()
        {
            // The cache is cleared before notifying, so the re-read of Thumbnail starts a fresh
            // load.
            m_Model.ClearImageMemory();
            NotifyPropertyChanged("Thumbnail");
            NotifyPropertyChanged("IsBorderVisible");
        }

        /// <summary>
        /// Propagate the notification from the model to the UI
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three names are forwarded. LargeImageUrl surfaces as Composite.
            if (e.PropertyName == "Title")
            {
                NotifyPropertyChanged("Title");
            }

            if (e.PropertyName == "Thumbnail")
            {
                NotifyPropertyChanged("Thumbnail");
            }

            if (e.PropertyName == "LargeImageUrl")
            {
                NotifyPropertyChanged("Composite");
            }
        }

        #region Public members



        public virtual bool AllowModification
        {
            get
            {
                // Requires a non-null Provider, as do the other Provider-backed flags below.
                return Provider.AllowItemsModification;
            }
        }

        public virtual bool CanListProperties
        {
            get
            {
                return Provider.AllowListingItemProperties;
            }
        }

        /// <summary>
        /// Returns a value indicating whether the item can be added to Favorites.
        /// </summary>
        public virtual bool CanAddToFavorites
        {
            get
            {
                // Only folders can be added to Favorites, and only when the provider allows it.
                return Provider.AllowAddingItemsToFavorites && (Model is ISearchFolder);
            }
        }

        /// <summary>
        /// An item has special Action popup buttons if its provider supports action popups.
        /// </summary>
        public virtual bool SupportsActionPopup
        {
            get
            {
                return Provider.SupportsActionPopup;
            }
        }


        /// <summary>
        /// URI progress notification. Receives the position and total length
        /// in bytes downloaded so far and updates the Progress, which can be used
        /// to show the progress bar while downloading.
        /// </summary>
        public virtual bool ProgressCallback(System.Int64 position, System.Int64 total)
        {
            // A zero or negative total changes nothing and returns false.
            if (total > 0)
            {
                // Rounds up, so any progress shows at least 1. For example, 1 of 3 bytes gives 34,
                // and 512 of 2048 gives 25. The value is not clamped: a position beyond total
                // gives more than 100.
                Progress = (int)Math.Ceiling((decimal)(position * 100) / total);
                // The Progress setter raises nothing, so this call is what updates the bindings.
                NotifyPropertyChanged("Progress");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used for showing progress after download asyncronously. 
        /// </summary>
        public virtual int Progress
        {
            get
            {
                return m_Progress;
            }
            set
            {
                // Raises no notification. Callers that set Progress directly must notify
                // themselves.
                m_Progress = value;
            }
        }


        #endregion //Public members

        private ISearchResultItem m_Model;
        private bool m_IsRenaming = false;
        private bool m_IsBeingCut = false;
        private Visibility m_Visibility = Visibility.Visible;
        private ISearchResultViewModel m_ItemForSCI = null;
        private int m_Progress = 0;
        private bool m_bIsFontFile = false;
    }
}
