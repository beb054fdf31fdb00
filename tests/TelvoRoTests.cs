/*
 * Builds zip containers on disk from a metadata XML string and an optional thumbnail, then checks
 * how ZipContainer and FillContainer read, rewrite and refuse them, along with the query text
 * SearchCriteriaBuilder writes and the language fallback of MultiLanguageString. MakeZip and
 * NewFolder are internal so that other test classes, such as the template filter test in
 * SearchLocalTests, can build containers the same way. Each file-based test makes its own
 * temporary folder and deletes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using TelvoRo;
using Xunit;

namespace Tests
{
    public class TelvoRoTests
    {
        /// <summary>
        /// Writes the parts into a folder named name + ".content" and zips that folder's contents
        /// into folder/name. A null metadata or thumbnail leaves that entry out, so callers can
        /// build containers missing either part. ZipFile.CreateFromDirectory throws if the target
        /// file exists, so each name must be unique within a folder; the .content folder stays
        /// behind and goes when the test deletes the whole folder.
        /// </summary>
        internal static string MakeZip(string folder, string name, string metadata, byte[] thumbnail = null)
        {
            string content = Path.Combine(folder, name + ".content");
            Directory.CreateDirectory(content);
            if (metadata != null)
                File.WriteAllText(Path.Combine(content, "metadata.xml"), metadata);
            if (thumbnail != null)
                File.WriteAllBytes(Path.Combine(content, "thumbnail.png"), thumbnail);
            string path = Path.Combine(folder, name);
            ZipFile.CreateFromDirectory(content, path);
            return path;
        }

        internal static string NewFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so tests running in parallel
            // never share a folder.
            string folder = Path.Combine(Path.GetTempPath(), "TelvoRoTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void FillContainerKeepsMetadataAndThumbnail()
        {
            string folder = NewFolder();
            try
            {
                Guid id = Guid.NewGuid();
                // These four bytes are not a real PNG; the test expects GetThumbnail to hand them
                // back unchanged.
                byte[] thumb = { 1, 2, 3, 4 };
                string path = MakeZip(folder, "brick.fill",
                    "<metadata><Identifier>" + id + "</Identifier><Keywords><string lang=\"en\">red;brick</string></Keywords>" +
                    "<Title><string lang=\"en\">Red brick</string></Title><FillType>vectorTile</FillType></metadata>", thumb);

                Assert.True(ZipContainer.IsZipContainer(path));
                // Opened ReadWrite so a German title can be added. The read-only reopen below then
                // checks that the new title was written and that the identifier, keywords, English
                // title and thumbnail all survived the rewrite.
                using (var fill = new FillContainer(path, ZipFileOpenMode.ReadWrite))
                {
                    Assert.Equal(FillType.vectorTile, fill.Type);
                    MultiLanguageString titles = fill.GetMultiLanguageStringMetadata(MetadataProperty.Title);
                    titles.SetLangString("de", "Roter Ziegel");
                    fill.SetMultiLanguageStringMetadata(MetadataProperty.Title, titles);
                    fill.Close();
                }
                using (var zip = new ZipContainer(path, ZipFileOpenMode.ReadOnly))
                {
                    Assert.Equal(id, zip.GetGUIDMetadata(MetadataProperty.Identifier));
                    Assert.Equal("red;brick", zip.GetMultiLanguageStringMetadata(MetadataProperty.Keywords).GetLangString("en"));
                    MultiLanguageString titles = zip.GetMultiLanguageStringMetadata(MetadataProperty.Title);
                    Assert.Equal("Red brick", titles.GetLangString("en"));
                    Assert.Equal("Roter Ziegel", titles.GetLangString("de"));
                    // The test expects GetThumbnail to return a MemoryStream holding the stored
                    // bytes unchanged for the requested 256 by 256 size.
                    using (var stream = (MemoryStream)zip.GetThumbnail(256, 256))
                        Assert.Equal(thumb, stream.ToArray());
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TiledPreviewRepeatsTheTileOfAFill()
        {
            string folder = NewFolder();
            try
            {
                // The bitmapTile fill gets a tile.png entry added below. The fountain fill has
                // neither a tile nor a thumbnail.
                string path = MakeZip(folder, "dots.fill", "<metadata><FillType>bitmapTile</FillType></metadata>");
                string fountain = MakeZip(folder, "fountain.fill", "<metadata><FillType>fountain</FillType></metadata>");
                using (var tile = new Bitmap(10, 10))
                {
                    // Two differently placed coloured pixels on an otherwise transparent tile make
                    // any offset, flip or scaling in the preview show up.
                    tile.SetPixel(0, 0, Color.Red);
                    tile.SetPixel(9, 4, Color.Blue);
                    // Update mode adds tile.png to the finished zip. Disposing the entry stream
                    // and then the archive writes it out before FillContainer opens the file.
                    using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Update))
                    using (Stream entry = zip.CreateEntry("tile.png").Open())
                        tile.Save(entry, ImageFormat.Png);

                    using (var fill = new FillContainer(path, ZipFileOpenMode.ReadOnly))
                    using (var preview = new Bitmap(fill.GetImageForTiledPreview(400, 200)))
                    {
                        Assert.Equal(new Size(400, 200), preview.Size);
                        // Every preview pixel must equal the tile pixel at (x mod 10, y mod 10);
                        // for example (23, 14) maps to (3, 4). A 400 by 200 preview holds exactly
                        // 40 by 20 whole tiles.
                        for (int y = 0; y < 200; y++)
                            for (int x = 0; x < 400; x++)
                                Assert.Equal(tile.GetPixel(x % 10, y % 10).ToArgb(), preview.GetPixel(x, y).ToArgb());
                    }
                }
                // Neither tile nor thumbnail: no stream, which the item's preview turns into its thumbnail.
                using (var fill = new FillContainer(fountain, ZipFileOpenMode.ReadOnly))
                    Assert.Null(fill.GetImageForTiledPreview(400, 200));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NonContainersAreRefused()
        {
            string folder = NewFolder();
            try
            {
                // Each case is rejected for a different reason: a file that is not a zip, a zip
                // with only a thumbnail and no metadata, metadata without FillType, and metadata
                // XML that is not closed.
                string text = Path.Combine(folder, "notes.txt");
                File.WriteAllText(text, "not a zip");
                string plainZip = MakeZip(folder, "plain.zip", null, new byte[] { 1 });
                string noFillType = MakeZip(folder, "asset.zip", "<metadata><Identifier>" + Guid.NewGuid() + "</Identifier></metadata>");
                string broken = MakeZip(folder, "broken.zip", "<metadata><Title>");

                Assert.False(ZipContainer.IsZipContainer(text));
                Assert.False(ZipContainer.IsZipContainer(plainZip));
                // A directory path is refused as well, instead of throwing.
                Assert.False(ZipContainer.IsZipContainer(folder));
                Assert.False(ZipContainer.IsZipContainer(broken));
                // A container another program holds open without sharing cannot be read (Mono too
                // refuses the second open with a sharing violation); once closed it reads again below.
                using (new FileStream(noFillType, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    Assert.False(ZipContainer.IsZipContainer(noFillType));
                // The constructors throw InvalidDataException for inputs IsZipContainer rejects.
                // FillContainer also demands a FillType, while ZipContainer accepts asset.zip,
                // which lacks one.
                Assert.Throws<InvalidDataException>(() => new ZipContainer(text, ZipFileOpenMode.ReadOnly));
                Assert.Throws<InvalidDataException>(() => new ZipContainer(plainZip, ZipFileOpenMode.ReadWrite));
                Assert.Throws<InvalidDataException>(() => new FillContainer(noFillType, ZipFileOpenMode.ReadOnly));
                // asset.zip has no thumbnail.png entry, so GetThumbnail returns null.
                using (var zip = new ZipContainer(noFillType, ZipFileOpenMode.ReadOnly))
                    Assert.Null(zip.GetThumbnail(256, 256));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SearchCriteriaBuilderWritesTheQueryGrammar()
        {
            var builder = new SearchCriteriaBuilder();
            Assert.Equal("", builder.Build());
            // Each term expands to keywords_<lang> and titles_<lang> alternatives. A quoted phrase
            // keeps its quotes, and OR and NOT pass through as operators, with AND placed before
            // NOT. With the first SetFolders argument true, each folder matches itself or anything
            // below it through the \* form.
            builder.SetSearchTokens(new List<string> { "en" }, new List<string> { "red", "OR", "\"big car\"", "NOT", "blue" });
            builder.SetFolders(true, new List<string> { @"Clipart\Animals" });
            Assert.Equal("((keywords_en:red OR titles_en:red) OR (keywords_en:\"big car\" OR titles_en:\"big car\") AND NOT (keywords_en:blue OR titles_en:blue))" +
                " AND (folder:\"Clipart\\Animals\" OR folder:\"Clipart\\Animals\\*\")", builder.Build());

            builder = new SearchCriteriaBuilder();
            // Parentheses pass through with surrounding spaces, two languages give four fields per
            // term, and adjacent terms are joined by AND.
            builder.SetSearchTokens(new List<string> { "en", "de" }, new List<string> { "(", "a", ")", "b" });
            Assert.Equal("(( (keywords_en:a OR titles_en:a OR keywords_de:a OR titles_de:a) ) AND (keywords_en:b OR titles_en:b OR keywords_de:b OR titles_de:b))", builder.Build());
            // With false, only the exact folder names are ORed together; the query part is
            // unchanged.
            builder.SetFolders(false, new List<string> { "Fills", "Photos" });
            Assert.EndsWith(") AND (folder:\"Fills\" OR folder:\"Photos\")", builder.Build());
        }

        [Fact]
        public void MultiLanguageStringFallsBackToEnglishThenTheFirst()
        {
            // A string with no languages returns null. Lookups ignore case ("FR" finds "fr"). A
            // missing language falls back to English if present, otherwise to the first language
            // set.
            var s = new MultiLanguageString();
            Assert.Null(s.GetLangString("en"));
            s.SetLangString("fr", "rouge");
            Assert.Equal("rouge", s.GetLangString("DE"));
            s.SetLangString("en", "red");
            Assert.Equal("red", s.GetLangString("DE"));
            Assert.Equal("rouge", s.GetLangString("FR"));
        }
    }
}
