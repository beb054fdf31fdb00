/*
 * Exercises FileUtils, FontUtils and FiltersINI against a temporary folder. xUnit builds a new
 * instance for each test, so every test gets its own folder, created in the constructor and
 * removed in Dispose. The download test serves files through StandIn, which runs Python's
 * http.server on a free loopback port.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Cyrofen.Utilities;
using Xunit;

namespace Tests
{
    public class UtilitiesTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "UtilitiesTests-" + Guid.NewGuid().ToString("N"));

        public UtilitiesTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void UniqueNameNumbersPastTakenFilesAndFolders()
        {
            Assert.Equal(Path.Combine(m_Folder, "a.txt"), FileUtils.GetUniqueName(m_Folder, "a.txt"));
            File.WriteAllText(Path.Combine(m_Folder, "a.txt"), "");
            File.WriteAllText(Path.Combine(m_Folder, "a (2).txt"), "");
            Directory.CreateDirectory(Path.Combine(m_Folder, "a (3).txt"));
            // "a.txt", "a (2).txt" and the folder "a (3).txt" are all taken, since folders count
            // like files, so the next free name is "a (4).txt".
            Assert.Equal(Path.Combine(m_Folder, "a (4).txt"), FileUtils.GetUniqueName(m_Folder, "a.txt"));
        }

        [Fact]
        public void WebAddressesAreAbsoluteHttpOnly()
        {
            Assert.True(FileUtils.IsWebAddress("http://example.com/page"));
            Assert.True(FileUtils.IsWebAddress("https://example.com"));
            // Scheme-relative, relative, non-http schemes, local paths and null are all rejected;
            // notWeb is passed as the message so a failure names the input.
            foreach (string notWeb in new[] { "www.example.com", "//cdn.example.com/a.png", "/img/a.png", "ftp://example.com/a", Path.Combine(m_Folder, "a.htm"), null })
                Assert.False(FileUtils.IsWebAddress(notWeb), notWeb);
        }

        [Fact]
        public void FontFilesAreKnownByExtensionAlsoInDownloadNames()
        {
            // The extension match ignores case and works on a full path or a bare name.
            Assert.True(FontUtils.IsFontFile(@"C:\Fonts\arial.TTF"));
            Assert.True(FontUtils.IsFontFile("serif.otf"));
            Assert.False(FontUtils.IsFontFile("photo.png"));
            Assert.False(FontUtils.IsFontFile(null));
            // Downloaded content is named after the last part of its address, without the query.
            string name = FileUtils.DownloadContentFileName("http://example.com/fonts/serif.ttf?key=1");
            Assert.Equal("serif.ttf", name);
            Assert.True(FontUtils.IsFontFile(name));
        }

        [Fact]
        public void FilterListsComeFromTheShippedIni()
        {
            // Every entry must be an upper-case extension with its leading dot, such as ".JPG",
            // because the search filters compare against that form.
            Assert.Contains(".JPG", FiltersINI.BitmapFormats);
            Assert.Contains(".CDR", FiltersINI.VectorFormats);
            Assert.Contains(".TTF", FiltersINI.FontFormats);
            Assert.All(FiltersINI.BitmapFormats.Concat(FiltersINI.VectorFormats).Concat(FiltersINI.FontFormats),
                       e => Assert.Matches("^\\.[A-Z0-9]+$", e));
        }

        [Fact]
        public void ShortcutRoundTripAndNonShortcuts()
        {
            // The space in the target name checks that such paths survive the shortcut round trip.
            string target = Path.Combine(m_Folder, "Target Folder");
            Directory.CreateDirectory(target);
            // CreateShortcut adds ".lnk" to the link name, as the read below shows.
            Assert.True(FileUtils.CreateShortcut(target, Path.Combine(m_Folder, "Link")));
            Assert.Equal(target, FileUtils.GetShortCutTargetPath(Path.Combine(m_Folder, "Link.lnk")));

            string plain = Path.Combine(m_Folder, "plain.txt");
            string broken = Path.Combine(m_Folder, "broken.lnk");
            File.WriteAllText(plain, "text");
            File.WriteAllText(broken, "not a shell link");
            // A plain file and a .lnk that is not a shell link both give null or empty rather than
            // throwing.
            Assert.True(string.IsNullOrEmpty(FileUtils.GetShortCutTargetPath(plain)));
            Assert.True(string.IsNullOrEmpty(FileUtils.GetShortCutTargetPath(broken)));
        }

        [Fact]
        public void DownloadsWhenMissingOrRemoteIsNewerAndNothingWhenRefused()
        {
            // Python's file server sends each file's time as Last-Modified.
            string served = Path.Combine(m_Folder, "served");
            string remote = Path.Combine(served, "thumb.png");
            Directory.CreateDirectory(served);
            File.WriteAllText(remote, "v1");
            // v1 is dated a day back, so it counts as old from the start.
            File.SetLastWriteTimeUtc(remote, DateTime.UtcNow.AddDays(-1));
            string folder = Path.Combine(m_Folder, "cache");
            using (var server = new StandIn("-m http.server --bind 127.0.0.1 --directory \"" + served + "\" {0}"))
            {
                var uri = new Uri("http://127.0.0.1:" + server.Port + "/thumb.png");
                string file = Path.Combine(folder, "thumb.png");
                FileUtils.DownloadFileIfNew(uri, folder, "thumb.png");
                Assert.Equal("v1", File.ReadAllText(file));

                // The content changes but its time stays a day old, so the remote is not newer and
                // the cached v1 stays.
                File.WriteAllText(remote, "v2");
                File.SetLastWriteTimeUtc(remote, DateTime.UtcNow.AddDays(-1));
                FileUtils.DownloadFileIfNew(uri, folder, "thumb.png");
                Assert.Equal("v1", File.ReadAllText(file));

                // Dating the remote a day ahead makes it newer, so v2 replaces the cached copy.
                File.SetLastWriteTimeUtc(remote, DateTime.UtcNow.AddDays(1));
                FileUtils.DownloadFileIfNew(uri, folder, "thumb.png");
                Assert.Equal("v2", File.ReadAllText(file));
            }
            // Nothing listens there now: nothing is written, and nothing is thrown.
            FileUtils.DownloadFileIfNew(new Uri("http://127.0.0.1:" + StandIn.FreePort() + "/thumb.png"), folder, "other.png");
            Assert.False(File.Exists(Path.Combine(folder, "other.png")));
        }
    }
}
