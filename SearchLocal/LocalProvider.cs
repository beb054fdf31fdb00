using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using Cyrofen.Utilities;
using Providers;
using TelvoRo;

namespace SearchLocal
{
    /// <summary>
    /// Provider of the files and folders of this computer and its network. SearchProviders creates it
    /// by name; it holds no WPF object, so it loads where WPF is absent.
    /// </summary>
    public class LocalProvider : PropertyChangeNotifier, IProvider, ITemplateProvider
    {
        private string m_Language;

        public LocalProvider()
        {
        }

        public string Title
        {
            get { return "Local Files"; }
        }

        public Guid Guid
        {
            get { return SearchProviders.kFileSystemProviderGuid; }
        }

        /// <summary>
        /// SearchProviders passes this change on as a change of its LocalSearchProvider.
        /// </summary>
        public string Language
        {
            get { return m_Language; }
            set
            {
                if (m_Language != value)
                {
                    m_Language = value;
                    NotifyPropertyChanged("Language");
                }
            }
        }

        public bool IsLibrary
        {
            get { return false; }
        }

        public bool IsRegisterable
        {
            get { return false; }
        }

        public bool IsAlwaysVisible
        {
            get { return true; }
            set { }
        }

        public bool AllowItemsModification
        {
            get { return true; }
        }

        public bool AllowListingItemProperties
        {
            get { return true; }
        }

        public bool AllowAddingItemsToFavorites
        {
            get { return true; }
        }

        public bool SupportsActionPopup
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the Windows Search OLE DB provider is registered on this machine.
        /// </summary>
        private bool IsWindowsSearchAvailable
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("Search.CollatorDSO"))
                {
                    return key != null;
                }
            }
        }

        public ISearch NewSearch(ISearchFolder searchScope)
        {
            return NewSearch(searchScope, true);
        }

        /// <summary>
        /// A search (not a browse) of real folders goes to the Windows Search index when it is
        /// present; everything else walks the folders. The virtual roots have no directory on disk.
        /// </summary>
        public ISearch NewSearch(ISearchFolder searchScope, bool bSearching)
        {
            if (bSearching && IsWindowsSearchAvailable && (searchScope == null || Directory.Exists(searchScope.Path)))
            {
                return new WDSSearch(this, searchScope);
            }
            return new SlowSearch(this, searchScope);
        }

        /// <summary>
        /// The paths of the virtual My Computer and Network roots give those folders; any other
        /// path a FileSystemFolder. The caller disposes the folder.
        /// </summary>
        public ISearchFolder GetFolder(string path)
        {
            if (path == "CONNECT_VIRTUAL_PATH_MYCOMPUTER")
            {
                return new MyComputerFolder();
            }
            if (path == "CONNECT_VIRTUAL_PATH_NETWORK")
            {
                return new NetworkFolder();
            }
            return new FileSystemFolder(path);
        }

        /// <summary>
        /// Type, subtype and title as the file item works them out; the document-level values from
        /// the container's metadata when the file is one. Null when there is no such file.
        /// </summary>
        public CachedMetaData GetCachedMetaData(string filePath)
        {
            if (!File.Exists(filePath))
                return null;

            CachedMetaData metaData = new CachedMetaData();
            using (FileSystemItem item = new FileSystemItem(filePath))
            {
                metaData.AssetType = item.AssetType.ToString();
                metaData.AssetSubType = item.AssetSubType.ToString();
                metaData.Title = item.Title;
            }

            try
            {
                using (DocumentContainer doc = new DocumentContainer(filePath))
                {
                    metaData.CoreVersion = doc.GetDouble(CdrMetadataProperty.CoreVersion);
                    metaData.NumPages = (int)doc.GetDouble(CdrMetadataProperty.NumPages);
                    metaData.PageDimensions = doc[CdrMetadataProperty.PageDimensions];
                    metaData.PageSizeName = doc[CdrMetadataProperty.PageSizeName];
                    metaData.PageOrientation = (int)doc.GetDouble(CdrMetadataProperty.PageOrientation);
                    metaData.PageWidth = doc.GetDouble(CdrMetadataProperty.PageWidth);
                    metaData.PageHeight = doc.GetDouble(CdrMetadataProperty.PageHeight);
                    metaData.Template_Sided = doc[CdrMetadataProperty.Template_Sided];
                    metaData.Template_Folds = doc[CdrMetadataProperty.Template_Folds];
                    metaData.Template_Industry = doc[CdrMetadataProperty.Template_Industry];
                    metaData.Template_Type = doc[CdrMetadataProperty.Template_Type];
                }
            }
            catch (InvalidDataException)
            {
                // not a container: only what the item tells
            }
            return metaData;
        }

        /// <summary>
        /// A container read for its document-level metadata: one element per CdrMetadataProperty
        /// name beside the MetadataProperty ones.
        /// </summary>
        internal class DocumentContainer : ZipContainer
        {
            public DocumentContainer(string path)
                : base(path, ZipFileOpenMode.ReadOnly)
            {
            }

            /// <summary>
            /// The value as stored; null when absent.
            /// </summary>
            public string this[CdrMetadataProperty prop]
            {
                get { return (string)MetadataRoot.Element(prop.ToString()); }
            }

            /// <summary>
            /// The value as a number written with a dot; 0 when absent or not a number.
            /// </summary>
            public double GetDouble(CdrMetadataProperty prop)
            {
                double value;
                double.TryParse(this[prop], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                return value;
            }
        }
    }
}
