namespace Providers
{
    /// <summary>
    /// Kinds of assets. Two names of the same kind share a value. The numbers are stored by the
    /// content database and the content service, so they must not change.
    /// </summary>
    public enum AssetType
    {
        Unknown = 0,
        Undefined = 0,
        All = 1,
        Photo = 2,
        Image = 3,
        Images = 3,
        Bitmap = 4,
        Vector = 5,
        VectorGraphics = 5,
        Clipart = 6,
        PhotoObject = 7,
        Template = 8,
        Fill = 9,
        Font = 10,
        BitmapPattern = 11,
        PatternBitmap = 11,
        VectorPattern = 12,
        PatternVector = 12,
        ImageList = 13,
        FrameBitmap = 14,
        PhotoFrame = 15,
        Application = 16,
        Applications = 16,
        Extensions = 17,
        Plugin = 18,
        Plugins = 18,
        Presentation = 19,
        ContentPack = 20,
        ContentPacks = 20,
        Plans = 21,
        Directories = 22,
        ClipartCollection = 23,
        FontCollection = 24,
        PhotoCollection = 25,
        Theme = 26,
        Effect = 27,
        Other = 28,
    }

    /// <summary>
    /// Sub kinds of assets (fill kinds, application kinds, content packs). None means no sub kind.
    /// </summary>
    public enum AssetSubType
    {
        None = 0,
        BitmapFill = 1,
        BitmapTiles = 1,
        VectorFill = 2,
        VectorTiles = 2,
        FountainFill = 3,
        Fountain = 3,
        Generic = 4,
        VSTA = 5,
        VBA = 6,
        CPG = 7,
        AddOn = 8,
        Plugin = 9,
        Other = 10,
        FontPack = 11,
        ThemePack = 12,
        TemplatePack = 13,
    }

    /// <summary>
    /// Which repositories a combined search looks in.
    /// </summary>
    public enum SearchSource
    {
        Both = 0,
        LocalOnly = 1,
        OnlineOnly = 2,
    }
}
