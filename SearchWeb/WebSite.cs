/*
 * Wraps one web address as a search scope that has no children. The constructor's string serves as
 * the path, title, display name and ToString text. Every folder-tree, drop and manipulation member
 * reports false or null, and IsReadOnly reports true. Title's setter discards what it is given, so
 * the address cannot change after construction.
 */
using Cyrofen.Utilities;
using Providers;
using System.IO;
using System.Windows.Forms;

namespace SearchWeb
{
    class WebSite : ISearchFolder
    {           
        public WebSite(string path)
        {
            this.Path = path;
        }
        public string Title
        {
            get
            {
                return this.Path;
            }
            // An assignment has no effect, so Title always matches Path.
            set
            {
            }
        }

        public string FullDisplayName
        {
            get { return this.Path; }
        }

        public string Path { get; private set; }

        public object Icon
        {
            get { return null; }
        }

        public override string ToString()
        {
            return this.Path;
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool LoadChildrenOnDemand
        {
            get { return false; }
        }

        public bool AreChildrenLoaded
        {
            get { return false; }
        }

        /// <summary>
        /// Null rather than an empty list, consistent with HasChildren being false.
        /// </summary>
        public SearchList<ISearchFolder> Subfolders
        {
            get { return null; }
        }

        public bool CanAcceptFileDrops
        {
            get { return false; }
        }

        public bool CanAcceptFolderDrops
        {
            get { return false; }
        }


        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Returns null for any path, because a web site has no subfolders here.
        /// </summary>
        public Providers.ISearchFolder FindSubfolder(string path)
        {
            return null;
        }

        public ISearchFolderManipulator Manipulator
        {
            get { return null; }
        }

        public ISearchResultItem SearchResultItem
        {
            get { return null; }
        }

        public bool CanInvert
        {
            get { return false; }
        }
    }
}
