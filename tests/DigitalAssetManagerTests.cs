using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Cyrofen.Utilities;
using Providers;
using SearchOnline;
using TelvoRo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs stubs/content_server.py on a free loopback port for the tests of a class; stops it on Dispose.
    /// </summary>
    public sealed class ContentServer : IDisposable
    {
        /// <summary>
        /// The command line leaves the port as a {0} placeholder; Url reads the port back from
        /// m_Server.
        /// </summary>
        private readonly StandIn m_Server = new StandIn(StandIn.Script("content_server.py") + " --port {0}");

        public string Url
        {
            get { return "http://127.0.0.1:" + m_Server.Port + "/"; }
        }

        /// <summary>
        /// An asset manager pointed at url (the stand-in by default) through the ServiceUrl preference.
        /// </summary>
        public DigitalAssetManager NewManager(string url = null)
        {
            // ServiceUrl is a static preference shared by every manager and by the OnlineProvider
            // test that sets it directly, so it is set right before each construction.
            DigitalAssetManager.ServiceUrl.Value = url ?? Url;
            return new DigitalAssetManager();
        }

        public void Dispose()
        {
            m_Server.Dispose();
        }
    }

    /// <summary>
    /// Shares the Preferences collection with AppPrefObjectTests because these tests change the
    /// shared ServiceUrl and data root settings.
    /// </summary>
    [Collection("Preferences")]
    public class DigitalAssetManagerTests : IClassFixture<ContentServer>
    {
        private readonly ContentServer m_Server;

        public DigitalAssetManagerTests(ContentServer server)
        {
            m_Server = server;
        }

        private static string[] Ids(SearchResults results)
        {
            // Each result holds one metadata entry per version; the id is read from the first,
            // index 0.
            return results.Select(item => (string)item[0]["assetID"]).ToArray();
        }

        [Fact]
        public void CategoryTreeIsFetchedOnceAndKeptUntilResetCacheAndIsInitializedFetchesIt()
        {
            // A free port with nothing listening: the fetch fails, yet the tree comes back empty
            // instead of throwing, and IsInitialized stays false.
            DigitalAssetManager offline = m_Server.NewManager("http://127.0.0.1:" + StandIn.FreePort() + "/");
            Assert.Empty(offline.MergedCategoryTree.SelectNodes("nodes/node"));
            Assert.False(offline.IsInitialized);

            DigitalAssetManager dam = m_Server.NewManager();
            XmlNodeList roots = dam.MergedCategoryTree.SelectNodes("nodes/node");
            Assert.Equal("Root", roots[0].Attributes["name"].Value);
            // The children of Root come in the order the service sends them.
            Assert.Equal(new[] { "Clipart", "Photos", "Fills", "Templates", "Fonts" }, roots[0].SelectNodes("node").Cast<XmlNode>().Select(n => n.Attributes["name"].Value));
            Assert.Equal("Tiere", roots[0].SelectSingleNode("node[@name='Clipart']/node[@categoryId='5']").Attributes["label_de"].Value);
            XmlDocument tree = dam.MergedCategoryTree;
            // A second read returns the same object, so the tree is fetched once and then cached.
            Assert.Same(tree, dam.MergedCategoryTree);
            // After ResetCache (or in a new manager) IsInitialized fetches the tree anew.
            dam.ResetCache();
            Assert.True(dam.IsInitialized);
            // A different object shows that IsInitialized fetched a new tree rather than reusing
            // the old one.
            Assert.NotSame(tree, dam.MergedCategoryTree);
        }

        [Fact]
        public void SearchEvaluatesTheQueryAndPages()
        {
            DigitalAssetManager dam = m_Server.NewManager();
            string red = "(keywords_en:red OR titles_en:red)";
            var results = new SearchResults();
            // The return value is the total number of hits, here all 3 on page 1 of size 25, in
            // TimeAdded order.
            Assert.Equal(3, dam.Search("(" + red + ")", SortOrder.TimeAdded, "", 1, 25, results));
            Assert.Equal(new[] { "1006", "1001", "1007" }, Ids(results));

            results = new SearchResults();
            // Page 2 of size 1 skips one hit and holds only the second one, 1001, while the return
            // value is still the total of 3.
            Assert.Equal(3, dam.Search(red, SortOrder.TimeAdded, "", 2, 1, results));
            Assert.Equal(new[] { "1001" }, Ids(results));
            // Index 1 is the second version of item 1001, and the item holds two versions.
            ItemSingleVersionMetadata car = results[0][1];
            Assert.Equal(2, results[0].Count);
            Assert.Equal(AssetType.Vector, (AssetType)car["assetType"]);
            Assert.Equal(1700.0, (double)car["fileVersion"]);
            Assert.Equal("Rotes Auto", ((MultiLanguageString)car["titles"]).GetLangString("de"));
            Assert.IsType<Guid>(car["contentID"]);
            Assert.False((bool)car["isPremium"]);
            Assert.Equal(1, (int)car["userRating"]);

            results = new SearchResults();
            // NOT removes the car, item 1001, so 3 hits minus 1 leave 2.
            Assert.Equal(2, dam.Search(red + " AND NOT (keywords_en:car OR titles_en:car)", SortOrder.TimeAdded, "", 1, 25, results));
            Assert.Equal(new[] { "1006", "1007" }, Ids(results));

            results = new SearchResults();
            // With "premium" in the argument that was empty above and TopRated order, the
            // asset-type query gives 1003 before 1002.
            Assert.Equal(2, dam.Search("(asset_type:vector OR asset_type:powerclip_frame OR asset_type:text_frame)", SortOrder.TopRated, "premium", 1, 25, results));
            Assert.Equal(new[] { "1003", "1002" }, Ids(results));
        }

        [Fact]
        public void SearchByAssetIDAndByUserAction()
        {
            DigitalAssetManager dam = m_Server.NewManager();
            var results = new SearchResults();
            Assert.True(dam.SearchByAssetID("1009", results));
            Assert.Equal(2, (int)results[0][0]["numPages"]);
            Assert.Equal(AssetType.Template, (AssetType)results[0][0]["assetType"]);
            // An unknown id returns false and adds nothing, so results still holds only item 1009.
            Assert.False(dam.SearchByAssetID("9999", results));
            Assert.Single(results);

            results = new SearchResults();
            // A null filter list is accepted, and every favourite comes back flagged
            // isUserFavorite.
            Assert.Equal(3, dam.SearchByUserAction(UserAction.Favorite, "", null, SortOrder.TimeAdded, "", 1, 25, results));
            Assert.Equal(new[] { "1001", "1009", "1004" }, Ids(results));
            Assert.All(results, item => Assert.True((bool)item[0]["isUserFavorite"]));

            results = new SearchResults();
            // Each filter is a field and value pair.
            var filter = new List<Tuple<string, string>> { Tuple.Create("asset_type", "fill"), Tuple.Create("sub_type", "bitmap-tiles") };
            Assert.Equal(1, dam.SearchByUserAction(UserAction.UpVote, "", filter, SortOrder.Hotness, "", 1, 25, results));
            Assert.Equal(AssetSubType.BitmapTiles, (AssetSubType)results[0][0]["assetSubType"]);
        }

        [Fact]
        public void DownloadReportsProgressAndLeavesNoFileWhenCancelledOrRefused()
        {
            DigitalAssetManager dam = m_Server.NewManager();
            var results = new SearchResults();
            dam.SearchByAssetID("1001", results);
            string url = (string)results[0][1]["assetURL"];
            string folder = Path.Combine(Path.GetTempPath(), "DamTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var positions = new List<long>();
            using (var callback = new IPMMessageCallback())
            {
                // Returning true lets the download go on while each reported position is recorded.
                callback.SetOnDownloadProgressChangedCallback(pos => { positions.Add(pos); return true; });
                dam.DownloadAsset(url, folder);
                // The file is over 16384 bytes, large enough for more than one progress report,
                // and the last report is 100.
                Assert.True(new FileInfo(Path.Combine(folder, "red_car.cdr")).Length > 16384);
                Assert.True(positions.Count > 1);
                Assert.Equal(100, positions.Last());

                // Returning false cancels. Two URLs joined by '|' form one batch, which then
                // reports failure and leaves no file for the first version.
                callback.SetOnDownloadProgressChangedCallback(pos => false);
                Assert.False(dam.DownloadAssets(results[0][0]["assetURL"] + "|" + url, false, folder));
                Assert.False(File.Exists(Path.Combine(folder, "red_car_v15.cdr")));

                callback.SetOnDownloadProgressChangedCallback(pos => true);
                // RefreshUrl gives a new address, which the service still accepts.
                string refreshed = dam.RefreshUrl(url);
                Assert.NotEqual(url, refreshed);
                Assert.True(dam.DownloadAssets(refreshed, false, folder));
                // The file is deleted first, so its absence after the stale download shows the
                // refused download wrote nothing, and no exception was thrown.
                File.Delete(Path.Combine(folder, "red_car.cdr"));
                dam.DownloadAsset(url.Remove(url.IndexOf('?')) + "?sessionKey=stale", folder);
                Assert.False(File.Exists(Path.Combine(folder, "red_car.cdr")));
                // A cancelling handler is set just before disposal, so the successful download
                // below shows the disposed callback is no longer consulted.
                callback.SetOnDownloadProgressChangedCallback(pos => false);
            }
            // A disposed callback no longer hears (or cancels) downloads.
            dam.DownloadAsset(dam.RefreshUrl(url), folder);
            Assert.True(File.Exists(Path.Combine(folder, "red_car.cdr")));
            // Removes the temporary download folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A result as the host shows it, as far as the provider reads it: the item and its address.
        /// </summary>
        private sealed class ResultViewModel : ISearchResultViewModel
        {
            public ResultViewModel(ISearchResultItem model) { Model = model; }
            public ISearchResultItem Model { get; }
            /// <summary>
            /// TargetPath returns the wrapped item's URI. The other members are constants or plain
            /// settable properties.
            /// </summary>
            public string TargetPath => Model.URI;
            public IProvider Provider => null;
            public string Title { get; set; }
            public string Description => null;
            public string FileName { get; set; }
            public string URI { get; set; }
            public string ShortCutTargetPath => null;
            public object Thumbnail => null;
            public object Composite => null;
            public object TiledPreview => null;
            public bool IsCompositeAvailable => false;
            public object FullImage => null;
            public bool IsRenaming { get; set; }
            public bool IsBeingCut { get; set; }
            public bool IsBorderVisible => false;
            public bool CanNavigateTo => false;
            public bool IsDraggable => false;
            public ISearchResultViewModel ItemForSCI { get; set; }
            public bool IsInstalledIconVisible => false;
            public bool AllowModification => false;
            public bool CanListProperties => false;
            public bool CanAddToFavorites => false;
            public bool SupportsActionPopup => false;
            public int Progress { get; set; }
            public void NotifyFontChange() { }
            public void UpdateThumbnail() { }
            public bool ProgressCallback(long position, long total) { return true; }
        }

        [Fact]
        public void OnlineProviderDownloadsOneTemplateWholeIntoANewTemplatesFolder()
        {
            // A fresh temporary data root, so the templates folder is new and can be deleted at
            // the end.
            AppBoxInfo.GetInstance().AppDataRootDir = Path.Combine(Path.GetTempPath(), "DamTests-" + Guid.NewGuid().ToString("N"));
            var provider = new OnlineProvider { DigitalAssetManager = m_Server.NewManager() };
            var results = new SearchResults();
            provider.DigitalAssetManager.SearchByAssetID("1009", results);
            string url = (string)results[0][0]["assetURL"];
            // The item takes the URL of the first version of asset 1009 and the file name
            // business_card_v17.cdt.
            var item = new WebItem(provider, "1009", "Business card", AssetType.Template, null, url, null, null, "business_card_v17.cdt", false);
            var items = new SearchList<ISearchResultViewModel>();
            items.Add(new ResultViewModel(item));

            // No progress function is handed on for a single item: the download goes on to the end.
            Assert.True(provider.GetLocalPaths(items));
            // The file is saved under the item title, Business card, with the .cdt extension, not
            // under the file name given to the item.
            string file = Path.Combine(AppBoxInfo.GetInstance().GetTemplatesDir(), "Business card.cdt");
            // The bytes equal a direct download of the same URL, so the template was saved whole.
            using (var client = new System.Net.WebClient())
                Assert.Equal(client.DownloadData(url), File.ReadAllBytes(file));
            // The single download counts as one apply.
            Assert.Equal(1, item.TotalNumberApplies);

            // A batch whose download is refused (an expired session key) fails, and says so.
            provider.DigitalAssetManager.SearchByAssetID("1010", results);
            // results now holds 1009 and then 1010, so the flyer is at index 1.
            string flyer = (string)results[1][0]["assetURL"];
            // Replacing the query with a stale session key makes the service refuse this download.
            items.Add(new ResultViewModel(new WebItem(provider, "1010", "Party flyer", AssetType.Template, null, flyer.Remove(flyer.IndexOf('?')) + "?sessionKey=stale", null, null, "party_flyer.cdt", false)));
            // The batch now has two items, and the refused one makes GetLocalPaths return false.
            Assert.False(provider.GetLocalPaths(items));
            Directory.Delete(AppBoxInfo.GetInstance().AppDataRootDir, true);
        }

        /// <summary>
        /// An implementation with no members is enough for the provider here.
        /// </summary>
        private sealed class PlainSignIn : ISignInController { }

        [Fact]
        public void OnlineProviderTakesAPlainSignInFindsNestedFoldersAndListsFavourites()
        {
            // Set directly because this provider is not given a manager.
            DigitalAssetManager.ServiceUrl.Value = m_Server.Url;
            var provider = new OnlineProvider { Language = "EN", SignInController = new PlainSignIn() };
            Assert.True(provider.IsAvailable);
            ISearchFolder root = provider.RootFolder;
            // FindSubfolder takes a path relative to the root, and the path it returns starts with
            // Root. An unknown subfolder gives null.
            Assert.Equal(Path.Combine("Root", "Clipart", "Animals"), root.FindSubfolder(Path.Combine("Clipart", "Animals")).Path);
            Assert.Null(root.FindSubfolder(Path.Combine("Clipart", "Plants")));
            // A folder made from a path shows no thumbnail of its own.
            Assert.Null(((ISearchResultItem)provider.GetFolder(Path.Combine("Root", "Clipart"))).Thumbnail);

            // A favourites list without a sort order (results are WPF view models: only the total is read here).
            var search = (Providers.Helpers.ThreadedSearch)provider.NewSearch(root);
            search.Keywords = "*.*";
            search.AssetFilterList = new List<AssetType> { AssetType.Vector, AssetType.Bitmap, AssetType.Template };
            search.UserActionFilter = UserAction.Favorite;
            // StartSearch(false) runs on this thread, so the total is set when it returns.
            search.StartSearch(false);
            // The same 3 favourites that SearchByUserAction returns.
            Assert.Equal(3, search.TotalNumberResultsAvail);
        }
    }
}
