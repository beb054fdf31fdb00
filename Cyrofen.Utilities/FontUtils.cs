using System;
using System.Drawing.Text;
using System.IO;

namespace Cyrofen.Utilities
{
    public static class FontUtils
    {
        /// <summary>
        /// True when the extension is one of FiltersINI.FontFormats.
        /// </summary>
        public static bool IsFontFile(string path)
        {
            return FiltersINI.FontFormats.Contains((Path.GetExtension(path) ?? "").ToUpperInvariant());
        }

        /// <summary>
        /// The family name of the font in the file; null when the file holds no readable font.
        /// </summary>
        public static string GetFontName(string path)
        {
            try
            {
                using (var fonts = new PrivateFontCollection())
                {
                    fonts.AddFontFile(path);
                    return fonts.Families.Length > 0 ? fonts.Families[0].Name : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True when a file of that name is in the system font folder or the user's font folder.
        /// </summary>
        public static bool IsFontFileInstalled(string path)
        {
            string name = Path.GetFileName(path);
            return File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), name)) ||
                   File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Windows", "Fonts", name));
        }
    }
}
