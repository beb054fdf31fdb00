using System;
using System.ComponentModel;
using System.Linq;
using Cyrofen.Utilities;
using Providers;
using SearchOnline;
using TelvoRo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The providers SearchProviders picks and lists, and the online provider's availability and category folders.
    /// (NetworkProvider does not construct under Mono: its InitializeRootPath mentions NetworkRootFolder, a FileSystemFolder.)
    /// </summary>
    [Collection("Preferences")]
    public class ProviderLoadingTests
    {
        /// <summary>
        /// A sign-in controller as the host hands one in: the provider casts it to INotifyPropertyChanged.
        /// </summary>
        private sealed class SignIn : ISignInController, INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
        }

        [Fact]
        public void OnlineProviderIsAvailableWithTheCategoryTreeOfTheService()
        {
            using (var server = new ContentServer())
            {
                DigitalAssetManager.ServiceUrl.Value = "http://127.0.0.1:" + StandIn.FreePort() + "/";
                var provider = new OnlineProvider { Language = "DE" };
                provider.SignInController = new SignIn();
                Assert.False(provider.IsAvailable);
                Assert.Null(provider.RootFolder.Subfolders);

                // A new sign-in makes a new asset manager (at the service now) and checks again.
                DigitalAssetManager.ServiceUrl.Value = server.Url;
                provider.SignInController = new SignIn();
                Assert.True(provider.IsAvailable);
                ISearchFolder root = provider.RootFolder;
                Assert.Equal("SearchOnline.OnlineFolder", root.GetType().FullName);
                Assert.Equal(provider.Title, root.Title);
                // Subfolders are titled by their label in the provider's language, sorted; else by their name.
                Assert.Equal(new[] { "Clipart", "Fotos", "Füllungen", "Schriften", "Vorlagen" }, root.Subfolders.Select(f => f.Title));
                provider.Language = "FR";
                ISearchFolder clipart = root.FindSubfolder("Clipart");
                Assert.Equal(new[] { "Animals", "Transport" }, clipart.Subfolders.Select(f => f.Title));
                Assert.Equal(System.IO.Path.Combine(provider.Title, "Clipart", "Animals"), clipart.Subfolders[0].FullDisplayName);
            }
        }

        [Fact]
        public void InitializeListsFlickrOnlyWithInternetAndPicksTheOnlineContentProvider()
        {
            using (var domain = new IsolatedDomain("SearchLocal.dll", "SearchFlickr.dll", "SearchOnline.dll"))
            {
                domain.Run(FlickrAndOnline);
            }
        }

        // Initialize reads only Title, IsLibrary and IsRegisterable of a library: Flickr's availability (the internet) is not asked.
        private static void FlickrAndOnline()
        {
            SearchProviders providers = SearchProviders.Instance;
            AppBoxInfo box = AppBoxInfo.GetInstance();
            box.CanUseInternet = false;
            providers.InitializeIPMIndependentProviders(box);
            Assert.Empty(providers.OnlineLibraryProviders);

            box.CanUseInternet = true;
            box.AppLangDir = "DE";
            providers.Initialize(box, true);
            IProvider flickr = Assert.Single(providers.OnlineLibraryProviders);
            Assert.Equal("SearchFlickr.Flickr", flickr.GetType().FullName);
            Assert.Same(flickr, providers.FindProviderById(flickr.Guid));
            IProvider content = providers.CyrofenContentSearchProvider;
            Assert.Equal("SearchOnline.OnlineProvider", content.GetType().FullName);
            Assert.Equal("DE", content.Language);
            Assert.Same(content, providers.FindProviderById(SearchProviders.kCyrofenContentGuid));
        }

        [Fact]
        public void InitializeWithoutTheLocalPlugInLoadsTheOthers()
        {
            using (var domain = new IsolatedDomain("SearchWeb.dll"))
            {
                domain.Run(NoLocalPlugIn);
            }
        }

        // Each variant sets the local provider's language only when SearchLocal.dll gave one.
        private static void NoLocalPlugIn()
        {
            SearchProviders providers = SearchProviders.Instance;
            AppBoxInfo box = AppBoxInfo.GetInstance();
            providers.Initialize(box, true);
            providers.MinimalInitialize(box, true);
            providers.InitializeIPMIndependentProviders(box);
            Assert.Null(providers.LocalSearchProvider);
            Assert.Equal("SearchWeb.WebSiteProvider", providers.WebSiteSearchProvider.GetType().FullName);
        }
    }
}
