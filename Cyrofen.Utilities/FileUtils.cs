using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Cyrofen.Utilities
{
    public static class FileUtils
    {
        private static readonly Guid kShellLinkClsid = new Guid("00021401-0000-0000-C000-000000000046");
        private static readonly HashSet<string> m_DeleteOnShutdown = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// True when the folder's entries can be listed.
        /// </summary>
        public static bool HasAccessToFolder(string path)
        {
            try
            {
                Directory.EnumerateFileSystemEntries(path).Any();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Full path in the folder for the name; when taken, numbered as FileSystemFolder does:
        /// "a.txt", "a (2).txt", "a (3).txt", until no file or folder has it.
        /// </summary>
        public static string GetUniqueName(string folder, string name)
        {
            string nameWithoutExtension = Path.GetFileNameWithoutExtension(name);
            string extension = Path.GetExtension(name);
            string path = Path.Combine(folder, name);
            for (int i = 2; File.Exists(path) || Directory.Exists(path); i++)
            {
                path = Path.Combine(folder, string.Format("{0} ({1}){2}", nameWithoutExtension, i, extension));
            }
            return path;
        }

        /// <summary>
        /// Writes a Windows shortcut (.lnk, added when missing) to the target: a shell link header
        /// and a LinkInfo holding the target as local base path. False when it cannot be written.
        /// </summary>
        public static bool CreateShortcut(string target, string linkPath)
        {
            try
            {
                if (!linkPath.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
                    linkPath += ".lnk";
                byte[] basePath = Encoding.Default.GetBytes(target + "\0");
                const int kInfoHeaderSize = 0x1C, kVolumeIdSize = 0x11;
                int infoSize = kInfoHeaderSize + kVolumeIdSize + basePath.Length + 1;
                using (var writer = new BinaryWriter(File.Create(linkPath)))
                {
                    // Header: size, CLSID, flags (HasLinkInfo), attributes, zero times/size/icon, SW_SHOWNORMAL, zero hot key and reserved.
                    writer.Write(0x4C);
                    writer.Write(kShellLinkClsid.ToByteArray());
                    writer.Write(0x2);
                    writer.Write(Directory.Exists(target) ? 0x10 : 0);
                    writer.Write(new byte[32]);
                    writer.Write(1);
                    writer.Write(new byte[12]);
                    // LinkInfo: sizes, flags (VolumeIDAndLocalBasePath), offsets of VolumeID, base path, no network link, suffix.
                    foreach (int value in new[] { infoSize, kInfoHeaderSize, 1, kInfoHeaderSize, kInfoHeaderSize + kVolumeIdSize, 0, infoSize - 1 })
                        writer.Write(value);
                    // VolumeID: size, fixed drive, no serial, label offset, empty label.
                    foreach (int value in new[] { kVolumeIdSize, 3, 0, 0x10 })
                        writer.Write(value);
                    writer.Write((byte)0);
                    writer.Write(basePath);
                    writer.Write((byte)0);
                    // Terminal block of the extra data.
                    writer.Write(0);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The target of a .lnk shortcut, read from its LinkInfo (local base path and suffix); null
        /// when the path is not a shortcut or names no local target.
        /// </summary>
        public static string GetShortCutTargetPath(string path)
        {
            try
            {
                if (!string.Equals(Path.GetExtension(path), ".lnk", StringComparison.OrdinalIgnoreCase))
                    return null;
                byte[] bytes = File.ReadAllBytes(path);
                if (BitConverter.ToInt32(bytes, 0) != 0x4C)
                    return null;
                int flags = BitConverter.ToInt32(bytes, 0x14);
                // LinkInfo follows the header and, when present, the ID list with its size field.
                int info = 0x4C + ((flags & 0x1) != 0 ? 2 + BitConverter.ToUInt16(bytes, 0x4C) : 0);
                if ((flags & 0x2) == 0 || (BitConverter.ToInt32(bytes, info + 8) & 0x1) == 0)
                    return null;
                // Headers of 0x24 bytes and more carry Unicode copies of base path and suffix.
                if (BitConverter.ToInt32(bytes, info + 4) >= 0x24)
                    return ReadString(bytes, info + BitConverter.ToInt32(bytes, info + 28), Encoding.Unicode) + ReadString(bytes, info + BitConverter.ToInt32(bytes, info + 32), Encoding.Unicode);
                return ReadString(bytes, info + BitConverter.ToInt32(bytes, info + 16), Encoding.Default) + ReadString(bytes, info + BitConverter.ToInt32(bytes, info + 24), Encoding.Default);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string ReadString(byte[] bytes, int start, Encoding encoding)
        {
            int step = encoding == Encoding.Unicode ? 2 : 1;
            int end = start;
            while (bytes[end] != 0 || (step == 2 && bytes[end + 1] != 0))
                end += step;
            return encoding.GetString(bytes, start, end - start);
        }

        /// <summary>
        /// True for an absolute http or https address.
        /// </summary>
        public static bool IsWebAddress(string path)
        {
            return Uri.TryCreate(path, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// The file name downloaded content gets from its name or address: the last part, without
        /// a query ("a/font.ttf?key=1" gives "font.ttf").
        /// </summary>
        public static string DownloadContentFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            int query = name.IndexOf('?');
            return Path.GetFileName(query > -1 ? name.Remove(query) : name);
        }

        /// <summary>
        /// Deletes the file when the process exits.
        /// </summary>
        public static void AddToDeleteOnShutdownList(string path)
        {
            lock (m_DeleteOnShutdown)
            {
                if (m_DeleteOnShutdown.Count == 0)
                    AppDomain.CurrentDomain.ProcessExit += (sender, e) => DeleteOnShutdown();
                m_DeleteOnShutdown.Add(path);
            }
        }

        private static void DeleteOnShutdown()
        {
            lock (m_DeleteOnShutdown)
            {
                foreach (string path in m_DeleteOnShutdown)
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Downloads the address into folder\fileName (the folder is created) when the file is
        /// missing or the server's Last-Modified is later than the file's; a failed request or
        /// connection, or a download that breaks off, writes nothing.
        /// </summary>
        public static void DownloadFileIfNew(Uri uri, string folder, string fileName)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, fileName);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(uri).GetResponse())
                {
                    string modified = response.Headers[HttpResponseHeader.LastModified];
                    if (File.Exists(path) && (modified == null || response.LastModified.ToUniversalTime() <= File.GetLastWriteTimeUtc(path)))
                        return;
                    // Read whole before the file is touched: a download that breaks off (an error, or
                    // fewer bytes than announced) leaves the file as it was.
                    using (Stream source = response.GetResponseStream())
                    using (MemoryStream content = new MemoryStream())
                    {
                        source.CopyTo(content);
                        if (response.ContentLength < 0 || content.Length == response.ContentLength)
                            File.WriteAllBytes(path, content.ToArray());
                    }
                }
            }
            catch (Exception e) when (e is WebException || e is IOException)
            {
            }
        }
    }
}
