using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;
using ShellInterop;
using System.Windows;
using Cyrofen.Utilities;



namespace Providers
{
    /// <summary>
    /// Singleton created when the type is initialised. All Initialize variants share its provider
    /// lists.
    /// </summary>
    public sealed class SearchProviders : PropertyChangeNotifier
    {

        /// <summary>
        /// The SearchProviders object is a singleton, having only 1 global object that is shared throughout the application
        /// with the static method Instance().
        /// This method also sets the global property definitions of ConnectionLimit held in the ServicePointManager.
        /// </summary>
        /// 
        
        
        private static readonly SearchProviders _Instance = new SearchProviders();
        private SearchProviders()
        {

            // Connection settings are process-wide, so they are only changed when the current
            // limit is below 5. For example, a limit of 2 becomes 100. Expect100Continue is turned
            // off only in that case.
            if (System.Net.ServicePointManager.DefaultConnectionLimit < 5)
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 100;
                System.Net.ServicePointManager.Expect100Continue = false;
            }
            OnlineLibraryProviders = new List<IProvider>();
            ContentDiscProviders = new List<IProvider>();
            LegacyContentDiscProviders = new List<IProvider>();
        }
  

        public static SearchProviders Instance
        {
            get
            {
                return _Instance;
            }
        }


        #region Public members



        /// <summary>
        /// This function loads provider objects from the provider plugins (.dll files) in the Searches folder.
        /// The local, web site, online library, online content and content disc providers are loaded in parallel.
        /// </summary>
        /// 
        public void Initialize(AppBoxInfo boxInfo, bool ContentOnline)
        {
            // Read before the parallel run, because InitializeMediaCollection fills
            // ContentDiscProviders during it.
            bool isContentDiscPresent = (this.ContentDiscProviders.Count > 0);
            Logger.Log("SearchProviders - Initialize- 1");

            // Invoke waits for all five loaders. An exception from any of them surfaces afterwards
            // as an AggregateException. The loaders write different properties, so this ordering
            // is what makes the legacy list complete before it is used below.
            System.Threading.Tasks.Parallel.Invoke(
                () => InitializeLocalSearchProvider(),
                () => InitializeWebSiteSearchProvider(),
                () => InitializeOnlineLibraryProviders(boxInfo.CanUseInternet),
                () => InitializeCyrofenContentSearchProvider(boxInfo.CanUseInternet && ContentOnline, boxInfo.AppLangDir),
                () => InitializeMediaCollection(boxInfo.Media, boxInfo.AppLangDir, !boxInfo.CanUseInternet || ContentOnline)
            );
            Logger.Log("SearchProviders - Initialize- 2");
            // Legacy providers are appended only when no disc providers existed before this call,
            // so a repeat call does not add them twice.
            if (!isContentDiscPresent)
            {
                this.ContentDiscProviders.AddRange(LegacyContentDiscProviders);
            }

            // Without SearchLocal.dll LocalSearchProvider stays null and there is no language to set.
            if (this.LocalSearchProvider != null)
                this.LocalSearchProvider.Language = boxInfo.AppLangDir;
            // Only OnlineLibraryProviders is announced. The other lists change without a
            // notification.
            NotifyPropertyChanged("OnlineLibraryProviders");
        }

        /// <summary>
        /// Loads only the local and content providers. Web, library and disc providers keep their
        /// current state.
        /// </summary>
        public void MinimalInitialize(AppBoxInfo boxInfo, bool ContentOnline)
        {

            System.Threading.Tasks.Parallel.Invoke(
                () => InitializeLocalSearchProvider(),
                () => InitializeCyrofenContentSearchProvider(boxInfo.CanUseInternet && ContentOnline, boxInfo.AppLangDir)
            );

            if (this.LocalSearchProvider != null)
                this.LocalSearchProvider.Language = boxInfo.AppLangDir;
        }

        public void InitializeIPMIndependentProviders(AppBoxInfo boxInfo)
        {
            Logger.Log("SearchProviders - InitializeIPMIndependentProviders - Start");

            System.Threading.Tasks.Parallel.Invoke(
            () => InitializeLocalSearchProvider(),
            () => InitializeWebSiteSearchProvider(),
            () => InitializeOnlineLibraryProviders(boxInfo.CanUseInternet)
            );

            if (this.LocalSearchProvider != null)
                this.LocalSearchProvider.Language = boxInfo.AppLangDir;
            Logger.Log("SearchProviders - InitializeIPMIndependentProviders - End");
        }

        /// <summary>
        /// Must follow InitializeIPMIndependentProviders, which fills LegacyContentDiscProviders.
        /// Otherwise an empty list is appended. As in Initialize, the legacy providers are appended
        /// only when no disc providers existed before this call.
        /// </summary>
        public void InitializeIPMDependentProviders(AppBoxInfo boxInfo, bool ContentOnline)
        {
            bool isContentDiscPresent = (this.ContentDiscProviders.Count > 0);
            System.Threading.Tasks.Parallel.Invoke(
                () => InitializeCyrofenContentSearchProvider(boxInfo.CanUseInternet && ContentOnline, boxInfo.AppLangDir),
                () => InitializeMediaCollection(boxInfo.Media, boxInfo.AppLangDir, !boxInfo.CanUseInternet || ContentOnline)
            );
            if (!isContentDiscPresent)
            {
                this.ContentDiscProviders.AddRange(LegacyContentDiscProviders);
            }
        }

        private void InitializeOnlineLibraryProviders(bool bCanUseInternet)
        {
            // A non-empty list means the scan already ran. An empty result leaves it empty, so the
            // next call scans again.
            if ((this.OnlineLibraryProviders.Count > 0))
                return;

            Logger.Log("SearchProviders - InitializeOnlineLibraryProviders - Start");

            // ConcurrentBag because ForEach adds from several threads. Its order is arbitrary,
            // hence the sorts below.
            ConcurrentBag<IProvider> results = new ConcurrentBag<IProvider>();
            ConcurrentBag<IProvider> legacyResults = new ConcurrentBag<IProvider>();
            try
            {
                string searchesDir = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Searches");
                if (Directory.Exists(searchesDir))
                {
                    // This pattern also matches SearchLocal.dll, SearchWeb.dll and the others.
                    // Only attributed types whose IsLibrary is true end up in a list.
                    string[] dllNames = Directory.GetFiles(searchesDir, "Search*.dll");
                    System.Threading.Tasks.Parallel.ForEach(dllNames, (dll) =>
                        {
                            try
                            {
                                Assembly assembly = Assembly.LoadFrom(dll);
                                Type[] types = assembly.GetExportedTypes();
                                foreach (Type type in types)
                                {
                                    if (type.GetCustomAttributes(typeof(SearchProviderAttribute), true).Length > 0)
                                    {
                                        // The cast inside CreateProvider throws for a type that
                                        // does not implement IProvider. The catch below then skips
                                        // the remaining types of that DLL.
                                        IProvider result = this.CreateProvider(assembly, type.FullName);
                                        if (result.IsLibrary)
                                        {
                                            Logger.Log("SearchProviders - InitializeOnlineLibraryProviders - " + result.Title);
                                            if (result.IsRegisterable)
                                            {
                                                // Registerable libraries are dropped when the
                                                // internet is not allowed. Non-registerable ones are
                                                // kept either way, as legacy disc providers.
                                                if (bCanUseInternet)
                                                {// Only if allowed to use the internet, can we list Online Libraries.
                                                    results.Add(result);
                                                }
                                            }
                                            else
                                            {
                                                legacyResults.Add(result);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // A failing DLL is skipped. The other DLLs keep loading.
                            }
                        });
                }
            }
            catch (Exception)
            {
            }
            // The lists are replaced with new instances, so callers holding the old references do
            // not see the new contents.
            this.OnlineLibraryProviders = new List<IProvider>(results.ToArray());
            this.OnlineLibraryProviders.Sort((p1, p2) => string.Compare(p1.Title, p2.Title));

            this.LegacyContentDiscProviders = new List<IProvider>(legacyResults.ToArray());
            // Sorted in descending order of title (p2 before p1). For example, "Beta" comes before
            // "Alpha".
            this.LegacyContentDiscProviders.Sort((p1, p2) => string.Compare(p2.Title, p1.Title));

            Logger.Log("SearchProviders - InitializeOnlineLibraryProviders - End");
        }

        private void InitializeLocalSearchProvider()
        {
            if (this.LocalSearchProvider != null)
            {// This has already been initialized.  No need to initialize it twice.
                return;
            }
            Logger.Log("SearchProviders - InitializeLocalSearchProvider - Start");
            // When the DLL is missing the property stays null, and each later call checks again.
            String searchesDir = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Searches");
            String fileLocal = Path.Combine(searchesDir, "SearchLocal.dll");
            if (!System.IO.File.Exists(fileLocal))
                return;
            Assembly assemblyLocal = Assembly.LoadFrom(fileLocal);

            this.LocalSearchProvider = this.CreateProvider(assemblyLocal, "SearchLocal.LocalProvider");

            Logger.Log("SearchProviders - InitializeLocalSearchProvider - End");
        }

        private void InitializeWebSiteSearchProvider()
        {
            if (this.WebSiteSearchProvider != null)
            {// This has already been initialized.  No need to initialize it twice.
                return;
            }
            Logger.Log("SearchProviders - InitializeWebSiteSearchProvider - Start");

            string searchesDir = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Searches");
            string fileWebSite = Path.Combine(searchesDir, "SearchWeb.dll");
            if (!System.IO.File.Exists(fileWebSite))
                return;
            Assembly assemblyWebSite = Assembly.LoadFrom(fileWebSite);

            this.WebSiteSearchProvider = this.CreateProvider(assemblyWebSite, "SearchWeb.WebSiteProvider");
            Logger.Log("SearchProviders - InitializeWebSiteSearchProvider - End");
        }

        /// <summary>
        /// Public, so it can run outside Parallel.Invoke. Only the first successful call creates
        /// the provider.
        /// </summary>
        public void InitializeCyrofenContentSearchProvider(bool bCanUseInternet, string language)
        {// This function may be called twice; if the object already exists the call is ignored.
            Logger.Log("SearchProviders - InitializeCyrofenContentSearchProvider - Start");
            if (this.CyrofenContentSearchProvider != null)
            {
                return;
            }
            string searchesDir = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Searches");
            string fileOnline = Path.Combine(searchesDir, "SearchOnline.dll");
            if (!System.IO.File.Exists(fileOnline))
                return;
            Assembly assemblyOnline = Assembly.LoadFrom(fileOnline);
            // The choice between OnlineProvider and NetworkProvider is fixed at first creation.
            // Later calls with a different flag do not switch it.
            if (bCanUseInternet)
            {
                this.CyrofenContentSearchProvider = this.CreateProvider(assemblyOnline, "SearchOnline.OnlineProvider");
            }
            else
            {
                this.CyrofenContentSearchProvider = this.CreateProvider(assemblyOnline, "SearchOnline.NetworkProvider");
            }
            this.CyrofenContentSearchProvider.Language = language;
            Logger.Log("SearchProviders - InitializeCyrofenContentSearchProvider - End");
        }

        private void InitializeMediaCollection(MediaCollection media, string language, bool CanUseOnlineOrNetworkContent)
        {
            // Any entry, including appended legacy providers, counts as already loaded.
            if (ContentDiscProviders.Count > 0)
                return;

            Logger.Log("SearchProviders - InitializeMediaCollection - Start");

            string searchesDir = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Searches");
            string fileContent = Path.Combine(searchesDir, "SearchClipart.dll");
            if (!System.IO.File.Exists(fileContent))
                return;
            Assembly assemblyContent = Assembly.LoadFrom(fileContent);
            // Only the first disc that is kept can be always visible, and only when online or
            // network content is unavailable. For example, with three discs offline only the first
            // gets true. With online content allowed, none do.
            bool show = true;
            foreach (Disc disc in media)
            {
                // A disc with a null Database skips this check and is kept. The database path is
                // resolved against the Searches folder.
                if (disc.Database != null && ! System.IO.File.Exists(System.IO.Path.Combine(searchesDir, disc.Database)))
                {//There are no clipart on this disk, so don't pretend there is.
                    continue;
                }
                Logger.Log("SearchProviders - InitializeMediaCollection - 2 " + disc.Label);
                IProvider contentProvider = this.CreateProvider(assemblyContent, "SearchClipart.ClipartProvider");
                Logger.Log("SearchProviders - InitializeMediaCollection - 3 " + disc.Label);
                contentProvider.Language = language;
                this.ContentDiscProviders.Add(contentProvider);
                contentProvider.IsAlwaysVisible = show && !CanUseOnlineOrNetworkContent;
                show = false;
                // The cast throws if ClipartProvider does not implement
                // ICyrofenContentDiscProvider. The provider is already in the list at that point.
                ICyrofenContentDiscProvider cdProvider = (ICyrofenContentDiscProvider)contentProvider;
                cdProvider.ContentDiscInfo = disc;
            }

            Logger.Log("SearchProviders - InitializeMediaCollection - End");
        }

        private IProvider CreateProvider(Assembly assembly, string providerName)
        {
            // CreateInstance returns null when no type has that name. The null then passes through
            // to the caller unsubscribed.
            IProvider result = (IProvider)assembly.CreateInstance(providerName);
            if (result is INotifyPropertyChanged)
            {
                INotifyPropertyChanged npc = (INotifyPropertyChanged)result;
                // Nothing here detaches this handler, so the provider stays tied to the singleton.
                npc.PropertyChanged += new PropertyChangedEventHandler(ProviderPropertyChanged);
            }
            return result;
        }

        private void ProviderPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            IProvider provider = (IProvider)sender;
            // Matches by Guid rather than by reference. Only the local provider's changes are
            // forwarded, and they surface as a change of LocalSearchProvider.
            if (this.LocalSearchProvider != null && provider.Guid == this.LocalSearchProvider.Guid)
            {
                NotifyPropertyChanged("LocalSearchProvider");
            }
        }

        /// <summary>
        /// This method finds a provider based on the passed guid
        /// </summary>
        /// <param name="providerID">the guid of the task whose object reference needs to be retrieved</param>
        /// <returns>the provider associated with that guid</returns>
        public IProvider FindProviderById(Guid providerID)
        {
            // This Guid returns the local provider without comparing its own Guid. The result is
            // null if that provider was never loaded.
            if (providerID == kFileSystemProviderGuid)
            {
                return this.LocalSearchProvider;
            }

            else if (this.CyrofenContentSearchProvider != null && providerID == this.CyrofenContentSearchProvider.Guid)
            {
                return this.CyrofenContentSearchProvider;
            }
            else
            {
                foreach (IProvider provider in this.OnlineLibraryProviders)
                {
                    if (providerID == provider.Guid)
                    {
                        return provider;
                    }
                }

                // Unknown Guids fall back to the web site provider, which may be null. Content
                // disc providers are never matched here.
                return this.WebSiteSearchProvider;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Provider used to search for available Web providers.
        /// </summary>

        public List<IProvider> OnlineLibraryProviders
        {
            get;
            private set;
        }

        /// <summary>
        /// Provider used to search content available on media.
        /// </summary>
        public List<IProvider> ContentDiscProviders
        {
            get;
            private set;
        }

        /// <summary>
        /// Provider used to search content available on media in legacy libraries (do not support registration).
        /// </summary>
        private List<IProvider> LegacyContentDiscProviders
        {
            get;
            set;
        }

        /// <summary>
        /// Provider used to search for local files.
        /// </summary>
        public IProvider LocalSearchProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Provider used to search for websites.
        /// In Open Dialog (Import/Search) Palette, this conventionally refers to the Search tab.
        /// </summary>
        public IProvider WebSiteSearchProvider
        {
            get;
            private set;
        }


        /// <summary>
        /// Provider used to search Cyrofen Content
        /// </summary>
        public IProvider CyrofenContentSearchProvider
        {
            get;
            private set;
        }

        public static Guid kFileSystemProviderGuid = new Guid("6253a437-710e-4bda-9e51-052b9f3f41c1");
        public static Guid kCyrofenContentGuid = new Guid("964c5adf-6062-4225-ab93-0b883a5543e2");
        #endregion


    }


    /// <summary>
    /// A custom attribute that sets the search provider supporting this feature.
    /// </summary>
    public class SearchProviderAttribute : Attribute
    {
        public SearchProviderAttribute()
        {
        }
    }

}
