/*
 * Checks the Providers library piece by piece: plug-in loading, keyword parsing of HybridSearch
 * into tokens and a filename regex, asset-type extension filters, search start and stop across
 * threads, change events of SearchList, VirtualFolder children, the JSON of CachedMetaData and the
 * registry map of MediaKeys. Tests that need fresh per-AppDomain singletons or their own registry
 * store put their body in a static method and run it through IsolatedDomain. The other tests build
 * objects directly, most searches through the Search helper, which gives a HybridSearch over a
 * VirtualFolder with no dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using Cyrofen.Utilities;
using Microsoft.Win32;
using Providers;
using Xunit;

namespace Tests
{
    public class ProvidersTests
    {
        [Fact]
        public void SearchProvidersWithoutSearchesFolderLoadNothing()
        {
            // No plug-in names, so the isolated folder gets no Searches folder at all.
            using (var domain = new IsolatedDomain())
            {
                domain.Run(NoPlugIns);
            }
        }

        /// <summary>
        /// Static so that IsolatedDomain's runner can invoke it by name inside the other domain.
        /// </summary>
        private static void NoPlugIns()
        {
            SearchProviders providers = SearchProviders.Instance;
            // With nothing to load this must finish without throwing and leave every provider slot
            // empty.
            providers.InitializeIPMDependentProviders(AppBoxInfo.GetInstance(), true);

            Assert.Null(providers.CyrofenContentSearchProvider);
            Assert.Empty(providers.ContentDiscProviders);
            Assert.Empty(providers.OnlineLibraryProviders);
            // The file-system Guid answers the (missing) local provider; unknown Guids fall back to the (missing) web site provider.
            Assert.Null(providers.FindProviderById(SearchProviders.kFileSystemProviderGuid));
            // The content provider was never loaded, so its Guid finds nothing either.
            Assert.Null(providers.FindProviderById(SearchProviders.kCyrofenContentGuid));
        }

        private static HybridSearch Search(string keywords)
        {
            // Setting Keywords parses at once, so Tokens and RegularExp can be read right after
            // construction.
            return new HybridSearch(new VirtualFolder("All"), false, null) { Keywords = keywords };
        }

        [Fact]
        public void KeywordsParseIntoTokensAndPattern()
        {
            // A quoted phrase stays one token; its pattern needs the words whole, any spaces between.
            HybridSearch phrase = Search("\"First Last\" Photo");
            // Tokens are lowercased; the phrase keeps its quotes.
            Assert.Equal(new[] { "\"first last\"", "photo" }, phrase.Tokens);
            Assert.Matches(phrase.RegularExp, "photo of first   last.jpg");
            // The phrase words must stay separate words: joined, or as the start of a longer word,
            // they do not match.
            Assert.DoesNotMatch(phrase.RegularExp, "photo of firstlast.jpg");
            Assert.DoesNotMatch(phrase.RegularExp, "photo of first lastname.jpg");

            // Terms are ANDed in either order; + and AND are the same.
            Assert.Equal(new[] { "red", "AND", "car" }, Search("red+car").Tokens);
            HybridSearch and = Search("red car");
            // "red car" matches "car red.png": the AND has no order.
            Assert.Matches(and.RegularExp, "car red.png");
            Assert.DoesNotMatch(and.RegularExp, "red bus.png");

            // | is OR; a leading - on a word is NOT, a hyphen inside a word is not.
            HybridSearch or = Search("red | blue");
            // | becomes the OR token.
            Assert.Equal(new[] { "red", "OR", "blue" }, or.Tokens);
            Assert.Matches(or.RegularExp, "blue.png");
            HybridSearch not = Search("red -blue");
            Assert.Equal(new[] { "red", "NOT", "blue" }, not.Tokens);
            Assert.Matches(not.RegularExp, "red car.png");
            Assert.DoesNotMatch(not.RegularExp, "red blue.png");
            // NOT excludes blue anywhere in the name, before or after red.
            Assert.DoesNotMatch(not.RegularExp, "blue red.png");
            Assert.Equal(new[] { "red-blue" }, Search("red-blue").Tokens);
            // A leading NOT is kept, unlike a leading AND, which is dropped.
            Assert.Equal(new[] { "NOT", "blue", "red" }, Search("-blue red").Tokens);

            // Parentheses are tokens of their own; operators before the first and after the last term are dropped.
            Assert.Equal(new[] { "(", "red", "OR", "blue", ")", "car" }, Search("AND (red or blue) car OR").Tokens);
            // Only operators and no term leave both Tokens and RegularExp null.
            Assert.Null(Search("AND or").Tokens);
            Assert.Null(Search("AND or").RegularExp);
            Assert.Null(Search("").Tokens);

            // Other pattern characters are plain text; * and ? are filename wildcards, and "*.*" matches every name.
            Assert.Matches(Search("[draft c:\\").RegularExp, "old [draft] c:\\ copy.png");
            HybridSearch wildcards = Search("red *.jpg c?r");
            Assert.Matches(wildcards.RegularExp, "red car.jpg");
            // *.jpg requires the jpg extension, so the same name with .png fails.
            Assert.DoesNotMatch(wildcards.RegularExp, "red car.png");
            // "*.*" also matches a name with no dot.
            Assert.Matches(Search("*.*").RegularExp, "Folder");
        }

        [Fact]
        public void AssetTypeFiltersGiveExtensionLists()
        {
            HybridSearch search = Search("red");
            // No asset filter gives an empty extension list.
            Assert.Empty(search.GetFilterListByFileExtensions());

            search.AssetFilterList = new List<AssetType> { AssetType.Fill, AssetType.Template, AssetType.ImageList, AssetType.Fill };
            // The repeated Fill gives one entry; extensions are uppercase with a leading dot.
            Assert.Equal(new[] { ".FILL", ".CDT", ".CPT" }, search.GetFilterListByFileExtensions());

            // PatternBitmap is BitmapPattern; fonts come after the vector formats.
            search.AssetFilterList = new List<AssetType> { AssetType.Font, AssetType.PatternBitmap, AssetType.VectorPattern };
            var expected = new List<string>(FiltersINI.BitmapFormats);
            expected.AddRange(FiltersINI.VectorFormats);
            expected.AddRange(FiltersINI.FontFormats);
            // The result comes out bitmap, vector, font, not in the order the types were listed.
            Assert.Equal(expected, search.GetFilterListByFileExtensions());
            // Known asset types give no exclusion list.
            Assert.Empty(search.GetFilterIfNotTheseListByFileExtensions());

            // Unknown (= Undefined) lists what the files must not be.
            search.AssetFilterList = new List<AssetType> { AssetType.Undefined };
            List<string> notThese = search.GetFilterIfNotTheseListByFileExtensions();
            Assert.Equal(new[] { ".EXE", ".DLL", ".FILL" }, notThese.GetRange(0, 3));
            Assert.Contains(".CDR", notThese);
            Assert.Contains(".JPG", notThese);
            Assert.Contains(".TTF", notThese);
            // Undefined fills only the exclusion list; the positive list stays empty.
            Assert.Empty(search.GetFilterListByFileExtensions());
        }

        [Fact]
        public void HybridSearchWithoutChildSearchesIsFinishedAtOnce()
        {
            HybridSearch search = new HybridSearch(new VirtualFolder("All"), false, System.Windows.Threading.Dispatcher.CurrentDispatcher);
            int progressEvents = 0;
            search.ProgressChanged += (s, e) => progressEvents++;
            search.Keywords = "red";

            Assert.True(search.StartSearch(false));
            Assert.Equal(100, search.Progress);
            // With no child searches the search reaches 100 at once and raises exactly two
            // progress events.
            Assert.Equal(2, progressEvents);
            search.Keywords = "";
            // Empty keywords give no tokens, so the search does not start.
            Assert.False(search.StartSearch(false));

            // StopSearch only asks a running search to stop; a search started meanwhile runs once it has.
            var entered = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            var bothDone = new ManualResetEvent(false);
            int runs = 0, completed = 0;
            search.Keywords = "blue";
            // The first progress event of the new run blocks until release, holding that run in
            // progress; Interlocked because handlers may run on other threads.
            search.ProgressChanged += (s, e) => { if (Interlocked.Increment(ref runs) == 1) { entered.Set(); release.WaitOne(10000); } };
            // Two completions mean both the blocked run and the one started during it finished.
            search.SearchCompleted += (s, e) => { if (Interlocked.Increment(ref completed) == 2) bothDone.Set(); };
            Assert.True(search.StartSearch(true));
            Assert.True(entered.WaitOne(10000));
            // A start while the first run is blocked is still accepted.
            Assert.True(search.StartSearch(true));
            release.Set();
            // The 10-second waits make a deadlock fail the test rather than hang it.
            Assert.True(bothDone.WaitOne(10000));
        }

        [Fact]
        public void SearchListRaisesOneEventPerChange()
        {
            var list = new SearchList<string>();
            var events = new List<NotifyCollectionChangedEventArgs>();
            list.CollectionChanged += (s, e) => events.Add(e);

            list.Add("b");
            // AddRange raises one Add event for both items, at index 1.
            list.AddRange(new List<string> { "c", "a" });
            list[0] = "d";
            // After the replace the list is d, c, a; index 1 removes "c".
            list.RemoveAt(1);
            // An index past the end raises no event and no exception.
            list.RemoveAt(5);
            // Sort raises one Reset, making five events in all.
            list.Sort(StringComparer.Ordinal);

            Assert.Equal(new[] { "a", "d" }, list);
            Assert.Equal(5, events.Count);
            Assert.Equal(NotifyCollectionChangedAction.Add, events[0].Action);
            Assert.Equal(0, events[0].NewStartingIndex);
            Assert.Equal(NotifyCollectionChangedAction.Add, events[1].Action);
            Assert.Equal(1, events[1].NewStartingIndex);
            Assert.Equal(new[] { "c", "a" }, events[1].NewItems);
            Assert.Equal(NotifyCollectionChangedAction.Replace, events[2].Action);
            Assert.Equal("d", events[2].NewItems[0]);
            Assert.Equal("b", events[2].OldItems[0]);
            Assert.Equal(NotifyCollectionChangedAction.Remove, events[3].Action);
            Assert.Equal("c", events[3].OldItems[0]);
            Assert.Equal(1, events[3].OldStartingIndex);
            Assert.Equal(NotifyCollectionChangedAction.Reset, events[4].Action);
        }

        [Fact]
        public void VirtualFolderKeepsChildrenPairedWithProviders()
        {
            var root = new VirtualFolder("Fills");
            var child = new VirtualFolder("Online fills");
            Assert.False(root.HasChildren);

            // A null provider is accepted and still paired with the child.
            root.AddChild(null, child);

            Assert.True(root.HasChildren);
            Assert.Same(child, root.Subfolders[0]);
            Assert.Single(root.SubfolderProviders);
            Assert.Null(root.FindSubfolder(child.Path));
        }

        [Fact]
        public void CachedMetaDataIsItsJson()
        {
            var metaData = new CachedMetaData { AssetType = "Template", Title = "Flyer", NumPages = 2, PageOrientation = 1, PageWidth = 8.5 };

            // ToString gives the JSON of every property, unset ones as null.
            string json = metaData.ToString();

            Assert.StartsWith("{", json);
            Assert.Contains("\"AssetSubType\":null", json);
            Assert.Contains("\"NumPages\":2", json);
            Assert.Contains("\"PageOrientation\":1", json);
            // The double is written unquoted as 8.5.
            Assert.Contains("\"PageWidth\":8.5", json);
            Assert.Contains("\"Title\":\"Flyer\"", json);
        }

        [Fact]
        public void MediaKeysMapVolumeLabelsToPaths()
        {
            // Runs in its own domain so the MediaKeys singleton reads the registry afresh and the
            // store lives in the temp folder.
            using (var domain = new IsolatedDomain())
            {
                domain.Run(ReadMediaKeys);
            }
        }

        private static void ReadMediaKeys()
        {
            // Mono keeps HKLM in files; this domain gets its own store before its first registry access.
            string previous = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            // The store sits in the isolated folder, which IsolatedDomain deletes on Dispose.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
            try
            {
                using (RegistryKey media = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Cyrofen\Media"))
                {
                    using (RegistryKey disc = media.CreateSubKey("Disc 1"))
                    {
                        disc.SetValue("VolumeLabel", "CLIPART1");
                        // The trailing slash is written on purpose; the map is expected without
                        // it.
                        disc.SetValue("Path", "/media/clipart/");
                    }
                    using (RegistryKey content = media.CreateSubKey("Cyrofen Content"))
                    {
                        content.SetValue("Path", "/srv/content");
                    }
                    using (RegistryKey broken = media.CreateSubKey("Disc 2"))
                    {
                        // Disc 2 has a label but no Path.
                        broken.SetValue("VolumeLabel", "NOPATH");
                    }
                }

                Hashtable map = MediaKeys.KeyMap;

                // Two entries: Disc 2 without a Path is left out.
                Assert.Equal(2, map.Count);
                Assert.Equal("/media/clipart", map["CLIPART1"]);
                // A subkey without VolumeLabel is keyed by its subkey name.
                Assert.Equal("/srv/content", map["Cyrofen Content"]);
            }
            finally
            {
                // Restored in finally so a failed assertion does not leave the override in place.
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", previous);
            }
        }
    }
}
