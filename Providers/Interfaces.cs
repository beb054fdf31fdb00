using System;
using System.Collections.Generic;
using System.IO;
using Cyrofen.Utilities;
using TelvoRo;

namespace Providers
{
    /// <summary>
    /// A search provider: a source of folders and searches (local files, web sites, online libraries, content).
    /// </summary>
    public interface IProvider
    {
        string Title { get; }
        Guid Guid { get; }
        string Language { get; set; }
        bool IsLibrary { get; }
        bool IsRegisterable { get; }
        bool IsAlwaysVisible { get; set; }
        bool AllowItemsModification { get; }
        bool AllowListingItemProperties { get; }
        bool AllowAddingItemsToFavorites { get; }
        bool SupportsActionPopup { get; }
        ISearch NewSearch(ISearchFolder searchScope);
        ISearch NewSearch(ISearchFolder searchScope, bool bSearching);
        ISearchFolder GetFolder(string path);
    }

    /// <summary>
    /// A search over a provider: its input parameters, its results and its progress.
    /// </summary>
    public interface ISearch
    {
        List<AssetType> AssetFilterList { get; set; }
        List<AssetSubType> SubTypeFilterList { get; set; }
        bool IncludeFolders { get; set; }
        bool IncludeNonBrowsable { get; set; }
        string Keywords { get; set; }
        int MaxNumResultsToGet { get; set; }
        List<ISearchFolder> MultipleSearchFolders { get; set; }
        bool Recursive { get; set; }
        string SearchFilter { get; set; }
        SortOrder? SortOrder { get; set; }
        UserAction? UserActionFilter { get; set; }
        double Progress { get; }
        SearchList<ISearchResultViewModel> Results { get; }
        event EventHandler<EventArgs> ProgressChanged;
        bool StartSearch(bool bAsync);
        bool StopSearch();
        void Reset();
        void ListenForChanges(bool bListen);
    }

    /// <summary>
    /// A folder of a provider as the folder tree shows it.
    /// </summary>
    public interface ISearchFolder
    {
        string Title { get; set; }
        string FullDisplayName { get; }
        string Path { get; }
        object Icon { get; }
        bool LoadChildrenOnDemand { get; }
        bool AreChildrenLoaded { get; }
        bool HasChildren { get; }
        bool CanAcceptFileDrops { get; }
        bool CanAcceptFolderDrops { get; }
        bool IsReadOnly { get; }
        bool CanInvert { get; }
        SearchList<ISearchFolder> Subfolders { get; }
        ISearchFolder FindSubfolder(string path);
        ISearchFolderManipulator Manipulator { get; }
        ISearchResultItem SearchResultItem { get; }
    }

    /// <summary>
    /// An item (file, folder, web asset) as a provider delivers it.
    /// </summary>
    public interface ISearchResultItem
    {
        Guid ProviderID { get; }
        string ProviderItemID { get; }
        string Title { get; set; }
        string Description { get; }
        string FileName { get; set; }
        string URI { get; set; }
        string WebsiteUrl { get; }
        string SmallImageUrl { get; }
        string LargeImageUrl { get; }
        string PreviewImageUrl { get; }
        long FileSize { get; }
        int Badge { get; }
        bool IsComp { get; }
        Guid UniqueID { get; }
        AssetType AssetType { get; set; }
        AssetSubType AssetSubType { get; set; }
        DateTime DateTime { get; }
        string ParentFolderID { get; }
        string OwnerNickname { get; }
        MultiLanguageString Keywords { get; set; }
        MultiLanguageString Titles { get; set; }
        List<Tuple<string, string>> UnknownAttributes { get; set; }
        string OwningTray { get; set; }
        Guid OwningTrayItemID { get; set; }
        int TotalNumberApplies { get; set; }
        int TotalNumberFavorites { get; set; }
        int TotalNumberVotes { get; set; }
        int UserVote { get; set; }
        bool IsUserFavorite { get; set; }
        Dictionary<string, object> Metadata { get; set; }
        Stream ThumbToSaveToTray { get; set; }
        object Thumbnail { get; }
        object TiledPreview { get; }
        object Composite { get; }
        object FullImage { get; }
        void ResetTotalNumberVotes();
        Stream GetThumbnailStream();
        void ClearImageMemory();
        void GetProperties(ref ItemProperties props);
        bool ModifyProperties(ItemProperties props);
    }

    /// <summary>
    /// The view model of a search result, as ItemViewModel offers it (its WPF-typed Visible stays on the class).
    /// </summary>
    public interface ISearchResultViewModel
    {
        IProvider Provider { get; }
        ISearchResultItem Model { get; }
        string Title { get; set; }
        string Description { get; }
        string FileName { get; set; }
        string URI { get; set; }
        string ShortCutTargetPath { get; }
        string TargetPath { get; }
        object Thumbnail { get; }
        object Composite { get; }
        object TiledPreview { get; }
        bool IsCompositeAvailable { get; }
        object FullImage { get; }
        bool IsRenaming { get; set; }
        bool IsBeingCut { get; set; }
        bool IsBorderVisible { get; }
        bool CanNavigateTo { get; }
        bool IsDraggable { get; }
        ISearchResultViewModel ItemForSCI { get; set; }
        bool IsInstalledIconVisible { get; }
        bool AllowModification { get; }
        bool CanListProperties { get; }
        bool CanAddToFavorites { get; }
        bool SupportsActionPopup { get; }
        int Progress { get; set; }
        void NotifyFontChange();
        void UpdateThumbnail();
        bool ProgressCallback(long position, long total);
    }

    /// <summary>
    /// An item that can hand itself to a transfer target.
    /// </summary>
    public interface ITransferSource
    {
        bool OnTransfer(ITransferContext context, ITransferTarget target, bool bMove);
    }

    /// <summary>
    /// A folder that receives items in a copy or move.
    /// </summary>
    public interface ITransferTarget
    {
        ISearchFolder TargetFolder { get; }
        bool CanAcceptItem(ISearchResultItem srcItem, bool bDirectTransferQuery);
        bool ContainsItem(ISearchResultItem item);
        bool OnTransferFile(ITransferContext context, ISearchResultItem srcItem, string cache);
        ITransferTarget OnTransferFolder(ITransferContext context, ISearchResultItem srcItem);
        bool TransferItemTo(ITransferContext context, ISearchResultItem srcItem, bool bMove);
    }

    /// <summary>
    /// The operations the UI performs on the items of a folder.
    /// </summary>
    public interface ISearchFolderManipulator
    {
        ISearchFolder ManipulatedFolder { get; }
        ITransferTarget GetTransferTarget();
        bool ContainsItem(string name);
        ISearchResultItem GetItem(string name);
        string GetUniqueName(string name);
        bool DeleteItem(string name, bool bWarn);
        void FreezeUpdateEvents();
        void UnfreezeUpdateEvents();
        bool Copy(string name, string path, bool bWarn, Func<long, long, bool> progress);
        ISearchFolder CreateFolder(string name, bool bCreateUniqueName);
        bool CreateLinkTo(ISearchResultItem srcItem, bool bCheckOnly);
    }

    /// <summary>
    /// A transfer in progress, handed in by the host: cancellation, progress, errors and name conflicts.
    /// </summary>
    public interface ITransferContext
    {
        bool CancellationPending { get; }
        bool DirectTransfer { get; }
        bool IsPreparing { get; }
        void OnError(string message);
        bool Progress(ITransferTarget target, ISearchResultItem item, long pos, long size);
        string GetNameConflictResolution(ITransferTarget target, ISearchResultItem existing, ISearchResultItem src, string suggested);
    }

    /// <summary>
    /// A search that can be narrowed to template categories.
    /// </summary>
    public interface ITemplateSearch
    {
        string TemplateType { get; set; }
        string TemplateIndustry { get; set; }
    }

    /// <summary>
    /// A provider that knows the metadata of the templates it delivered.
    /// </summary>
    public interface ITemplateProvider
    {
        CachedMetaData GetCachedMetaData(string filePath);
    }

    /// <summary>
    /// A provider of the content on an installation disc (the optional SearchClipart.dll).
    /// </summary>
    public interface ICyrofenContentDiscProvider
    {
        Disc ContentDiscInfo { set; }
    }

    /// <summary>
    /// The sign-in of the host, handed to online providers; they listen to it as INotifyPropertyChanged.
    /// </summary>
    public interface ISignInController
    {
    }
}
