using System;
using System.Collections.Generic;

namespace Providers
{
    /// <summary>
    /// Base of the providers whose content lives on the web. They are libraries unless they say otherwise.
    /// </summary>
    public abstract class BaseWebProvider : BaseProvider
    {
        /// <summary>
        /// The feature name the host uses for this provider.
        /// </summary>
        public virtual string FeatureID
        {
            get { return null; }
        }

        /// <summary>
        /// Pack URI of the badge shown on items of this provider.
        /// </summary>
        public virtual Uri DefaultContentBadge
        {
            get { return null; }
        }

        public virtual bool CanInvert
        {
            get { return false; }
        }

        public virtual string TradeMarkSymbol
        {
            get { return null; }
        }

        /// <summary>
        /// Address of the provider's web site.
        /// </summary>
        public virtual string WebSite
        {
            get { return null; }
        }

        public virtual bool RequiresActivation
        {
            get { return false; }
        }

        public override bool IsLibrary
        {
            get { return true; }
        }

        /// <summary>
        /// Whether the user can remove this library.
        /// </summary>
        public virtual bool IsRevokeable
        {
            get { return true; }
        }

        public virtual bool SupportsFavorites
        {
            get { return false; }
        }

        public virtual bool SupportsRating
        {
            get { return false; }
        }

        public virtual bool SupportsHide
        {
            get { return false; }
        }

        public virtual bool SupportsEditProperties
        {
            get { return false; }
        }

        public virtual bool SupportsDownloading
        {
            get { return false; }
        }

        public virtual bool SupportsTotalUsageCounts
        {
            get { return false; }
        }

        public virtual bool SupportsSorting
        {
            get { return false; }
        }

        public virtual bool ShowProgressDialog
        {
            get { return false; }
        }

        /// <summary>
        /// Names of the content filters the user can choose from; DisplayContentIndex is the chosen one.
        /// </summary>
        public virtual string[] SupportedDisplayOptions
        {
            get { return null; }
        }

        /// <summary>
        /// Index into SupportedDisplayOptions; 0 shows all content.
        /// </summary>
        public int DisplayContentIndex { get; set; }

        public virtual ISignInController SignInController { get; set; }

        /// <summary>
        /// Every item carries the default content badge.
        /// </summary>
        public override object Badge(int badgeIndex)
        {
            return DefaultContentBadge;
        }

        /// <summary>
        /// Whether a download of this asset type is refused (and, with bAutoWarn, the user told so).
        /// </summary>
        public virtual bool RejectDownloadRequestAndWarn(AssetType assetType, bool bAutoWarn = true)
        {
            return false;
        }

        /// <summary>
        /// Local copy of the item for cut, copy and drag; null when the provider keeps none.
        /// With bQuery only the path is answered, nothing is downloaded.
        /// </summary>
        public virtual string GetLocalPath(ISearchResultViewModel item, bool bQuery, Func<long, long, bool> progressCallback = null)
        {
            return null;
        }

        /// <summary>
        /// Makes local copies of all items; false when the provider keeps none.
        /// </summary>
        public virtual bool GetLocalPaths(SearchList<ISearchResultViewModel> items)
        {
            return false;
        }

        /// <summary>
        /// Rebuilds a result of this provider from stored attributes (favorites, trays) as a web item.
        /// </summary>
        public virtual ISearchResultViewModel ConstructItem(string providerItemID, string name, AssetType assetType, string description,
                                                           string websiteUrl, string badgeId, bool bIsComp, string smallImageUrl, string largeImageUrl,
                                                           List<Tuple<string, string>> unknownAttributes)
        {
            int badgeIndex = string.IsNullOrEmpty(badgeId) ? 0 : Convert.ToInt32(badgeId);
            WebItem item = new WebItem(this, providerItemID, name, assetType, description, websiteUrl, largeImageUrl, smallImageUrl,
                                       System.IO.Path.GetFileName(largeImageUrl), bIsComp, badgeIndex);
            item.UnknownAttributes = unknownAttributes;
            return new WebItemViewModel(this, item);
        }
    }
}
