/*
 * Collects image links from one web page. OnSearch downloads the raw HTML and starts an STA thread
 * that renders the page in a WebBrowser to capture the body after scripts run. It scans the raw
 * HTML while that thread works. It then waits up to ten seconds for the rendered copy and scans
 * that too. Both scans share one list of added URLs, so an image present in both appears once. The
 * two threads communicate only through m_FullHTML and m_bReadFullHTMLComplete.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Providers;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Cyrofen.Utilities;
using Providers.Helpers;
using System.Threading;

namespace SearchWeb
{
    public class WebSiteSearch :
         ThreadedSearch
    {
        public WebSiteSearch(IProvider provider, ISearchFolder searchScope)
        {
            this.Provider = provider;
            // new Uri throws here if the scope's path is not an absolute address.
            m_Url = new Uri(searchScope.Path);
            this.Keywords = searchScope.Path;
        }

        private Uri m_Url;
        private string m_FullHTML; //HTML after JavaScripts are executed
        /// <summary>
        /// Set by the rendering thread when it finishes, whether or not capture succeeded; OnSearch
        /// polls it.
        /// </summary>
        private bool m_bReadFullHTMLComplete;

        public override void OnSearch(object sender, DoWorkEventArgs e)
        {
            // Only image results are produced, so the search does nothing unless images are among
            // the requested asset types.
            if (!this.AssetFilterList.Contains(AssetType.Images))
                return;
            if (this.CancellationPending)
                return;

            //Open HTML
            string strHTML = "";
            try
            {
                WebRequest objWebRequest = WebRequest.Create(m_Url);
                using (WebResponse objWebResponse = objWebRequest.GetResponse())
                using (StreamReader objStreamReader = new StreamReader(objWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    strHTML = objStreamReader.ReadToEnd();
                }
            }
            catch (System.Exception)
            {
                // Any failure to fetch or read the page ends the search with no results, and
                // Progress is never set to 100.
                return;
            }

            //Load HTML and execute JavaScripts
            m_bReadFullHTMLComplete = false;
            Thread t = new Thread(new ThreadStart(() =>
            {
                LoadHTML();
            }));
            // The WebBrowser control must be created on a single-threaded apartment thread.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();

            List<string> urlsAdded = new List<string>();

            //Search from original HTML
            this.SearchHtml(strHTML, urlsAdded);

            //Search from JavasScript-executed HTML
            int iStartTime = Environment.TickCount;
            // Busy-waits until the renderer signals completion or 10000 ms pass. LoadHTML gives up
            // loading after 5000 ms, so it normally signals within the limit.
            while (!m_bReadFullHTMLComplete && Environment.TickCount - iStartTime <= 10000)
            {
            }

            // Null when rendering failed, was canceled, or the renderer had not set it in time.
            if (m_FullHTML != null)                
                this.SearchHtml(m_FullHTML, urlsAdded);
            
            this.Progress = 100;
        }

        /// <summary>
        /// Runs on its own thread and pumps messages with Application.DoEvents so navigation can
        /// progress. It polls ReadyState until the page is Complete, or stops the browser after
        /// 5000 ms.
        /// </summary>
        private void LoadHTML()
        {
            WebBrowser b = new WebBrowser();
            try
            {
                b.Navigate(m_Url);
                int iStartTime = Environment.TickCount;
                while (true)
                {
                    Application.DoEvents();
                    if (Environment.TickCount - iStartTime > 5000)
                    {
                        b.Stop();
                        break;
                    }
                    if (b.ReadyState == WebBrowserReadyState.Complete)
                        break;
                }
                // A document with this title is not captured, leaving m_FullHTML unchanged.
                if (b.Document.Title != "Navigation Canceled")
                { 
                    m_FullHTML = b.Document.Body.InnerHtml;
                }
            }
            catch(System.Exception)
            {
            }

            b.Dispose();
            // Set last, after disposal, and reached even when an exception was swallowed, so the
            // waiting loop in OnSearch is released.
            m_bReadFullHTMLComplete = true;
        }

        /// <summary>
        /// Scans the HTML for img tags, turns each usable image address into a result, and records
        /// it in urlsAdded. The per-call cap means each of the two calls can add up to
        /// MaxNumResultsToGet items.
        /// </summary>
        private void SearchHtml(string strHTML, List<string> urlsAdded)
        {
            // Non-greedy match takes each img tag up to its first '>', across line breaks.
            Regex regImg = new Regex(@"<img.*?>", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match imageTag = regImg.Match(strHTML);

            int instanceCount = 0;

            while (imageTag.Success && instanceCount < MaxNumResultsToGet)
            {
                if (this.CancellationPending)
                    return;

                try
                {
                    // Splitting on double quotes puts each attribute value right after the piece
                    // ending in its name. For example, <img src="a.png" alt="Cat"> gives "<img
                    // src=", "a.png", " alt=", "Cat" and ">". Only double-quoted values are read
                    // this way.
                    string[] splits = imageTag.ToString().Split('"');
                    string strTitle = "";
                    string strName = "";
                    string strImageURL = "";
                    string strThumbURL = "";
                    string strClass = "";
                    string strID = "";
                    string strWidth = "";
                    string strHeight = "";
                    for (var s = 0; s < splits.Length; s++)
                    {
                        // Matching uses EndsWith, so a name such as data-src= also matches src=,
                        // and a later match overwrites an earlier one.
                        if (splits[s].EndsWith("alt=") && s + 1 < splits.Length)
                        {
                            strTitle = splits[s + 1];
                        }
                        else if (splits[s].EndsWith("class=") && s + 1 < splits.Length)
                        {
                            strClass = splits[s + 1];
                        }
                        else if (splits[s].EndsWith("id=") && s + 1 < splits.Length)
                        {
                            strID = splits[s + 1];
                        }
                        else
                        if (splits[s].EndsWith("src=") && s + 1 < splits.Length)
                        {
                            if (FileUtils.IsWebAddress(splits[s + 1]))
                            {
                                strImageURL = splits[s + 1];
                            }
                            else
                            {
                                // Protocol-relative addresses get the page's scheme.
                                if (splits[s + 1].StartsWith("//"))
                                {
                                    strImageURL = m_Url.Scheme + ":" + splits[s + 1];
                                }
                                else
                                {
                                    try
                                    {
                                        Uri relativePath = new Uri(m_Url, splits[s + 1]);
                                        strImageURL = relativePath.ToString();
                                    }
                                    catch (System.Exception)
                                    { }

                                }
                            }
                        }
                        else
                        if (splits[s].EndsWith("thumb=") && s + 1 < splits.Length)
                        {
                            if (FileUtils.IsWebAddress(splits[s + 1]))
                            {
                                strThumbURL = splits[s + 1];
                            }
                            else
                            {
                                if (splits[s + 1].StartsWith("//"))
                                {
                                    strThumbURL = m_Url.Scheme + ":" + splits[s + 1];
                                }
                                else
                                {
                                    try
                                    {
                                        Uri relativePath = new Uri(m_Url, splits[s + 1]);
                                        strThumbURL = relativePath.ToString();
                                    }
                                    catch (System.Exception)
                                    { }
                                }
                            }
                        }
                        if (splits[s].EndsWith("width=") && s + 1 < splits.Length)
                        {
                            strWidth = splits[s + 1];
                        }
                        if (splits[s].EndsWith("height=") && s + 1 < splits.Length)
                        {
                            strHeight = splits[s + 1];
                        }
                    }

                    // A thumb attribute, when present, replaces the src address.
                    if (strThumbURL != "")
                        strImageURL = strThumbURL;
                    // Title falls back from alt to id to class, and ends as null when all three
                    // are empty.
                    if (strTitle == "")
                        strTitle = strID;
                    if (strTitle == "")
                        strTitle = strClass;
                    if (strTitle == "")
                        strTitle = null;


                    // GetFileName takes the text after the last slash: ".../a.png?w=2" gives
                    // "a.png?w=2", which the query trim reduces to "a.png".
                    strName = Path.GetFileName(strImageURL);
                    int iQuery = strName.IndexOf('?');

                    if (iQuery >= 0)
                    {
                        strName = strName.Remove(iQuery);
                    }
                    // Skips empty or already-added addresses and tags whose width or height is
                    // exactly "1". The extension test is a case-sensitive substring match anywhere
                    // in the address, so ".JPG" does not pass.
                    if (strImageURL != "" && !urlsAdded.Contains(strImageURL) && strWidth != "1" && strHeight != "1" &&
                        (strImageURL.Contains(".jpg") || strImageURL.Contains(".png") || strImageURL.Contains(".gif")|| strImageURL.Contains(".bmp")))
                    {
                        urlsAdded.Add(strImageURL);

                        WebItem item = new WebItem(this.Provider,
                                                    Guid.NewGuid().ToString(),
                                                    strName,
                                                    AssetType.Images,
                                                    strTitle,
                                                    strImageURL,
                                                    strImageURL,
                                                    strImageURL,
                                                    strImageURL,
                                                    true,
                                                    0);

                        this.Results.Add(new WebItemViewModel(Provider, item));
                        // Only added items count toward the cap; skipped tags do not.
                        instanceCount++;
                    }
                }
                catch (System.Exception)
                {
                }

                //Search next image

                imageTag = imageTag.NextMatch();
            }
        }

        public IProvider Provider { get; private set; }
    }
}
