namespace Providers
{
    /// <summary>
    /// Properties of an item shown and edited in the properties dialog of the host.
    /// </summary>
    public struct ItemProperties
    {
        public string Name;
        public string Location;
        public string Descr;
        public string Provider;
        public string thumbnailUri;
        public int SubFoldersCount;
        public int SubFilesCount;
    }
}
