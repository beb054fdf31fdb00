using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Linq;

namespace TelvoRo
{
    /// <summary>
    /// An asset container: a zip with the entry "metadata.xml" (root "metadata", one element per
    /// MetadataProperty name; a multi-language value holds &lt;string lang="en"&gt; children) and
    /// optionally the entry "thumbnail.png".
    /// </summary>
    public class ZipContainer : IDisposable
    {
        private const string MetadataEntry = "metadata.xml";
        private const string ThumbnailEntry = "thumbnail.png";
        private readonly ZipArchive m_Zip;
        private readonly XDocument m_Metadata;

        /// <summary>
        /// Throws InvalidDataException when the file is not a zip or has no metadata entry.
        /// </summary>
        public ZipContainer(string path, ZipFileOpenMode mode)
        {
            bool bWrite = mode == ZipFileOpenMode.ReadWrite;
            var stream = new FileStream(path, FileMode.Open, bWrite ? FileAccess.ReadWrite : FileAccess.Read, bWrite ? FileShare.None : FileShare.Read);
            try
            {
                m_Zip = new ZipArchive(stream, bWrite ? ZipArchiveMode.Update : ZipArchiveMode.Read);
                ZipArchiveEntry entry = m_Zip.GetEntry(MetadataEntry);
                if (entry == null)
                    throw new InvalidDataException(path + " is not a zip container");
                using (Stream metadata = entry.Open())
                    m_Metadata = XDocument.Load(metadata);
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        public static bool IsZipContainer(string path)
        {
            if (!File.Exists(path))
                return false;
            try
            {
                using (new ZipContainer(path, ZipFileOpenMode.ReadOnly))
                    return true;
            }
            catch (Exception)
            {
                // not a container, or one that cannot be read (held open elsewhere, broken metadata)
                return false;
            }
        }

        protected XElement MetadataRoot
        {
            get { return m_Metadata.Root; }
        }

        /// <summary>
        /// Guid.Empty when the property is absent.
        /// </summary>
        public Guid GetGUIDMetadata(MetadataProperty prop)
        {
            Guid guid;
            Guid.TryParse((string)MetadataRoot.Element(prop.ToString()), out guid);
            return guid;
        }

        /// <summary>
        /// An empty MultiLanguageString when the property is absent.
        /// </summary>
        public MultiLanguageString GetMultiLanguageStringMetadata(MetadataProperty prop)
        {
            var retVal = new MultiLanguageString();
            foreach (XElement s in MetadataRoot.Elements(prop.ToString()).Elements("string"))
                retVal.SetLangString((string)s.Attribute("lang"), s.Value);
            return retVal;
        }

        /// <summary>
        /// Rewrites the metadata entry; the zip is saved on Close. Needs ReadWrite.
        /// </summary>
        public void SetMultiLanguageStringMetadata(MetadataProperty prop, MultiLanguageString value)
        {
            MetadataRoot.Elements(prop.ToString()).Remove();
            var element = new XElement(prop.ToString());
            foreach (var s in value.Strings)
                element.Add(new XElement("string", new XAttribute("lang", s.Key), s.Value));
            MetadataRoot.Add(element);
            m_Zip.GetEntry(MetadataEntry).Delete();
            using (Stream metadata = m_Zip.CreateEntry(MetadataEntry).Open())
                m_Metadata.Save(metadata);
        }

        /// <summary>
        /// The stored thumbnail as is (w and h are not applied), or null when there is none.
        /// </summary>
        public Stream GetThumbnail(int w, int h)
        {
            return OpenEntry(ThumbnailEntry);
        }

        /// <summary>
        /// A copy in memory of the entry, so it outlives the container; null when absent.
        /// </summary>
        protected Stream OpenEntry(string name)
        {
            ZipArchiveEntry entry = m_Zip.GetEntry(name);
            if (entry == null)
                return null;
            var copy = new MemoryStream();
            using (Stream stream = entry.Open())
                stream.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }

        public void Close()
        {
            m_Zip.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
