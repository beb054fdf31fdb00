using System;
using System.Drawing;
using System.Drawing.Imaging;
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
        /// A w x h PNG with the stored tile repeated across it; the thumbnail when there is no
        /// tile, null when there is neither.
        /// </summary>
        public Stream GetImageForTiledPreview(int w, int h)
        {
            using (Stream tile = OpenEntry("tile.png"))
            {
                if (tile == null)
                    return GetThumbnail(w, h);
                var preview = new MemoryStream();
                using (var image = Image.FromStream(tile))
                using (var brush = new TextureBrush(image))
                using (var bitmap = new Bitmap(w, h))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                        graphics.FillRectangle(brush, 0, 0, w, h);
                    bitmap.Save(preview, ImageFormat.Png);
                }
                preview.Position = 0;
                return preview;
            }
        }
    }
}
