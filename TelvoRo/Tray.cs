using System;
using System.IO;

namespace TelvoRo
{
    /// <summary>
    /// The thumbnails the host stored for a named tray.
    /// </summary>
    public class Tray
    {
        // Layout: <LocalApplicationData>/Cyrofen/Trays/<trayName>/<providerId>_<trayItemId>.thumb (the image bytes).
        private readonly string m_Folder;

        public Tray(string trayName)
        {
            m_Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyrofen", "Trays", trayName);
        }

        public bool Exists
        {
            get { return Directory.Exists(m_Folder); }
        }

        /// <summary>
        /// The stored thumbnail, or null when there is none.
        /// </summary>
        public Stream GetThumbnail(Guid providerId, Guid trayItemId)
        {
            string file = Path.Combine(m_Folder, providerId + "_" + trayItemId + ".thumb");
            return File.Exists(file) ? File.OpenRead(file) : null;
        }
    }
}
