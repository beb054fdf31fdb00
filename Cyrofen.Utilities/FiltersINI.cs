using System;
using System.Collections.Generic;
using System.IO;

namespace Cyrofen.Utilities
{
    /// <summary>
    /// Extension lists of bitmap, vector and font files (".JPG"), read from Filters.ini beside
    /// this library: one section each, one extension a line.
    /// </summary>
    public static class FiltersINI
    {
        // CodeBase rather than Location, so a shadow-copied library still finds the file it shipped with.
        private static readonly Dictionary<string, List<string>> m_Sections =
            Read(Path.Combine(Path.GetDirectoryName(new Uri(typeof(FiltersINI).Assembly.CodeBase).LocalPath), "Filters.ini"));

        public static List<string> BitmapFormats => m_Sections["Bitmap"];

        public static List<string> VectorFormats => m_Sections["Vector"];

        public static List<string> FontFormats => m_Sections["Font"];

        private static Dictionary<string, List<string>> Read(string path)
        {
            var sections = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            List<string> current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                    sections[line.Substring(1, line.Length - 2)] = current = new List<string>();
                else if (current != null)
                    current.Add(line.ToUpperInvariant());
            }
            return sections;
        }
    }
}
