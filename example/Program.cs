using System;
using System.Collections.Generic;
using System.ComponentModel;
using Cyrofen.Utilities;
using Providers;
using TelvoRo;

namespace Example
{
    /// <summary>
    /// Plays the content browser's part: sets up the host's settings, loads and lists the search providers,
    /// and runs one search on the provider and folder named on the command line.
    /// </summary>
    /// <remarks>
    /// mono bin/Example.exe [--offline] [--content-offline] [--content-url URL] [--flickr-url URL] [--lang EN]
    ///                      [PROVIDER FOLDER [KEYWORDS] [ASSETTYPES]]
    /// PROVIDER is local, web, content or the title of an online library (flickr); KEYWORDS default to *.*
    /// (everything); ASSETTYPES are AssetType names separated by commas, Image by default.
    /// </remarks>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            bool canUseInternet = true;
            bool contentOnline = true;
            string contentUrl = "http://127.0.0.1:8765/";
            string flickrUrl = "http://127.0.0.1:8766/services/xmlrpc/";
            string language = "EN";
            List<string> rest = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--offline": canUseInternet = false; break;
                    case "--content-offline": contentOnline = false; break;
                    case "--content-url": contentUrl = args[++i]; break;
                    case "--flickr-url": flickrUrl = args[++i]; break;
                    case "--lang": language = args[++i]; break;
                    default: rest.Add(args[i]); break;
                }
            }

            // The host's settings, with the online services pointed at the stand-ins.
            AppBoxInfo boxInfo = AppBoxInfo.GetInstance();
            boxInfo.AppLangDir = language;
            boxInfo.CanUseInternet = canUseInternet;
            DigitalAssetManager.ServiceUrl.Value = contentUrl;
            Environment.SetEnvironmentVariable("XMLRPC_URL_OVERRIDE", flickrUrl);
            // A WPF host has the pack: scheme of the providers' icon and logo addresses registered by WPF;
            // reading this field of WindowsBase registers it here.
            string packScheme = System.IO.Packaging.PackUriHelper.UriSchemePack;

            SearchProviders providers = SearchProviders.Instance;
            providers.Initialize(boxInfo, contentOnline);
            // The sign-in service is not rebuilt: the online content provider gets a plain controller.
            BaseWebProvider webContent = providers.CyrofenContentSearchProvider as BaseWebProvider;
            if (webContent != null)
            {
                webContent.SignInController = new PlainSignIn();
            }

            Print("local", providers.LocalSearchProvider);
            Print("web site", providers.WebSiteSearchProvider);
            foreach (IProvider library in providers.OnlineLibraryProviders)
            {
                Print("library", library);
            }
            Print("content", providers.CyrofenContentSearchProvider);
            foreach (IProvider disc in providers.ContentDiscProviders)
            {
                Print("disc", disc);
            }

            if (rest.Count < 2)
                return 0;
            IProvider provider = FindProvider(providers, rest[0]);
            if (provider == null)
            {
                Console.WriteLine("No provider " + rest[0]);
                return 1;
            }

            ISearchFolder folder = provider.GetFolder(rest[1]);
            if (folder != null && folder.Subfolders != null)
            {
                foreach (ISearchFolder subfolder in folder.Subfolders)
                {
                    Console.WriteLine("folder  {0}\t{1}", subfolder.Title, subfolder.Path);
                }
            }

            ISearch search = provider.NewSearch(folder);
            search.Keywords = rest.Count > 2 ? rest[2] : "*.*";
            search.AssetFilterList = new List<AssetType>();
            foreach (string name in (rest.Count > 3 ? rest[3] : "Image").Split(','))
            {
                search.AssetFilterList.Add((AssetType)Enum.Parse(typeof(AssetType), name, true));
            }
            search.MaxNumResultsToGet = 50;
            search.ProgressChanged += (sender, e) => Console.WriteLine("progress {0:0}%", search.Progress);
            // Run on this thread: StartSearch returns when the search is complete, and an error of the
            // search ends the run here instead of staying inside a worker thread.
            if (!search.StartSearch(false))
            {
                Console.WriteLine("Nothing to search for");
            }
            foreach (ISearchResultViewModel result in search.Results)
            {
                Console.WriteLine("result  {0}\t{1}", result.Title, result.URI);
            }
            Providers.Helpers.ThreadedSearch threaded = search as Providers.Helpers.ThreadedSearch;
            Console.WriteLine("{0} results of {1}", search.Results.Count, threaded != null ? threaded.TotalNumberResultsAvail : search.Results.Count);
            return 0;
        }

        /// <summary>
        /// local, web and content name those providers; any other name an online library by its title.
        /// </summary>
        private static IProvider FindProvider(SearchProviders providers, string name)
        {
            switch (name)
            {
                case "local": return providers.LocalSearchProvider;
                case "web": return providers.WebSiteSearchProvider;
                case "content": return providers.CyrofenContentSearchProvider;
            }
            return providers.OnlineLibraryProviders.Find(p => string.Compare(p.Title, name, true) == 0);
        }

        /// <summary>
        /// One line per provider: its kind, title, class and, where it has it, its availability.
        /// </summary>
        private static void Print(string kind, IProvider provider)
        {
            if (provider == null)
            {
                Console.WriteLine("{0,-9} (none)", kind);
                return;
            }
            BaseProvider baseProvider = provider as BaseProvider;
            Console.WriteLine("{0,-9} {1,-16} {2,-28} {3}", kind, provider.Title, provider.GetType().FullName,
                              baseProvider != null ? "available: " + baseProvider.IsAvailable : "");
        }
    }

    /// <summary>
    /// The host's sign-in as the online provider sees it; it does not change while the example runs.
    /// </summary>
    internal sealed class PlainSignIn : ISignInController, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
