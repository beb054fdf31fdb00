/*
 * Client-side model and plumbing for browsing and downloading assets from an online content
 * service. DigitalAssetManager builds query strings, loads the XML replies through XmlDocument,
 * and turns each asset into an ItemMetadata of per-version key/value dictionaries inside
 * SearchResults. Download streams files to disk and reports progress through the static
 * IPMMessageCallback registration, whose delegate can cancel. Preferences such as the service
 * address come from AppPrefObject, which keeps string values under HKEY_CURRENT_USER beneath the
 * static AppPrefManager.m_RootRegKey, so that root must be set before preferences are read. The
 * rest are data holders, a WPF Grid that paints a fixed background, and an AssemblyResolver that
 * looks for missing assemblies beside the requesting assembly or a root path.
 */
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::System.Diagnostics;
using global::System.IO;
using global::System.Net;
using global::System.Reflection;
using global::System.Resources;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.ExceptionServices;
using global::System.Runtime.InteropServices;
using global::System.Security;
using global::System.Security.Permissions;
using global::System.Text;
using global::System.Windows;
using global::System.Windows.Controls;
using global::System.Windows.Input;
using global::System.Windows.Interop;
using global::System.Windows.Media;
using global::System.Windows.Media.Imaging;
using global::System.Xml;
using global::System.Globalization;
using global::Microsoft.Win32;

namespace TelvoRo
{
    /// <summary>
    /// A plain record of one tray entry; the constructor only stores its arguments.
    /// </summary>
    public class TrayItem
    {
        public Guid ProviderID;
        public Guid ID;
        public string ProviderItemID;
        public string Name;
        public int AssetType;
        public string Description;
        public string WebsiteUrl;
        public string BadgeID;
        public bool IsComp;
        public string SmallImageUrl;
        public string LargeImageUrl;
        public List<Tuple<string, string>> UnknownAttributes;

        /// <summary>
        /// Mind the parameter order: the string providerItemID comes before the Guid id. The
        /// unknownAttributes list is stored by reference, so later changes the caller makes to it
        /// show through here.
        /// </summary>
        public TrayItem(Guid providerID, string providerItemID, Guid id, string name, int assetType, string description, string websiteURL, string badgeID, [MarshalAs(UnmanagedType.U1)] bool bIsComp, string smallImageUrl, string largeImageUrl, List<Tuple<string, string>> unknownAttributes)
        {
            this.ProviderID = providerID;
            this.ID = id;
            this.ProviderItemID = providerItemID;
            this.Name = name;
            this.AssetType = assetType;
            this.Description = description;
            this.WebsiteUrl = websiteURL;
            this.BadgeID = badgeID;
            this.IsComp = bIsComp;
            this.SmallImageUrl = smallImageUrl;
            this.LargeImageUrl = largeImageUrl;
            this.UnknownAttributes = unknownAttributes;
        }
    }

    public class LegacyTray
    {
        public LegacyTray()
        {
        }
    }

    /// <summary>
    /// Holds the values for one file version, keyed by metadata name. Read fills it with ints,
    /// doubles, bools, Guids or strings as ToValue decides, or with a MultiLanguageString for
    /// lang-tagged keys.
    /// </summary>
    [DefaultMember("Item")]
    public class ItemSingleVersionMetadata : Dictionary<string, object>
    {
        public ItemSingleVersionMetadata()
        {
        }
    }

    /// <summary>
    /// One asset: a list with one entry per version element in the reply.
    /// </summary>
    [DefaultMember("Item")]
    public class ItemMetadata : List<ItemSingleVersionMetadata>
    {
        public ItemMetadata()
        {
        }
    }

    /// <summary>
    /// Holds one ItemMetadata per asset. The search methods append to it, so a reused instance
    /// accumulates results across calls.
    /// </summary>
    [DefaultMember("Item")]
    public class SearchResults : List<ItemMetadata>
    {
        public SearchResults()
        {
        }
    }

    /// <summary>
    /// A container for launch settings. Apart from m_strSubLicense, strings start null and flags
    /// start false. Dispose releases nothing.
    /// </summary>
    public class IPMParams : IDisposable
    {
        public string m_strAppPath;
        public string m_strLangPath;
        public string m_strProdID;
        public string m_strProdTitle;
        public string m_strLangCode;
        public string m_strMainNlr;
        public string m_strMainRegKey;
        public string m_strMainDTAFileName;
        public string m_strSubLicense;
        public string m_strSubNlr;
        public string m_strSubRegKey;
        public string m_strSubDTAFileName;
        public string m_strAppName;
        public string m_strAppFolderName;
        public int m_nAppLaunchMode;
        public bool m_bShowAgreeToEULA;
        public bool m_bSignInRequired;
        public bool m_bShowAllUIOnLaunch;
        public bool m_bShowAllUIOnExit;
        public bool m_bSilentMode;
        public bool m_bUserMode;
        public bool m_bHasSublicenseInSilentMode;
        public ValueType m_hParent;

        public IPMParams()
        {
            this.m_strSubLicense = "SubLicenseId";
            this.m_nAppLaunchMode = 0;
            this.m_bShowAgreeToEULA = false;
            this.m_bSignInRequired = false;
            this.m_bShowAllUIOnLaunch = false;
            this.m_bShowAllUIOnExit = false;
            this.m_bSilentMode = false;
            this.m_bUserMode = false;
            this.m_bHasSublicenseInSilentMode = false;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Wraps a boxed value. GetIntPtr hands back the same boxed object it was given, and Dispose
    /// releases nothing.
    /// </summary>
    public class IPMInt : IDisposable
    {
        private ValueType m_nInt;

        public IPMInt(ValueType nInt)
        {
            this.m_nInt = nInt;
        }

        public ValueType GetIntPtr()
        {
            return this.m_nInt;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}

namespace TelvoRo
{
    /// <summary>
    /// HTTP client of the online content service at the ServiceUrl preference.
    /// </summary>
    public class DigitalAssetManager : IDisposable
    {
        /// <summary>
        /// Address of the online content service; read when an asset manager is made.
        /// </summary>
        public static readonly AppPrefObject<string> ServiceUrl = new AppPrefObject<string>("ContentExchange", "ServiceUrl", "http://127.0.0.1:8765/");

        /// <summary>
        /// A lazily filled cache, set by MergedCategoryTree and cleared by ResetCache or Dispose.
        /// </summary>
        private XmlDocument m_MergedCategoryTree;
        private string m_ServiceUrl;

        public DigitalAssetManager()
        {
            this.m_MergedCategoryTree = null;
            // Trimming and then appending leaves exactly one trailing slash: "host/svc//" and
            // "host/svc" both become "host/svc/", so Get can append a request directly.
            this.m_ServiceUrl = ServiceUrl.Value.TrimEnd('/') + "/";
        }

        /// <summary>
        /// Nothing is shared between asset managers, so there is nothing to reset.
        /// </summary>
        public static void UnInit()
        {
        }

        /// <summary>
        /// True once the category tree is cached; reading it fetches the tree when it is not, so an
        /// asset manager that can reach the service is initialized, also after ResetCache.
        /// </summary>
        public bool IsInitialized
        {
            get { return this.MergedCategoryTree.DocumentElement != null; }
        }

        /// <summary>
        /// The service's category tree (nodes/node, each node holding its child nodes), fetched once
        /// and kept until ResetCache; an empty document, not kept, while the service cannot be reached.
        /// </summary>
        public XmlDocument MergedCategoryTree
        {
            get
            {
                // Only WebException is caught here; an XmlException from a malformed reply reaches
                // the caller.
                if (this.m_MergedCategoryTree == null)
                {
                    try
                    {
                        this.m_MergedCategoryTree = this.Get("categories");
                    }
                    catch (WebException)
                    {
                        return new XmlDocument();
                    }
                }
                return this.m_MergedCategoryTree;
            }
        }

        /// <summary>
        /// The next read of MergedCategoryTree or IsInitialized fetches the tree again.
        /// </summary>
        public void ResetCache()
        {
            this.m_MergedCategoryTree = null;
        }

        /// <summary>
        /// Adds the asset to results; false when the service does not know it.
        /// </summary>
        public bool SearchByAssetID(string assetID, SearchResults results)
        {
            // An unknown asset shows up as a reply total of zero, not as an HTTP error.
            // Uri.EscapeDataString throws ArgumentNullException on a null id.
            return Read(this.Get("asset?id=" + Uri.EscapeDataString(assetID)), results) > 0;
        }

        /// <summary>
        /// Adds the page of count results from the one-based start to results; returns the total available.
        /// </summary>
        public int Search(string query, SortOrder sortOrder, string contentFilter, int start, int count, SearchResults results)
        {
            // start and count go to the service unchecked. The return value is the reply's total,
            // not the number of items added.
            return Read(this.Get(SearchRequest(query, sortOrder, contentFilter, start, count)), results);
        }

        /// <summary>
        /// Like Search, among the assets the user gave that action; filter pairs (field, value) must all match.
        /// </summary>
        public int SearchByUserAction(UserAction action, string query, List<Tuple<string, string>> filter, SortOrder sortOrder, string contentFilter, int start, int count, SearchResults results)
        {
            // The action is sent as its integer value.
            string request = SearchRequest(query, sortOrder, contentFilter, start, count) + "&action=" + (int)action;
            if (filter != null)
            {
                foreach (Tuple<string, string> pair in filter)
                {
                    // Field and value are joined with a colon and escaped together, so ("type",
                    // "photo") becomes &filter=type%3Aphoto, and any & or = inside them stays
                    // within the parameter.
                    request += "&filter=" + Uri.EscapeDataString(pair.Item1 + ":" + pair.Item2);
                }
            }
            return Read(this.Get(request), results);
        }

        /// <summary>
        /// Download's result is not passed on; a failed download leaves no file in folder.
        /// </summary>
        public void DownloadAsset(string url, string folder)
        {
            Download(url, folder);
        }

        /// <summary>
        /// Downloads each URL in turn; false as soon as one fails or is cancelled. The flag is not
        /// used by this service.
        /// </summary>
        public bool DownloadAssets(string urls, bool bFlag, string folder)
        {
            // urls is a '|'-separated list: "a.zip|b.zip" gives two downloads in that order. Files
            // already written stay on disk when a later download fails.
            foreach (string url in urls.Split('|'))
            {
                if (!Download(url, folder))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The URL with a new session key; a URL that is not the service's comes back unchanged.
        /// </summary>
        public string RefreshUrl(string url)
        {
            // A separate WebClient with UTF-8 decoding is used because this reply is plain text
            // returned as is, not XML.
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return client.DownloadString(this.m_ServiceUrl + "refresh?url=" + Uri.EscapeDataString(url));
            }
        }

        private XmlDocument Get(string request)
        {
            XmlDocument document = new XmlDocument();
            // XmlDocument.Load fetches the URL itself. HTTP failures surface as WebException and
            // bad XML as XmlException.
            document.Load(this.m_ServiceUrl + request);
            return document;
        }

        private static string SearchRequest(string query, SortOrder sortOrder, string contentFilter, int start, int count)
        {
            // The invariant culture keeps numbers in plain digits whatever the locale. For
            // example, query "red car", sort 2, start 1 and count 20 give
            // search?q=red%20car&sort=2&content=&start=1&count=20. A null query or filter becomes
            // an empty parameter.
            return string.Format(CultureInfo.InvariantCulture, "search?q={0}&sort={1}&content={2}&start={3}&count={4}",
                Uri.EscapeDataString(query ?? ""), (int)sortOrder, Uri.EscapeDataString(contentFilter ?? ""), start, count);
        }

        /// <summary>
        /// Adds one ItemMetadata per asset and one ItemSingleVersionMetadata per file version to
        /// results; returns the total the service reports.
        /// </summary>
        private static int Read(XmlDocument response, SearchResults results)
        {
            // Reply shape: a root with asset children, each with version children, each with v
            // elements whose k attribute names the value.
            foreach (XmlElement asset in response.DocumentElement.SelectNodes("asset"))
            {
                ItemMetadata item = new ItemMetadata();
                foreach (XmlElement version in asset.SelectNodes("version"))
                {
                    ItemSingleVersionMetadata metadata = new ItemSingleVersionMetadata();
                    foreach (XmlElement value in version.SelectNodes("v"))
                    {
                        string key = value.GetAttribute("k");
                        // Without lang, a repeated key keeps its last value.
                        if (!value.HasAttribute("lang"))
                        {
                            metadata[key] = ToValue(key, value.InnerText);
                            continue;
                        }
                        object strings;
                        // With lang, the first occurrence of a key creates a MultiLanguageString
                        // under that key, and each lang-tagged value is passed to it together with
                        // its language.
                        if (!metadata.TryGetValue(key, out strings))
                        {
                            metadata[key] = strings = new MultiLanguageString();
                        }
                        ((MultiLanguageString)strings).SetLangString(value.GetAttribute("lang"), value.InnerText);
                    }
                    item.Add(metadata);
                }
                results.Add(item);
            }
            // XmlConvert.ToInt32 throws FormatException when the root has no total attribute.
            return XmlConvert.ToInt32(response.DocumentElement.GetAttribute("total"));
        }

        /// <summary>
        /// The .NET type the callers cast each metadata value to; assetType and assetSubType are the
        /// numbers of the Providers enums.
        /// </summary>
        private static object ToValue(string key, string text)
        {
            // XmlConvert uses culture-independent XML formats: doubles use '.' and booleans accept
            // true, false, 1 or 0, while a malformed value throws. Unlisted keys stay strings. For
            // example, ("numPages", "12") gives the int 12, and ("title", "x") gives the string
            // "x".
            switch (key)
            {
                case "assetType": case "assetSubType": case "numPages": case "pageOrientation":
                case "totalDownloads": case "totalFavorites": case "netRating": case "userRating":
                    return XmlConvert.ToInt32(text);
                case "fileVersion": case "pageWidth": case "pageHeight":
                    return XmlConvert.ToDouble(text);
                case "isEntitled": case "isPremium": case "isUserAsset": case "isUserFavorite":
                    return XmlConvert.ToBoolean(text);
                case "contentID":
                    // The Guid constructor throws FormatException on text it cannot parse.
                    return new Guid(text);
            }
            return text;
        }

        /// <summary>
        /// Writes the file into folder (created when missing) under the name of the URL's path,
        /// reporting the percentage done to IPMMessageCallback after each block. A failed or
        /// cancelled download leaves no file.
        /// </summary>
        private static bool Download(string url, string folder)
        {
            int index = url.IndexOf('?');
            // The query string is cut off before the file name is taken, so "a/b/file.zip?s=1" is
            // saved as file.zip in folder. File.Create overwrites a file of the same name.
            string path = Path.Combine(folder, Path.GetFileName(index > -1 ? url.Remove(index) : url));
            try
            {
                Directory.CreateDirectory(folder);
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                using (Stream source = response.GetResponseStream())
                using (FileStream target = File.Create(path))
                {
                    byte[] buffer = new byte[16384];
                    long position = 0;
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        target.Write(buffer, 0, read);
                        position += read;
                        // When the length is known, the callback gets a percentage: 16384 of 65536
                        // bytes gives 25. Otherwise it gets the byte count so far. Because
                        // position is a long, the multiplication by 100 does not overflow on large
                        // files.
                        if (!IPMMessageCallback.ReportDownloadProgress(response.ContentLength > 0 ? position * 100 / response.ContentLength : position))
                        {
                            // Cancelling goes through the same catch as a failure, so the partial
                            // file is deleted.
                            throw new OperationCanceledException();
                        }
                    }
                }
                return true;
            }
            catch (Exception e) when (e is WebException || e is IOException || e is OperationCanceledException)
            {
                // The using blocks have already closed the file by the time the catch runs, so the
                // file's own open handle does not block the delete. Exceptions of other types
                // propagate and skip the delete.
                File.Delete(path);
                return false;
            }
        }

        /// <summary>
        /// Only drops the reference to the merged category tree, the one thing an asset manager holds.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.m_MergedCategoryTree = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace TelvoRo
{
    public class AppPrefManager
    {
        /// <summary>
        /// A registry path prefix shared by every AppPrefObject. KeyPath reads it at each access,
        /// so changing it redirects all later reads and writes.
        /// </summary>
        public static string m_RootRegKey;

    }

    /// <summary>
    /// One named preference with a default, kept as a string value under the current user's
    /// registry hive.
    /// </summary>
    public class AppPrefObject<DataType>
    {
        private string m_SectionID;
        private string m_PrefID;
        private DataType m_DefaultValue;

        public AppPrefObject(string sectionID, string prefID, DataType defaultValue)
        {
            this.m_SectionID = sectionID;
            this.m_PrefID = prefID;
            this.m_DefaultValue = defaultValue;
        }

        /// <summary>
        /// The preference stored under the root key, section and name of the current user; the
        /// default where none is stored.
        /// </summary>
        public DataType Value
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(this.KeyPath))
                {
                    object value = key?.GetValue(this.m_PrefID);
                    // Stored strings are converted back with the invariant culture, so a bool
                    // written as "True" reads back as true. A value that does not convert throws.
                    return value == null ? this.m_DefaultValue : (DataType)Convert.ChangeType(value, typeof(DataType), CultureInfo.InvariantCulture);
                }
            }
            set
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(this.KeyPath))
                {
                    // The value is always written as a string, whatever DataType is, and the
                    // getter relies on this. CreateSubKey makes the key path when it is missing.
                    key.SetValue(this.m_PrefID, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
        }

        private string KeyPath
        {
            // Root "Soft\App" and section "ContentExchange" give "Soft\App\ContentExchange". A
            // null or empty root puts the section directly under HKEY_CURRENT_USER.
            get { return string.IsNullOrEmpty(AppPrefManager.m_RootRegKey) ? this.m_SectionID : AppPrefManager.m_RootRegKey + "\\" + this.m_SectionID; }
        }
    }
}

namespace TelvoRo
{
    /// <summary>
    /// Holds no state, so Dispose has nothing to release.
    /// </summary>
    public class IPMMessagingSystem : IDisposable
    {
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class IPMMessageCallback : IDisposable
    {
        // The messaging system delivers download progress to the callback registered last.
        private static IPMMessageCallback m_Registered;
        private Func<long, bool> m_OnDownloadProgressChanged;

        /// <summary>
        /// Registers this callback with the messaging system.
        /// </summary>
        public IPMMessageCallback()
        {
            // A later construction replaces this registration, even while this instance is still
            // alive.
            m_Registered = this;
        }

        public void SetOnDownloadProgressChangedCallback(Func<long, bool> callback)
        {
            this.m_OnDownloadProgressChanged = callback;
        }

        /// <summary>
        /// Hands a download position to the registered callback; true means go on.
        /// </summary>
        internal static bool ReportDownloadProgress(long position)
        {
            Func<long, bool> callback = m_Registered?.m_OnDownloadProgressChanged;
            // With no callback registered or no delegate set, progress is ignored and the download
            // goes on.
            return callback == null || callback(position);
        }

        /// <summary>
        /// Unregisters this callback and drops its delegate, so a second call does nothing.
        /// </summary>
        private void DestroyCallbackWrapper()
        {
            // The registration is cleared only if it is still this instance, so disposing an older
            // callback leaves a newer one registered.
            if (m_Registered == this)
            {
                m_Registered = null;
            }
            this.m_OnDownloadProgressChanged = null;
        }

        /// <summary>
        /// Clears any registration, so progress is ignored until a new callback is constructed.
        /// </summary>
        public static void Init()
        {
            m_Registered = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DestroyCallbackWrapper();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}



/// <summary>
/// A Grid whose background is painted in OnRender with the given brush, or with the system control
/// colour when the brush is null.
/// </summary>
public class RootElement : Grid
{
    private Brush m_pBrush;

    public RootElement(Brush brush)
    {
        this.m_pBrush = brush;
        if (this.m_pBrush == null)
        {
            this.m_pBrush = SystemColors.ControlBrush;
        }
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        // A fixed 10000 by 10000 rectangle from the top-left is used instead of the element's own
        // size, so the fill does not depend on layout. The null pen draws no outline.
        Rect rectangle = new Rect(0.0, 0.0, 10000.0, 10000.0);
        drawingContext.DrawRectangle(this.m_pBrush, null, rectangle);
    }
}

internal class AssemblyResolver : IDisposable
{
    private string rootAssemblyPath;
    private AppDomain appDomain;
    private ResolveEventHandler handler;

    public AssemblyResolver(string root, AppDomain domain)
    {
        this.rootAssemblyPath = root;
        this.appDomain = domain;
        this.handler = null;
        // When root or domain is null, no handler is registered and Dispose then does nothing.
        if (this.rootAssemblyPath != null && this.appDomain != null)
        {
            this.handler = new ResolveEventHandler(this.Handler);
            this.appDomain.AssemblyResolve += this.handler;
        }
    }

    private void Unregister()
    {
        ResolveEventHandler handler = this.handler;
        if (handler != null)
        {
            this.appDomain.AssemblyResolve -= handler;
        }
    }

    public Assembly TryLoad(string location, string name)
    {
        // location must be a file path, because its directory is the one searched. A folder path
        // makes its parent the search folder.
        string directoryName = Path.GetDirectoryName(location);
        AssemblyName assemblyName = new AssemblyName(name);
        // Only the simple name is used, so the culture or version in the request is ignored:
        // "Foo.Bar, Culture=neutral" requested beside C:\app\x.dll looks for C:\app\Foo.Bar.dll.
        string path = Path.Combine(directoryName, assemblyName.Name) + ".dll";
        Assembly assembly = null;
        if (!File.Exists(path))
        {
            return assembly;
        }
        try
        {
            assembly = Assembly.LoadFrom(path);
            return assembly;
        }
        catch (Exception)
        {
            // Any load failure yields null, which lets the runtime report the assembly as not
            // found.
            return assembly;
        }
    }

    public Assembly Handler(object sender, ResolveEventArgs args)
    {
        Assembly requestingAssembly = args.RequestingAssembly;
        Assembly assembly = null;
        // The requesting assembly's own folder is tried first, then the folder of the root path.
        if (requestingAssembly != null)
        {
            assembly = this.TryLoad(requestingAssembly.Location, args.Name);
        }

        if (assembly == null)
        {
            assembly = this.TryLoad(this.rootAssemblyPath, args.Name);
        }
        return assembly;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Unregister();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}

