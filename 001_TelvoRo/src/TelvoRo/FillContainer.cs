using System;
using System.IO;

namespace TelvoRo
{
    /// <summary>
    /// A fill: a ZipContainer whose metadata holds &lt;FillType&gt; (a FillType name) and that may
    /// hold the tile image in the entry "tile.png".
    /// </summary>
    public class FillContainer : ZipContainer
    {
        /// <summary>
        /// Throws InvalidDataException when the container names no fill type.
        /// </summary>
        public FillContainer(string path, ZipFileOpenMode mode)
            : base(path, mode)
        {
            FillType type;
            if (!Enum.TryParse((string)MetadataRoot.Element("FillType"), out type))
            {
                Close();
                throw new InvalidDataException(path + " is not a fill container");
            }
            Type = type;
        }

        public FillType Type { get; private set; }

        /// <summary>
        /// The stored tile image (the thumbnail when there is none); w and h are not applied.
        /// </summary>
        public Stream GetImageForTiledPreview(int w, int h)
        {
            return OpenEntry("tile.png") ?? GetThumbnail(w, h);
        }
    }
}
