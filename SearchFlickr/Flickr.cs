/*
 * Plugs Flickr photo search into the host's provider framework through Flickr's XML-RPC API. A
 * proxy interface maps two remote methods, an echo call and a photo search, each returning an XML
 * string that the callers parse. The provider class supplies fixed display metadata, checks
 * availability with the echo call, and hands out one search object per request, passing itself in.
 * That search object runs on a background worker, asks for result pages in turn and turns each
 * returned photo element into a view model added to the shared result list.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.IO;
using System.Xml;
using CookComputing.XmlRpc;
using Providers;
using Providers.Helpers;

namespace SearchFlickr
{
    //////////////////////////////////////////////////////////////////////////
    [XmlRpcUrl("https://api.flickr.com/services/xmlrpc/")]
    public interface FlickrProxy : IXmlRpcProxy
    {
        /// <summary>
        /// With StructParams the arguments travel as one named struct, so the parameter names here
        /// are the field names the service receives.
        /// </summary>
        [XmlRpcMethod("flickr.test.echo", StructParams = true)]
        string Test(string api_key);
        /// <summary>
        /// The reply is an XML document as text, with a photos element carrying a total attribute
        /// and one photo element per hit.
        /// </summary>
        [XmlRpcMethod("flickr.photos.search", StructParams = true)]
        string Search(string api_key, string text, int page, int per_page, string license, string extras);
    }

    [SearchProvider]
    public class Flickr : BaseWebProvider
    {
        //////////////////////////////////////////////////////////////////////////
        public Flickr()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        public override string Title { get { return @"Flickr"; } }
        /// <summary>
        /// Returned as it stands; the value differs from the title.
        /// </summary>
        public override string FeatureID { get { return @"Flickr2"; } }
        /// <summary>
        /// Built anew on every read but always the same value, so the provider keeps one identity.
        /// </summary>
        public override Guid Guid { get { return new Guid("f45c75c7-9ffb-464f-8402-3847f4be49c4"); } }
        public override bool IsDefaultChecked { get { return false; } }

        //////////////////////////////////////////////////////////////////////////
        public override Uri Icon
        {
            get{ return new Uri(@"pack://application:,,,/SearchFlickr;component/FlickrIcon.ico", UriKind.Absolute); }
        }

        //////////////////////////////////////////////////////////////////////////
        public override Uri Logo
        {
            get { return new Uri(@"pack://application:,,,/SearchFlickr;component/FlickrLogoUnofficial.png", UriKind.Absolute); }
        }

        //////////////////////////////////////////////////////////////////////////
        public override Uri DefaultContentBadge
        {
            get { return new Uri(@"pack://application:,,,/SearchFlickr;component/generic-content-badge.ico", UriKind.Absolute); }
        }

        //////////////////////////////////////////////////////////////////////////
        public override bool CanInvert
        {
            get { return true; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override string LandingPageTitle
        {
            get { return Resources.PoweredByFlickr; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override string LandingPageShortText
        {
            get { return Resources.ShortText; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override string LandingPageLongText
        {
            get { return Resources.LongText; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override string LandingPageUnavailableTooltip
        {
            // Null means no tooltip text is supplied for the unavailable state.
            get { return null; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override string TradeMarkSymbol
        {
            get { return @"®"; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override string WebSite
        {
            // The current Language is appended on every read, so the target follows a language
            // change.
            get { return @"http://redirect.vendor.example/redirect?_redirect=command&function=flickr&subfunction=splash&app=connect&lang=" + Language; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override string TermsOfUse
        {
            get { return @"http://redirect.vendor.example/redirect?_redirect=command&function=flickr&subfunction=tou&app=connect&lang=" + Language; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override bool RequiresActivation
        {
            get { return false; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override ISearch NewSearch(ISearchFolder searchScope)
        {
            // The search scope is ignored; every search gets a fresh object tied to this provider.
            return new FlickrSearch(this);
        }

        //////////////////////////////////////////////////////////////////////////
        public override bool CheckAvailability()
        {
            // Without a connection the method returns false straight away and makes no remote
            // call.
            if (Cyrofen.Utilities.InternetMonitor.GetInstance().IsInternetConnected)
            {
                FlickrProxy Proxy = (FlickrProxy)XmlRpcProxyGen.Create(typeof(FlickrProxy));

                try
                {
                    // The echo call returns the request arguments as XML, so a reachable service
                    // echoes back the key that was sent.
                    string sRet = Proxy.Test("YOUR_FLICKR_API_KEY");

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(sRet);
                    XmlNode apiNode = doc.SelectSingleNode("//api_key");
                    // True only when an api_key element exists and its text equals the key sent;
                    // any other reply falls through to false.
                    if (apiNode != null && apiNode.InnerText == "YOUR_FLICKR_API_KEY")
                        return true;
                }
                catch (XmlRpcFaultException)
                {
                    // Faults and transport errors are only logged and end in false; an
                    // XmlException from LoadXml is not caught here and reaches the caller.
                    Debug.WriteLine("Exception checking for provider availability: XmlRpcFaultException");
                }
                catch (CookComputing.XmlRpc.XmlRpcException)
                {
                    Debug.WriteLine("Exception checking for provider availability: XmlRpcException");
                }
                catch (System.Net.WebException)
                {
                    Debug.WriteLine("Exception checking for provider availability: WebException");
                }
            }
            return false;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public class FlickrSearch : ThreadedSearch
    {
        //////////////////////////////////////////////////////////////////////////
        // private member variables
        Uri m_LogoURI = new Uri(@"pack://application:,,,/SearchFlickr;component/FlickrLogoUnofficial.png", UriKind.Absolute);
        /// <summary>
        /// Backing field for the Provider property, set once in the constructor.
        /// </summary>
        private IProvider _Provider;

        /// <summary>
        /// Kept across OnSearch calls and advanced after each request, so a later call continues
        /// with the next page instead of page 1.
        /// </summary>
        private int m_nNextPageToLoad;

        //////////////////////////////////////////////////////////////////////////
        // constructor
        public FlickrSearch(IProvider provider)
        {
            // Each WebItem and view model built later is tied to this provider.
            Provider = provider;
            SupportsPaging = true;
            m_nNextPageToLoad = 1;
        }

        //////////////////////////////////////////////////////////////////////////
        // destructor
        ~FlickrSearch()
        {
        }

        //////////////////////////////////////////////////////////////////////////
        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            // Only image results are produced; a filter without images ends the search with
            // Progress untouched.
            if (!AssetFilterList.Contains(AssetType.Image)) return;
            if (CancellationPending) return;

            FlickrProxy Proxy = (FlickrProxy)XmlRpcProxyGen.Create(typeof(FlickrProxy));
            try
            {
                // Tokens are joined with a trailing space after each, e.g. "red" and "car" give
                // "red car ".
                string searchString = "";
                foreach (string token in Tokens)
                    searchString += token + " ";

                // No tokens means no request, and the method returns before Progress is set.
                if (searchString=="") return;

                Progress = 20;

                int numResTotal = 0;
                int numResRequested = 0;

                do
                {
                    // The page number is used and then incremented; the page size equals
                    // MaxNumResultsToGet, and extras asks for the owner and URL attributes read
                    // below.
                    string sRet = Proxy.Search("YOUR_FLICKR_API_KEY", searchString, m_nNextPageToLoad++, MaxNumResultsToGet, "3,6,7", "license,owner_name,url_t,url_s,url_m,url_o");

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(sRet);
                    XmlNode photosNode = doc.SelectSingleNode("//photos");
                    int totalPhotos = Convert.ToInt32(photosNode.Attributes["total"].Value);

                    // If there are no more results to find early out
                    if (totalPhotos <= 0)
                        break;

                    // Updated from every page, so it follows the latest total the service reports.
                    TotalNumberResultsAvail = totalPhotos;

                    // A page without photos has no more to give, whatever the total says: early out
                    if (doc.SelectNodes("//photo").Count == 0)
                        break;

                    // What is still missing from the total, capped at one page: with total 250,
                    // page size 100 and 100 results already held, this is min(150, 100) = 100.
                    numResRequested = Math.Min(TotalNumberResultsAvail - Results.Count, MaxNumResultsToGet);
                    foreach (XmlNode photoNode in doc.SelectNodes("//photo"))
                    {
                        // Leaves the current page; the check after the loop then stops further
                        // pages.
                        if (CancellationPending) break;

                        string sTitle = photoNode.Attributes["title"].Value;
                        string sMediaID = photoNode.Attributes["id"].Value;

                        string sThumbURL = "";
                        // Attribute presence is tested first because absent size variants are
                        // simply left out of the photo element; the thumbnail prefers url_t, then
                        // url_s, else stays empty.
                        if (photoNode.SelectSingleNode("@url_t") != null)
                        {
                            sThumbURL = photoNode.Attributes["url_t"].Value;
                        }
                        else if (photoNode.SelectSingleNode("@url_s") != null)
                        {
                            sThumbURL = photoNode.Attributes["url_s"].Value;
                        }

                        string mediumSizedUrl = sThumbURL;
                        // The main image prefers url_m, then url_o, and otherwise reuses the
                        // thumbnail URL.
                        if (photoNode.SelectSingleNode("@url_m") != null)
                        {
                            mediumSizedUrl = photoNode.Attributes["url_m"].Value;
                        }
                        else if (photoNode.SelectSingleNode("@url_o") != null)
                        {
                            mediumSizedUrl = photoNode.Attributes["url_o"].Value;
                        }

                        string overlayUrl = mediumSizedUrl;

                        // With an owner the overlay points at the photo's page on flickr.com;
                        // without one it falls back to the image URL.
                        if (photoNode.SelectSingleNode("@owner") != null)
                        {
                            string sOwner = photoNode.Attributes["owner"].Value;
                            overlayUrl = @"http://www.flickr.com/photos/" + sOwner + "/" + sMediaID;
                        }

                        // The last path segment of the main image URL serves as the file name.
                        string sFilename = Path.GetFileName(mediumSizedUrl);

                        WebItem item = new WebItem(Provider, sMediaID, sTitle, AssetType.Image, null, overlayUrl, mediumSizedUrl, sThumbURL, sFilename, true, 0);

                        WebItemViewModel itemViewModel = new WebItemViewModel(Provider, item);
                        // Same image the provider reports as its Logo.
                        itemViewModel.Logo = m_LogoURI;

                        Results.Add(itemViewModel);
                        numResTotal++;
                    }

                    // Each page adds 20 / numResRequested * 100 points: 100 requested adds 20, 50
                    // requested adds 40.
                    Progress += 20.0 / numResRequested * 100.0;

                    // numResTotal counts across pages in this call, so a short page triggers
                    // another request until it reaches numResRequested.
                    if (CancellationPending) break;
                }
                while (numResTotal < numResRequested);
            }
            catch (XmlRpcFaultException)
            {
            }
            catch (XmlRpcException)
            {
            }

            // Progress ends at 100 after the request loop, also after an XML-RPC fault, a cancel or an early
            // break; the returns above and other exceptions leave it as it is.
            Progress = 100;
        }

        //////////////////////////////////////////////////////////////////////////
        public IProvider Provider
        {
            // Read-only to callers; only the constructor assigns it.
            get { return _Provider; }
            private set { _Provider = value; }
        }

        //////////////////////////////////////////////////////////////////////////
        public override bool SupportsFilenameWildcards
        {
            // Wildcards in the tokens are not interpreted; they are sent as typed in the search
            // text.
            get { return false;  }
        }
    }
}
