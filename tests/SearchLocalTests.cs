using System;
using System.Collections.Generic;
using System.IO;
using Cyrofen.Utilities;
using Providers;
using SearchLocal;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Opens BaseLocalSearch's filter and buffer rules; the lists are filled as Start fills them.
    /// </summary>
    public class LocalSearchProbe : BaseLocalSearch
    {
        public LocalSearchProbe(params AssetType[] types)
            : base(null, null)
        {
            AssetFilterList = new List<AssetType>(types);
            m_includeFilterList = GetFilterListByFileExtensions();
            m_includeIfNotTheseFilterList = GetFilterIfNotTheseListByFileExtensions();
        }

        public bool CanAdd(string path, out string ikey)
        {
            ikey = null;
            return CanAddSearchResult(path, m_includeIfNotTheseFilterList.Count > 0, ref ikey);
        }

        public bool Update(List<ISearchResultViewModel> results, bool bRefreshing)
        {
            m_bIsRefreshing = bRefreshing;
            return UpdateUI(ref results);
        }

        public int NumToBuffer
        {
            get { return m_nNumToBuffer; }
        }
    }

    public class SearchLocalTests
    {
        [Fact]
        public void SearchProvidersLoadTheLocalAndWebSitePlugIns()
        {
            using (var domain = new IsolatedDomain("SearchLocal.dll", "SearchWeb.dll"))
            {
                domain.Run(LocalAndWebSite);
            }
        }

        // Runs where only Searches/SearchLocal.dll and SearchWeb.dll exist; names their types by
        // name only, as the isolated domain does not probe that folder.
        private static void LocalAndWebSite()
        {
            SearchProviders providers = SearchProviders.Instance;
            var changes = new List<string>();
            providers.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            AppBoxInfo.GetInstance().AppLangDir = "DE";
            providers.Initialize(AppBoxInfo.GetInstance(), false);

            IProvider local = providers.LocalSearchProvider;
            Assert.Equal("SearchLocal.LocalProvider", local.GetType().FullName);
            Assert.Equal(SearchProviders.kFileSystemProviderGuid, local.Guid);
            // The provider's language change reaches listeners as a change of LocalSearchProvider.
            Assert.Equal("DE", local.Language);
            Assert.Contains("LocalSearchProvider", changes);
            Assert.Same(local, providers.FindProviderById(SearchProviders.kFileSystemProviderGuid));
            // Without Windows Search (absent here) the local search walks the folders.
            Assert.Equal("SearchLocal.SlowSearch", local.NewSearch(null).GetType().FullName);

            // Unknown Guids fall back to the web site provider; it claims web addresses only.
            IProvider web = providers.WebSiteSearchProvider;
            Assert.Equal("SearchWeb.WebSiteProvider", web.GetType().FullName);
            Assert.Same(web, providers.FindProviderById(Guid.NewGuid()));
            Assert.Equal("http://127.0.0.1/page.html", web.GetFolder("http://127.0.0.1/page.html").Path);
            Assert.Null(web.GetFolder(Path.Combine(Path.GetTempPath(), "photo.jpg")));
            Assert.Empty(providers.OnlineLibraryProviders);
        }

        [Fact]
        public void CanAddSearchResultFollowsTheAssetFilter()
        {
            string ikey;
            // No filter: any file, its key the upper-case extension.
            Assert.True(new LocalSearchProbe().CanAdd("/d/notes.txt", out ikey));
            Assert.Equal(".TXT", ikey);

            var photos = new LocalSearchProbe(AssetType.Photo);
            Assert.True(photos.CanAdd("/d/a.jpg", out ikey));
            Assert.False(photos.CanAdd("/d/a.cdr", out ikey));
            Assert.False(photos.CanAdd("/d/a.txt", out ikey));

            // "Other" keeps what no known list names; together with Template the .CDT files too.
            var other = new LocalSearchProbe(AssetType.Template, AssetType.Unknown);
            Assert.True(other.CanAdd("/d/a.txt", out ikey));
            Assert.True(other.CanAdd("/d/a.cdt", out ikey));
            Assert.False(other.CanAdd("/d/a.png", out ikey));
            Assert.False(other.CanAdd("/d/a.exe", out ikey));
        }

        [Fact]
        public void CanAddSearchResultFollowsTheTemplateCategory()
        {
            string folder = TelvoRoTests.NewFolder();
            try
            {
                string flyer = TelvoRoTests.MakeZip(folder, "a.cdt", "<metadata><Template_Type>Flyer</Template_Type><Template_Industry>Food</Template_Industry></metadata>");
                string brochure = TelvoRoTests.MakeZip(folder, "b.cdt", "<metadata><Template_Type>Brochure</Template_Type><Template_Industry>Food</Template_Industry></metadata>");
                string ikey;
                var search = new LocalSearchProbe(AssetType.Template);
                search.TemplateType = "flyer";
                search.TemplateIndustry = "FOOD";
                Assert.True(search.CanAdd(flyer, out ikey));
                Assert.False(search.CanAdd(brochure, out ikey));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UpdateUIHandsOverByBufferAndStopsAtTheLimit()
        {
            var search = new LocalSearchProbe();
            search.MaxNumResultsToGet = 40;
            var results = new List<ISearchResultViewModel> { null };

            // A refresh gathers without touching Results and only tells whether the limit is reached.
            Assert.False(search.Update(results, true));
            Assert.Equal(0, search.Results.Count);
            Assert.Single(results);

            Assert.False(search.Update(results, false));
            Assert.Equal(1, search.Results.Count);
            Assert.Empty(results);

            // Past 30 shown results the batches grow by 250, so later items wait in the list ...
            for (int i = 0; i < 30; i++)
            {
                results.Add(null);
                search.Update(results, false);
            }
            Assert.Equal(251, search.NumToBuffer);
            results.Add(null);
            Assert.False(search.Update(results, false));
            Assert.Equal(31, search.Results.Count);

            // ... until they would reach the limit, which ends the search.
            results.AddRange(new ISearchResultViewModel[8]);
            Assert.True(search.Update(results, false));
            Assert.Equal(40, search.Results.Count);
        }
    }
}
