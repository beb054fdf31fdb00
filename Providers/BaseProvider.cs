using System;
using Cyrofen.Utilities;

namespace Providers
{
    /// <summary>
    /// Base of the plug-in providers. Subclasses override what they offer; the rest keeps these defaults.
    /// </summary>
    public abstract class BaseProvider : PropertyChangeNotifier, IProvider
    {
        /// <summary>
        /// Cached result of CheckAvailability; null until IsAvailable is read, or after a subclass resets it.
        /// </summary>
        protected bool? m_IsAvailable = null;

        /// <summary>
        /// Points the provider at the location of its content. Returns whether a usable root was set.
        /// </summary>
        public virtual bool InitializeRootPath(string path)
        {
            return false;
        }

        public virtual string Title
        {
            get { return null; }
        }

        public abstract Guid Guid { get; }

        public string Language { get; set; }

        public virtual bool IsDefaultChecked
        {
            get { return false; }
        }

        public virtual bool IsLibrary
        {
            get { return false; }
        }

        public virtual bool IsRegisterable
        {
            get { return true; }
        }

        public virtual bool IsAlwaysVisible { get; set; }

        public virtual bool AllowItemsModification
        {
            get { return false; }
        }

        public virtual bool AllowListingItemProperties
        {
            get { return false; }
        }

        public virtual bool AllowAddingItemsToFavorites
        {
            get { return false; }
        }

        public virtual bool SupportsActionPopup
        {
            get { return false; }
        }

        /// <summary>
        /// Pack URI of the provider icon.
        /// </summary>
        public virtual Uri Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Pack URI of the provider logo (placeholder content of the UI).
        /// </summary>
        public virtual Uri Logo
        {
            get { return null; }
        }

        public virtual string LandingPageTitle
        {
            get { return Title; }
        }

        public virtual string LandingPageShortText
        {
            get { return null; }
        }

        public virtual string LandingPageLongText
        {
            get { return null; }
        }

        public virtual string LandingPageUnavailableTooltip
        {
            get { return null; }
        }

        public virtual string TermsOfUse
        {
            get { return null; }
        }

        public virtual bool SupportsChildFolders
        {
            get { return false; }
        }

        public virtual ISearchFolder RootFolder { get; protected set; }

        /// <summary>
        /// The badge shown on items of this provider (an image or its pack URI); null for none.
        /// </summary>
        public virtual object Badge(int badgeIndex)
        {
            return null;
        }

        /// <summary>
        /// Whether the provider can be used now. The first read runs CheckAvailability and keeps its answer
        /// until the value is set or m_IsAvailable is reset.
        /// </summary>
        public virtual bool IsAvailable
        {
            get
            {
                if (m_IsAvailable == null)
                {
                    m_IsAvailable = CheckAvailability();
                }
                return m_IsAvailable.Value;
            }
            set
            {
                m_IsAvailable = value;
                NotifyPropertyChanged("IsAvailable");
            }
        }

        public virtual bool CheckAvailability()
        {
            return true;
        }

        public abstract ISearch NewSearch(ISearchFolder searchScope);

        /// <summary>
        /// Hands on to NewSearch(searchScope); bSearching does not change the search here.
        /// </summary>
        public virtual ISearch NewSearch(ISearchFolder searchScope, bool bSearching)
        {
            return NewSearch(searchScope);
        }

        public virtual ISearchFolder GetFolder(string path)
        {
            return null;
        }
    }
}
