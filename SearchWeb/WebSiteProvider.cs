/*
 * Turns web addresses into WebSite scopes and starts WebSiteSearch runs over them. It reports
 * itself available only while the InternetMonitor singleton says there is a connection.
 */
using System;
using System.Drawing.Imaging;
using Cyrofen.Utilities;
using Providers;

namespace SearchWeb
{
    public class WebSiteProvider :
       BaseWebProvider
    {
        public WebSiteProvider()
        {
        }

        public override Guid Guid
        {
            // Builds the same fixed value on every call, so the provider's identity is stable.
            get { return new Guid("bd7340f8-7ec1-401e-a806-356729bd5d0b"); }
        }

        public override bool IsDefaultChecked
        {
            get { return false; }
        }

        public override bool IsLibrary
        {
            get { return false; }
        }

        public override bool CheckAvailability()
        {
            return InternetMonitor.GetInstance().IsInternetConnected;
        }

        public override ISearch NewSearch(Providers.ISearchFolder searchScope)
        {
            return new WebSiteSearch(this, searchScope);
        }

        /// <summary>
        /// A path that FileUtils.IsWebAddress rejects gives null, so the caller gets no scope from
        /// this provider.
        /// </summary>
        public override ISearchFolder GetFolder(string path)
        {
            if (FileUtils.IsWebAddress(path))
            {
                return new WebSite(path);
            }

            return null;
        }
    }
}
