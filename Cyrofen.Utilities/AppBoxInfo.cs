using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Cyrofen.Utilities
{
    /// <summary>
    /// Settings of the hosting application: language, internet use, content discs and the folders
    /// content is downloaded to. The host sets them; per-user defaults otherwise.
    /// </summary>
    public class AppBoxInfo
    {
        private static readonly AppBoxInfo _Instance = new AppBoxInfo();

        private AppBoxInfo()
        {
            AppDataRootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyrofen");
            AppUserContentDir = Path.Combine(AppDataRootDir, "UserContent");
        }

        public static AppBoxInfo GetInstance()
        {
            return _Instance;
        }

        /// <summary>
        /// Language code of the user interface, e.g. "EN".
        /// </summary>
        public string AppLangDir { get; set; } = "EN";

        public bool CanUseInternet { get; set; } = true;

        public MediaCollection Media { get; } = new MediaCollection();

        public string AppDataRootDir { get; set; }

        public string AppUserContentDir { get; set; }

        public string GetFontsDir()
        {
            return Path.Combine(AppUserContentDir, "Fonts");
        }

        public string GetTemplatesDir()
        {
            return Path.Combine(AppDataRootDir, "Templates");
        }
    }

    /// <summary>
    /// The content discs of the installation; the host adds them.
    /// </summary>
    public class MediaCollection : Collection<Disc>
    {
    }

    public class Disc
    {
        /// <summary>
        /// Content database file relative to the Searches folder; null when the disc has none.
        /// </summary>
        public string Database { get; set; }

        public string Label { get; set; }
    }
}
