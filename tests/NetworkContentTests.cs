/*
 * Builds throwaway content roots in the temp folder, some holding a NetworkContent.db made from
 * the NetworkContent.sql schema plus a few rows, and checks NetworkContentDatabase against them.
 * Each test makes its own root with MakeContentRoot, sets ContentRoot on a new database object,
 * and reads answers through the reader-returning browse, search and category calls followed by
 * ReadNext. Rows flattens file results into one sorted string, so assertions do not depend on the
 * order the database returns rows in.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Providers;
using SearchOnline;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The network content database on a content root with a small database made from NetworkContent.sql.
    /// (NetworkProvider itself does not run under Mono: its InitializeRootPath builds a FileSystemFolder, a WPF-typed class.)
    /// </summary>
    public class NetworkContentTests
    {
        /// <summary>
        /// Expected paths are built with the platform separator, so the same assertions hold on
        /// Windows and Mono.
        /// </summary>
        private static readonly char S = Path.DirectorySeparatorChar;

        /// <summary>
        /// With bWithDatabase false the folder stays empty, which is the case the availability test
        /// needs.
        /// </summary>
        private static string MakeContentRoot(bool bWithDatabase)
        {
            // A fresh Guid per call gives each test its own folder, so no two tests share a
            // database.
            string root = Path.Combine(Path.GetTempPath(), "NetworkContent" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            if (!bWithDatabase)
                return root;
            // CodeBase gives the build folder where NetworkContent.sql is placed, rather than a
            // shadow-copy location that may lack it.
            string schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(new Uri(typeof(NetworkContentDatabase).Assembly.CodeBase).LocalPath), "NetworkContent.sql"));
            // The file must be named NetworkContent.db directly in the root, since that is where
            // the database object is expected to find it.
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(root, "NetworkContent.db")))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                // Worked example of the columns as the tests read them: cat.cdr is in folder 3
                // ('Clipart/Animals'), has type index 0 (AssetTypes[0] is Clipart) and a NULL
                // subtype, which ReadNext reports as -1; its last value, 1, is what GetFullPath
                // returns as isVisible, while flyer.cdt has 0.
                command.CommandText = schema + @"
                    INSERT INTO asset_types VALUES (0, 6), (1, 8);                  -- Clipart, Template
                    INSERT INTO asset_subtypes VALUES (0, 4);                        -- Generic
                    INSERT INTO folders VALUES (1, NULL, ''), (2, 1, 'Clipart'), (3, 2, 'Clipart/Animals'), (4, 1, 'Templates');
                    INSERT INTO files VALUES (1, 'cat.cdr', 3, 0, NULL, 1), (2, 'dog.cdr', 3, 0, NULL, 1), (3, 'tree.cdr', 2, 0, NULL, 1),
                                             (4, 'card.cdt', 4, 1, 0, 1), (5, 'flyer.cdt', 4, 1, 0, 0);
                    INSERT INTO keywords VALUES (1, 'EN', 'cat'), (1, 'EN', 'animal'), (1, 'EN', 'pet'), (1, 'DE', 'Katze'),
                        (2, 'EN', 'dog'), (2, 'EN', 'animal'), (2, 'EN', 'pet'), (3, 'EN', 'tree'), (3, 'DE', 'Äste'), (4, 'EN', 'business card'),
                        (5, 'EN', 'flyer'), (5, 'EN', 'pet');
                    INSERT INTO template_categories VALUES (4, 0, 'EN', 'Business Card'), (4, 0, 'DE', 'Visitenkarte'),
                        (5, 0, 'EN', 'Flyer'), (4, 1, 'EN', 'Retail'), (5, 1, 'EN', 'Retail');";
                // The schema and every insert run as one multi-statement batch; disposing the
                // connection closes the file before the tests open it.
                command.ExecuteNonQuery();
            }
            return root;
        }

        /// <summary>
        /// The rows of a file search as "name:asset type:subtype" (subtype "-" for none), sorted.
        /// </summary>
        private static string Rows(NetworkContentDatabase db, DbDataReader reader)
        {
            // fileID and folderID are read but not used; only the name, type and subtype go into
            // the text.
            var rows = new List<string>();
            while (db.ReadNext(reader, out int fileID, out string fileName, out int folderID, out int typeIdx, out int subTypeIdx))
                rows.Add(fileName + ":" + db.AssetTypes[typeIdx] + ":" + (subTypeIdx == -1 ? "-" : db.AssetSubTypes[subTypeIdx].ToString()));
            // Sorting makes the result independent of row order; an empty result joins to "", and
            // Split(' ').Length counts rows.
            rows.Sort();
            return string.Join(" ", rows);
        }

        [Fact]
        public void DatabaseAnswersBrowseKeywordBooleanAndTemplateSearches()
        {
            string root = MakeContentRoot(true);
            var db = new NetworkContentDatabase { ContentRoot = root };
            // Setting ContentRoot to a root holding the database is enough for it to become
            // available.
            Assert.True(db.IsAvailable);

            // browse: one folder, or everything when the scope is recursive (NetworkSearch keeps the rows below the scope)
            int? animals = db.GetSearchFolderID(root + S + "clipart" + S + "animals", false);
            // The lowercase path still finds the folder stored as 'Clipart/Animals', so the folder
            // lookup ignores case.
            Assert.Equal("cat.cdr:Clipart:- dog.cdr:Clipart:-", Rows(db, db.BeginBrowseByFolder(animals)));
            Assert.Null(db.GetSearchFolderID(root + S + "Clipart", true));
            // A null folder ID means no folder condition: all five files come back.
            Assert.Equal(5, Rows(db, db.BeginBrowseByFolder(null)).Split(' ').Length);
            // An unknown folder still gives a reader; it just yields no rows.
            Assert.Equal("", Rows(db, db.BeginBrowseByFolder(db.GetSearchFolderID(root + S + "Missing", false))));

            // one keyword: any language, ignoring case (also outside ASCII), * as wildcard, within a folder; a stray ) leaves no condition
            Assert.Equal("cat.cdr:Clipart:-", Rows(db, db.SearchBySingleKeyword("katze", null)));
            // tree.cdr is found by its DE keyword although no language was asked for.
            Assert.Equal("tree.cdr:Clipart:-", Rows(db, db.SearchBySingleKeyword("äste", null)));
            Assert.Equal(Rows(db, db.BeginBrowseByFolder(null)), Rows(db, db.SearchBySingleKeyword(")", null)));
            Assert.Equal("cat.cdr:Clipart:- dog.cdr:Clipart:-", Rows(db, db.SearchBySingleKeyword("ani*", animals)));
            // The root folder itself holds no files, so a non-recursive scope there finds nothing
            // even though ani* matches.
            Assert.Equal("", Rows(db, db.SearchBySingleKeyword("ani*", db.GetSearchFolderID(root, false))));
            // % is taken literally rather than as an SQL wildcard, so it matches no keyword.
            Assert.Equal("", Rows(db, db.SearchBySingleKeyword("an%", null)));

            // boolean: implicit AND, OR, NOT with parentheses, phrases
            Assert.Equal("", Rows(db, db.BeginBooleanSearch(new List<string> { "animal", "tree" }, null, null, null)));
            Assert.Equal("cat.cdr:Clipart:- dog.cdr:Clipart:- tree.cdr:Clipart:-",
                Rows(db, db.BeginBooleanSearch(new List<string> { "animal", "OR", "tree" }, null, null, null)));
            // pet matches cat, dog and flyer; removing dog and flyer leaves only cat.
            Assert.Equal("cat.cdr:Clipart:-",
                Rows(db, db.BeginBooleanSearch(new List<string> { "pet", "NOT", "(", "dog", "OR", "flyer", ")" }, null, null, null)));
            // The quoted phrase must match the whole keyword 'business card'.
            Assert.Equal("card.cdt:Template:Generic", Rows(db, db.BeginBooleanSearch(new List<string> { "\"business card\"" }, null, null, null)));
            // The fourth argument keeps only templates with the Retail industry: of the pet files
            // only flyer.cdt has one.
            Assert.Equal("flyer.cdt:Template:Generic", Rows(db, db.BeginBooleanSearch(new List<string> { "pet" }, null, null, "Retail")));

            // template search by type and industry
            Assert.Equal("flyer.cdt:Template:Generic", Rows(db, db.BeginTemplateSearch("Flyer", null)));
            Assert.Equal("card.cdt:Template:Generic flyer.cdt:Template:Generic", Rows(db, db.BeginTemplateSearch(null, "Retail")));
            // Type and industry filters combine: Flyer exists but not with Education.
            Assert.Equal("", Rows(db, db.BeginTemplateSearch("Flyer", "Education")));
        }

        [Fact]
        public void DatabaseGivesPathsSubfoldersAndTemplateCategoriesPerLanguage()
        {
            string root = MakeContentRoot(true);
            var db = new NetworkContentDatabase { ContentRoot = root };

            // The full path joins the root, the folder's relative path ('Templates' for folder 4)
            // and the file name.
            Assert.Equal(root + S + "Templates" + S + "flyer.cdt", db.GetFullPath("flyer.cdt", 4, out int isVisible));
            Assert.Equal(0, isVisible);
            db.GetFullPath("cat.cdr", 3, out isVisible);
            Assert.Equal(1, isVisible);

            var paths = new List<string>();
            // Non-recursive: only direct children of the root, not Clipart/Animals; the order is
            // not fixed, hence the sort.
            db.FindSubFolders(root, false, new Regex(".*"), paths);
            Assert.Equal(new[] { root + S + "Clipart", root + S + "Templates" }, paths.OrderBy(p => p));
            paths.Clear();
            // Recursive search reaches the nested folder; Clipart and Templates do not match the
            // pattern and are left out.
            db.FindSubFolders(root, true, new Regex("(\\W|\\s|^)anim", RegexOptions.IgnoreCase), paths);
            Assert.Equal(new[] { root + S + "Clipart" + S + "Animals" }, paths);

            var categories = new List<string>();
            DbDataReader reader = db.BeginTemplateCategorySearch(NetworkContentDatabase.TemplateCategory.Type);
            // "de" matches rows stored as "DE", and the locale comes back as stored.
            while (db.ReadNext(reader, "de", out string path, out string category, out string locale))
                categories.Add(category + "|" + locale + "|" + path);
            // Only card.cdt has a DE type row; flyer.cdt's EN 'Flyer' is not given in its place.
            Assert.Equal(new[] { "Visitenkarte|DE|" + root + S + "Templates" + S + "card.cdt" }, categories);
            categories.Clear();
            reader = db.BeginTemplateCategorySearch(NetworkContentDatabase.TemplateCategory.Industry);
            while (db.ReadNext(reader, "EN", out string path, out string category, out string locale))
                categories.Add(category);
            // Each template with a Retail row contributes one entry, so the duplicate is kept.
            Assert.Equal(new[] { "Retail", "Retail" }, categories);
        }

        [Fact]
        public void DatabaseIsFoundFromTheContentRootAndIsNotAvailableWithoutOne()
        {
            string empty = MakeContentRoot(false);
            var db = new NetworkContentDatabase { ContentRoot = empty };
            Assert.False(db.IsAvailable);
            // Checking availability does not create the database file.
            Assert.False(File.Exists(Path.Combine(empty, "NetworkContent.db")));

            // as NetworkProvider.InitializeRootPath does when the root changes
            db.DatabaseLocation = null;
            // With DatabaseLocation cleared, the new root's database is found.
            db.ContentRoot = MakeContentRoot(true);
            Assert.True(db.IsAvailable);
            // AssetTypes follows the asset_types rows by index: 0 Clipart, 1 Template.
            Assert.Equal(new[] { AssetType.Clipart, AssetType.Template }, db.AssetTypes);
        }
    }
}
