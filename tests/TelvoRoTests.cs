using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using TelvoRo;
using Xunit;

namespace Tests
{
    public class TelvoRoTests
    {
        private static string MakeZip(string folder, string name, string metadata, byte[] thumbnail = null)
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

        private static string NewFolder()
        {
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
                byte[] thumb = { 1, 2, 3, 4 };
                string path = MakeZip(folder, "brick.fill",
                    "<metadata><Identifier>" + id + "</Identifier><Keywords><string lang=\"en\">red;brick</string></Keywords>" +
                    "<Title><string lang=\"en\">Red brick</string></Title><FillType>vectorTile</FillType></metadata>", thumb);

                Assert.True(ZipContainer.IsZipContainer(path));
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
        public void NonContainersAreRefused()
        {
            string folder = NewFolder();
            try
            {
                string text = Path.Combine(folder, "notes.txt");
                File.WriteAllText(text, "not a zip");
                string plainZip = MakeZip(folder, "plain.zip", null, new byte[] { 1 });
                string noFillType = MakeZip(folder, "asset.zip", "<metadata><Identifier>" + Guid.NewGuid() + "</Identifier></metadata>");

                Assert.False(ZipContainer.IsZipContainer(text));
                Assert.False(ZipContainer.IsZipContainer(plainZip));
                Assert.False(ZipContainer.IsZipContainer(folder));
                Assert.Throws<InvalidDataException>(() => new ZipContainer(text, ZipFileOpenMode.ReadOnly));
                Assert.Throws<InvalidDataException>(() => new ZipContainer(plainZip, ZipFileOpenMode.ReadWrite));
                Assert.Throws<InvalidDataException>(() => new FillContainer(noFillType, ZipFileOpenMode.ReadOnly));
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
            builder.SetSearchTokens(new List<string> { "en" }, new List<string> { "red", "OR", "\"big car\"", "NOT", "blue" });
            builder.SetFolders(true, new List<string> { @"Clipart\Animals" });
            Assert.Equal("((keywords_en:red OR titles_en:red) OR (keywords_en:\"big car\" OR titles_en:\"big car\") AND NOT (keywords_en:blue OR titles_en:blue))" +
                " AND (folder:\"Clipart\\Animals\" OR folder:\"Clipart\\Animals\\*\")", builder.Build());

            builder = new SearchCriteriaBuilder();
            builder.SetSearchTokens(new List<string> { "en", "de" }, new List<string> { "(", "a", ")", "b" });
            Assert.Equal("(( (keywords_en:a OR titles_en:a OR keywords_de:a OR titles_de:a) ) AND (keywords_en:b OR titles_en:b OR keywords_de:b OR titles_de:b))", builder.Build());
            builder.SetFolders(false, new List<string> { "Fills", "Photos" });
            Assert.EndsWith(") AND (folder:\"Fills\" OR folder:\"Photos\")", builder.Build());
        }

        [Fact]
        public void MultiLanguageStringFallsBackToEnglishThenTheFirst()
        {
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
