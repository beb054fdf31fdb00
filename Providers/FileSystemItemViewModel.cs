using System;
using System.IO;
using Cyrofen.Utilities;
using TelvoRo;

namespace Providers
{
    /// <summary>
    /// View model of a local file or folder. Its provider is the local search provider, whose Guid
    /// the model carries.
    /// </summary>
    public class FileSystemItemViewModel : ItemViewModel
    {
        /// <summary>
        /// A file or folder found by a search; ikey (the key the search worked out for the file) is not needed here.
        /// </summary>
        public FileSystemItemViewModel(string path, string ikey)
            : this(path, ikey, null)
        {
        }

        /// <summary>
        /// As above; with a locale the title is the container title in that language.
        /// </summary>
        public FileSystemItemViewModel(string path, string ikey, string locale)
            : base(SearchProviders.Instance.LocalSearchProvider, Directory.Exists(path) ? new FileSystemFolder(path, false) : new FileSystemItem(path))
        {
            // Only shortcuts are resolved, because resolving is costly.
            if (Path.GetExtension(path).Equals(@".LNK", StringComparison.InvariantCultureIgnoreCase))
            {
                string target = FileUtils.GetShortCutTargetPath(path);
                if (!string.IsNullOrEmpty(target))
                {
                    ShortCutTargetPath = target;
                }
            }
            if (locale != null)
            {
                MultiLanguageString titles = Model.Titles;
                if (titles != null)
                {
                    Model.Title = titles.GetLangString(locale);
                }
            }
        }

        public FileSystemItemViewModel(FileSystemFolder folder)
            : base(SearchProviders.Instance.LocalSearchProvider, folder)
        {
        }

        /// <summary>
        /// Local items can be navigated to (their URI is a path on disk).
        /// </summary>
        public override bool CanNavigateTo
        {
            get { return true; }
        }
    }
}
