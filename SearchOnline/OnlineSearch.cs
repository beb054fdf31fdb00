/*
 * Runs an online asset search on a background worker and fills the inherited Results list with
 * folder entries and web items. OnSearch and OnRefresh both go through StartSearch. StartSearch
 * may first collect matching subfolders of the scope (FindFolders, SearchSubfolders) and then
 * calls Search. Search builds a query string from the base filter, search tokens, scope folder and
 * asset, subtype and template-category clauses. It then asks the provider's DigitalAssetManager
 * for items in growing batches. Two values are shared between calls: m_nNextStartIndex keeps the
 * paging position until Reset or OnRefresh sets it back to 1, and m_nTotalFolders is added to the
 * server total so the reported count includes folder rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Cyrofen.Utilities;
using TelvoRo;
using Providers;
using Providers.Helpers;

namespace SearchOnline
{
  public class OnlineSearch : ThreadedSearch, ITemplateSearch
  {
    private OnlineProvider m_Provider;
    private ISearchFolder m_SearchScope;
    /// <summary>
    /// 1-based index of the next item to request; Search moves it forward by each batch size before
    /// the request is made, so a later OnSearch call continues after the last batch instead of
    /// starting over.
    /// </summary>
    private int m_nNextStartIndex;
    /// <summary>
    /// Number of folder rows FindFolders put into Results; Search adds it to every server total it
    /// reports.
    /// </summary>
    private int m_nTotalFolders;

    public OnlineSearch(OnlineProvider provider, ISearchFolder searchScope)
    {
      m_Provider = provider;
      m_SearchScope = searchScope;
      // Paging starts at index 1, the same value Reset and OnRefresh restore.
      m_nNextStartIndex = 1;
      SupportsPaging = true;
      TotalNumberResultsAvail = 0;
    }

    #region ITemplateSearch Members

    /// <summary>
    /// online template industry category filter for template search
    /// </summary>
    public string TemplateIndustry { get; set; }

    /// <summary>
    ///  online template type category filter for template search
    /// </summary>
    public string TemplateType { get; set; }

    /// <summary>
    ///  sources to search
    /// </summary>
    public SearchSource Sources { get; set; }

    #endregion

    public override bool SupportsSearchByAssetID
    {
      get { return true; }
    }

    #region Destructor

    ~OnlineSearch()
    {
    }

    #endregion

    #region ThreadedSearch members

    /// <summary>
    /// Search maps this value to the content filter: 1 gives "premium", 2 gives "standard", and any
    /// other value sends an empty filter.
    /// </summary>
    public override int DisplayContentIndex
    {
      get { return m_Provider.DisplayContentIndex; }
    }

    public override void OnSearch(object sender, DoWorkEventArgs e)
    {
      StartSearch();
    }

    /// <summary>
    /// Clearing Results before restarting at index 1 also makes StartSearch collect the folders
    /// again, because it gathers them only while Results is empty.
    /// </summary>
    public override void OnRefresh(object sender, DoWorkEventArgs e)
    {
      Results.Clear();
      m_nNextStartIndex = 1;
      StartSearch();
    }

    /// <summary>
    /// Returns before touching Progress when cancellation is pending, or when there are no tokens
    /// and this is not an asset-ID search; that check is what lets Search read Tokens.Count without
    /// a null test. Progress 20 marks the start, and Search moves it from 20 toward 100.
    /// </summary>
    private void StartSearch()
    {
      if (CancellationPending)
      {
        return;
      }

      if (IsSearchByAssetID == false && Tokens == null)
      {
        return;
      }

      Progress = 20;

      if (!IsSearchByAssetID && IncludeFolders && m_SearchScope.Path != null)
      {
        // Folders are gathered only on the first page. A later OnSearch call, with items already
        // in Results, skips this so folder rows are not added twice.
        if (Results.Count == 0)
        {
          FindFolders(Recursive);
          if (CancellationPending)
          {
            return;
          }
        }
      }

      Search();

      Progress = 100;
    }

    public override void Reset()
    {
      base.Reset();
      m_nNextStartIndex = 1;
    }


    /// <summary>
    /// Builds key/value filter pairs only from a list holding exactly one entry; a list with two or
    /// more entries adds nothing here. For example, AssetFilterList [Font] with SubTypeFilterList
    /// [FontPack, ThemePack] gives only ("asset_type", "font"). Returns null when no pair was made,
    /// which sends Search back to the query-string clauses.
    /// </summary>
    private List<Tuple<string, string>> CreateSearchFilter()
    {
      if ((AssetFilterList == null || AssetFilterList.Count != 1) &&
          (SubTypeFilterList == null || SubTypeFilterList.Count != 1))
      {
        return null;
      }

      List<Tuple<string, string>> searchFilter = new List<Tuple<string, string>>();
      if (AssetFilterList != null && AssetFilterList.Count == 1)
      {
        string filterValue = null;
        switch (AssetFilterList[0])
        {
          case AssetType.Fill:
            filterValue = "fill";
            break;
          case AssetType.PatternBitmap:
            filterValue = "patternbitmap";
            break;
          case AssetType.ImageList:
            filterValue = "imagelist";
            break;
          case AssetType.Font:
            filterValue = "font";
            break;
          case AssetType.FrameBitmap:
            filterValue = "framebitmap";
            break;
          case AssetType.Bitmap:
            filterValue = "bitmap";
            break;
          case AssetType.PhotoObject:
            filterValue = "photoobject";
            break;
          case AssetType.Template:
            filterValue = "template";
            break;
          case AssetType.PatternVector:
            filterValue = "patternvector";
            break;
          case AssetType.VectorGraphics:
            filterValue = "vector";
            break;
          case AssetType.Applications:
            filterValue = "app";
            break;
          case AssetType.Extensions:
            filterValue = "extension";
            break;
          case AssetType.Plugins:
            filterValue = "plugin";
            break;
          case AssetType.Plans:
            filterValue = "plan";
            break;
          case AssetType.Directories:
            filterValue = "adspace";
            break;
          case AssetType.ContentPacks:
            filterValue = "contentpack";
            break;
          case AssetType.Other:
            filterValue = "other";
            break;
        }
        // An enum value without a case leaves filterValue null, so no pair is added for it.
        if (filterValue != null)
        {
          searchFilter.Add(new Tuple<string, string>("asset_type", filterValue));
        }
      }
      if (SubTypeFilterList != null && SubTypeFilterList.Count == 1)
      {
        string filterValue = null;
        switch (SubTypeFilterList[0])
        {
          case AssetSubType.BitmapTiles:
            filterValue = "bitmap-tiles";
            break;
          case AssetSubType.VectorTiles:
            filterValue = "vector-tiles";
            break;
          case AssetSubType.Fountain:
            filterValue = "fountain";
            break;
          case AssetSubType.Generic:
            filterValue = "generic";
            break;
          case AssetSubType.VSTA:
            filterValue = "vsta";
            break;
          case AssetSubType.VBA:
            filterValue = "vba";
            break;
          case AssetSubType.CPG:
            filterValue = "cpg";
            break;
          case AssetSubType.AddOn:
            filterValue = "addon";
            break;
          case AssetSubType.Plugin:
            filterValue = "plugin";
            break;
          case AssetSubType.Other:
            filterValue = "other";
            break;
          case AssetSubType.FontPack:
            filterValue = "fontpack";
            break;
          case AssetSubType.ThemePack:
            filterValue = "themepack";
            break;
          case AssetSubType.TemplatePack:
            filterValue = "templatepack";
            break;
        }
        if (filterValue != null)
        {
          searchFilter.Add(new Tuple<string, string>("sub_type", filterValue));
        }
      }
      if (searchFilter.Count > 0)
      {
        return searchFilter;
      }
      return null;
    }

    /// <summary>
    /// Returns an OR-joined clause in parentheses, optionally preceded by " AND ", and skips
    /// AssetType.Other. For example, [Font, VectorGraphics] with the prefix gives " AND
    /// (asset_type:font OR asset_type:vector OR asset_type:powerclip_frame OR
    /// asset_type:text_frame)".
    /// </summary>
    private string CreateSearchPatternForAssetTypes(bool bPrefixAnd)
    {
      if (AssetFilterList == null)
      {
        return "";
      }

      if (AssetFilterList.Count == 0)
      {
        return "";
      }

      // Appending to a null string in C# treats the null as empty, so the first += gives just the
      // appended text.
      string strSearchPattern = null;
      if (bPrefixAnd)
      {
        strSearchPattern += " AND ";
      }
      strSearchPattern += "(";
      // A separate flag is needed because skipping Other means index 0 is not always the first
      // entry written.
      bool bFirst = true;
      for (int nIndex = 0; nIndex < AssetFilterList.Count; nIndex++)
      {
        if (AssetFilterList[nIndex] == AssetType.Other)
        {
          //ignores Other, otherwise we would have to provide a lot of criteria in search query.
          continue;
        }
        if (!bFirst)
        {
          strSearchPattern += " OR ";
        }
        bFirst = false;
        switch (AssetFilterList[nIndex])
        {
          case AssetType.Fill:
            strSearchPattern += "asset_type:fill";
            break;
          case AssetType.PatternBitmap:
            strSearchPattern += "asset_type:patternbitmap";
            break;
          case AssetType.ImageList:
            strSearchPattern += "asset_type:imagelist";
            break;
          case AssetType.Font:
            strSearchPattern += "asset_type:font";
            break;
          case AssetType.FrameBitmap:
            strSearchPattern += "asset_type:framebitmap";
            break;
          case AssetType.Bitmap:
            strSearchPattern += "asset_type:bitmap";
            break;
          case AssetType.PhotoObject:
            strSearchPattern += "asset_type:photoobject";
            break;
          case AssetType.Template:
            strSearchPattern += "asset_type:template";
            break;
          case AssetType.PatternVector:
            strSearchPattern += "asset_type:patternvector";
            break;
          case AssetType.VectorGraphics:
            // VectorGraphics expands to three alternatives inside the same parentheses, so they
            // still combine as one OR group.
            strSearchPattern += "asset_type:vector OR asset_type:powerclip_frame OR asset_type:text_frame";
            break;
          case AssetType.Applications:
            strSearchPattern += "asset_type:app";
            break;
          case AssetType.Extensions:
            strSearchPattern += "asset_type:extension";
            break;
          case AssetType.Plugins:
            strSearchPattern += "asset_type:plugin";
            break;
          case AssetType.Plans:
            strSearchPattern += "asset_type:plan";
            break;
          case AssetType.Directories:
            strSearchPattern += "asset_type:adspace";
            break;
          case AssetType.ContentPacks:
            strSearchPattern += "asset_type:contentpack";
            break;
          case AssetType.Other:
            strSearchPattern += "asset_type:other";
            break;
        }
      }
      strSearchPattern += ")";
      return strSearchPattern;
    }

    /// <summary>
    /// Same shape as the asset-type clause, but no entry is skipped, so the index alone decides
    /// where " OR " goes. The tile subtypes are written with an asterisk where CreateSearchFilter
    /// uses a hyphen, for example "sub_type:bitmap*tiles".
    /// </summary>
    private string CreateSearchPatternForSubAssetTypes(bool bPrefixAnd)
    {
      if (SubTypeFilterList == null)
      {
        return "";
      }

      if (SubTypeFilterList.Count == 0)
      {
        return "";
      }

      string strSearchPattern = null;
      if (bPrefixAnd)
      {
        strSearchPattern += " AND ";
      }
      strSearchPattern += "(";
      for (int nIndex = 0; nIndex < SubTypeFilterList.Count; nIndex++)
      {
        if (nIndex != 0)
        {
          strSearchPattern += " OR ";
        }
        switch (SubTypeFilterList[nIndex])
        {
          case AssetSubType.BitmapTiles:
            strSearchPattern += "sub_type:bitmap*tiles";
            break;

          case AssetSubType.VectorTiles:
            strSearchPattern += "sub_type:vector*tiles";
            break;

          case AssetSubType.Fountain:
            strSearchPattern += "sub_type:fountain";
            break;

          case AssetSubType.Generic:
            strSearchPattern += "sub_type:generic";
            break;

          case AssetSubType.VSTA:
            strSearchPattern += "sub_type:vsta";
            break;

          case AssetSubType.VBA:
            strSearchPattern += "sub_type:vba";
            break;

          case AssetSubType.CPG:
            strSearchPattern += "sub_type:cpg";
            break;

          case AssetSubType.AddOn:
            strSearchPattern += "sub_type:addon";
            break;

          case AssetSubType.Plugin:
            strSearchPattern += "sub_type:plugin";
            break;

          case AssetSubType.Other:
            strSearchPattern += "sub_type:other";
            break;

          case AssetSubType.FontPack:
            strSearchPattern += "sub_type:fontpack";
            break;

          case AssetSubType.ThemePack:
            strSearchPattern += "sub_type:themepack";
            break;

          case AssetSubType.TemplatePack:
            strSearchPattern += "sub_type:templatepack";
            break;
        }
      }
      strSearchPattern += ")";
      return strSearchPattern;
    }

    /// <summary>
    /// When both values are set, only TemplateType is used and TemplateIndustry is ignored. Spaces
    /// become "?", so TemplateType "Business Card" gives "(template_type:Business?Card)".
    /// </summary>
    private string CreateSearchPatternForTemplateCategories(bool bPrefixAnd)
    {
      if (String.IsNullOrEmpty(TemplateType) && string.IsNullOrEmpty(TemplateIndustry))
      {
        return "";
      }
      string strSearchPattern = "";
      if (bPrefixAnd)
      {
        strSearchPattern += " AND ";
      }
      strSearchPattern += "(";
      if (!String.IsNullOrEmpty(TemplateType))
      {
        strSearchPattern += "template_type:" + TemplateType.Replace(" ", "?");
      }
      else
      {
        strSearchPattern += "template_industry:" + TemplateIndustry.Replace(" ", "?");
      }

      strSearchPattern += ")";

      return strSearchPattern;
    }


    private void Search()
    {
      if (CancellationPending)
      {
        return;
      }
      try
      {
        // 'EVERYTHING' search
        bool bSearchForEverything = ((IsSearchByAssetID == false) && (Tokens.Count == 1) && (Tokens[0] == "*.*"));

        // if everything is searched for and there are sub folders to display, the folders are the results and we can return without searching.
        if (bSearchForEverything && IncludeFolders && m_SearchScope.Subfolders != null &&
            m_SearchScope.Subfolders.Count > 0)
        {

          // A "*.*" search in a scope that has subfolders reports only the folder rows that
          // FindFolders collected and makes no server request.
          TotalNumberResultsAvail = m_nTotalFolders;
          return;
        }

        // don't search if not supported Web Asset
        if (AssetFilterList == null || AssetFilterList.Count == 0 ||
            (AssetFilterList.Count == 1 && AssetFilterList.Contains(AssetType.Other))) return;

        // This point is reached only when at least one asset type is selected, and not just Other
        // alone.
        SearchCriteriaBuilder searchCriteriaBuilder = new SearchCriteriaBuilder();
        string strQuery = null;
        if (SearchFilter != null)
        {
          // Wrapping the base filter in parentheses keeps the clauses ANDed after it outside its
          // own grouping.
          strQuery = "(" + SearchFilter + ")";
        }
        else
        {
          strQuery = "";
        }

        if (bSearchForEverything == false && !IsSearchByAssetID)
        {
          List<string> searchLanguage = new List<string>();
          // The provider language is lowercased and passed as the only language, together with the
          // tokens. Everything searches and asset-ID searches send no tokens.
          searchLanguage.Add(m_Provider.Language.ToLower());
          searchCriteriaBuilder.SetSearchTokens(searchLanguage, Tokens);
        }
        // The search is limited to the scope folder only when the path is set, is not empty, is
        // not the provider root and does not belong to an UnloadedRootOnlineFolder; otherwise no
        // folder criterion is added.
        if (IsSearchByAssetID == false && m_SearchScope != null && m_SearchScope.Path != null &&
            m_SearchScope.Path != "" && m_SearchScope.Path != m_Provider.RootFolder.Path &&
            (m_SearchScope is UnloadedRootOnlineFolder) == false)
        {
          // True only when this is not an everything search and the scope has at least one
          // subfolder; the builder receives this flag together with the scope path.
          bool bSubfolders = !bSearchForEverything && (m_SearchScope.Subfolders != null ? m_SearchScope.Subfolders.Count > 0 : false);
          List<string> searchFolders = new List<string>();
          searchFolders.Add(m_SearchScope.Path);
          searchCriteriaBuilder.SetFolders(bSubfolders, searchFolders);
        }

        string strCriteria = searchCriteriaBuilder.Build();
        // " AND " is added only when both the base filter and the built criteria are non-empty, so
        // neither side starts or ends with a bare operator.
        if (strQuery != "" && strCriteria.Length > 0)
        {
          strQuery += " AND ";
        }
        strQuery += strCriteria;
        // Every double quote in the finished query becomes a single quote, including quotes that
        // came from the base filter.
        strQuery = strQuery.Replace('\"', '\'');

        // return if nothing to search for
        if (bSearchForEverything == false && strQuery == "" && IsSearchByAssetID == false)
        {
          // Nothing to search for: no base filter, no tokens and no folder criterion.
          return;
        }
        List<Tuple<string, string>> searchFilter = null;

        // If UserActionFilter is set and CreateSearchFilter returns pairs, the pattern clauses are
        // left out and the pairs go to SearchByUserAction instead. Otherwise each clause is joined
        // with " AND " once the query is non-empty.
        if (IsSearchByAssetID == false)
        {
          if (UserActionFilter != null)
          {
            searchFilter = CreateSearchFilter();
          }
          // search filter
          if (searchFilter == null)
          {
            //ignore localization, search fields and values are non-localized.
            strQuery += CreateSearchPatternForAssetTypes(strQuery != "");
            // add SearchCriteria member for Template Sub types
            strQuery += CreateSearchPatternForSubAssetTypes(strQuery != "");
            // add Search For Category filter
            strQuery += CreateSearchPatternForTemplateCategories(strQuery != "");
          }
        }
        // Without paging, every call requests from the first item again.
        if (!SupportsPaging)
        {
          m_nNextStartIndex = 1;
        }
        string contentFilter = "";
        switch (m_Provider.DisplayContentIndex)
        {
          case 1:
            contentFilter = "premium";
            break;
          case 2:
            contentFilter = "standard";
            break;
        }

        List<ISearchResultViewModel> arrSearchTemplate = new List<ISearchResultViewModel>();
        // get the items, want to get results starting with specified start index
        // Add it to the results asynchronously
        int nNumAdded = 0;
        int nTotalResultsAvail = 0;
        int nIndex = 0;
        // The first batch asks for 25 items; each later batch asks for 10 more, within the limits
        // set at the end of the loop.
        int nRequestCount = 25;

        do
        {
          // The request uses the current index while the stored index moves past this batch.
          // Starting at 1, a request of 25 leaves 26, then a request of 35 leaves 61.
          nIndex = m_nNextStartIndex;
          m_nNextStartIndex += nRequestCount;

          SearchResults oSearchResults = new SearchResults();

          if (IsSearchByAssetID)
          {
            Logger.LogStartTime("DigitalAssetManager.SearchByAssetID - Start - " + SearchByAssetID);
            // Total is 1 when the asset is found and 0 otherwise; 0 makes the method return below.
            // With Results empty, one added item makes the last clamp 0, so the loop ends after
            // one pass.
            if (m_Provider.DigitalAssetManager.SearchByAssetID(SearchByAssetID, oSearchResults))
            {
              nTotalResultsAvail = 1;
            }

            Logger.LogEndTime("DigitalAssetManager.SearchByAssetID - End - " + SearchByAssetID);
          }
          else if (UserActionFilter != null)
          {
            Logger.LogStartTime("DigitalAssetManager.SearchByUserAction - Start - " + UserActionFilter.ToString());
            // Passes the filter pairs, which may be null, and the default sort order when
            // SortOrder has no value.
            nTotalResultsAvail = m_Provider.DigitalAssetManager.SearchByUserAction(UserActionFilter.Value,
              strQuery, searchFilter, SortOrder.GetValueOrDefault(), contentFilter, nIndex, nRequestCount,
              oSearchResults);
            Logger.LogEndTime("DigitalAssetManager.SearchByUserAction - End - " + UserActionFilter.ToString());
          }
          else
          {
            Logger.LogStartTime("DigitalAssetManager.Search - Start - " + strQuery);
            TelvoRo.SortOrder nSortOrder = SortOrder.GetValueOrDefault();
            nTotalResultsAvail = m_Provider.DigitalAssetManager.Search(strQuery, nSortOrder, contentFilter, nIndex, nRequestCount, oSearchResults);
            Logger.LogEndTime("DigitalAssetManager.Search - End - " + strQuery);
          }

          // The reported total always includes the folder rows, so paging and the limits below
          // count folders and items together.
          TotalNumberResultsAvail = m_nTotalFolders + nTotalResultsAvail;

          // no search found
          if (nTotalResultsAvail <= 0)
          {
            // A total of zero or less ends the search without adding anything from this batch.
            return;
          }

          // no search found
          if (oSearchResults.Count <= 0)
          {
            // The server reported items but returned none, so the total is cut to what is already
            // in Results and the loop stops.
            TotalNumberResultsAvail = Results.Count;
            break;
          }

          foreach (ItemMetadata mdItem in oSearchResults)
          {
            if (CancellationPending)
            {
              break;
            }

            // Item metadata is cached only when templates are among the selected types.
            bool bCacheMetadata = AssetFilterList.Contains(AssetType.Template);
            // A null view model is not added to Results but is still counted in nNumAdded, which
            // drives progress and the request limit.
            WebItemViewModel oWebItemVM = m_Provider.CreateWebItem(mdItem, bCacheMetadata);

            if (oWebItemVM != null)
            {
              arrSearchTemplate.Add(oWebItemVM);
            }
            nNumAdded++;
          }

          // On cancellation the items converted from this batch are dropped, because AddRange
          // below is not reached.
          if (CancellationPending)
          {
            break;
          }

          // Each batch goes into Results in one call, and the buffer is cleared so the next batch
          // starts empty.
          Results.AddRange(arrSearchTemplate);
          arrSearchTemplate.Clear();

          int nResultsExpected = Math.Min(MaxNumResultsToGet, TotalNumberResultsAvail);
          // Fills the range 20 to 100 in proportion to the items processed. For example,
          // MaxNumResultsToGet 100, total 250 and 25 processed give 25/100*80+20 = 40.
          Progress = (nResultsExpected == 0) ? 100 : ((double)nNumAdded / nResultsExpected) * 80 + 20;

          nRequestCount = nRequestCount + 10;

          // The next size is limited by the room left under MaxNumResultsToGet and by the items
          // still available. With a limit of 100, no folders, 25 processed and 250 available, the
          // size is 35; after 60 it is min(45, 40) = 40, and the loop ends when the size reaches
          // zero or below.
          nRequestCount = Math.Min((MaxNumResultsToGet - (m_nTotalFolders + nNumAdded)), nRequestCount);

          nRequestCount = Math.Min(TotalNumberResultsAvail - Results.Count, nRequestCount);

        } while (nRequestCount > 0);
      }
      catch (Exception)
      {
        // user doesn't have internet connection so skip the search
      }
    }

    /// <summary>
    /// Collects the matching subfolders, sorts them by title, records their count and adds them to
    /// Results before any server items, so folder rows come first.
    /// </summary>
    private void FindFolders(bool bRecursive)
    {
      SearchList<ISearchFolder> folderList = new SearchList<ISearchFolder>();
      SearchSubfolders(bRecursive, m_SearchScope, ref folderList);
      folderList.Sort(new SortFoldersByTitle());
      m_nTotalFolders = folderList.Count;

      foreach (OnlineFolder onlineFolder in folderList)
      {
        Results.Add(new WebItemViewModel(m_Provider, onlineFolder));
      }
    }

    /// <summary>
    /// Walks the subfolders depth first and adds each folder whose Title matches RegularExp. When
    /// RegularExp is null, nothing is added, but recursion still goes down into every folder.
    /// </summary>
    private void SearchSubfolders(bool bRecursive, ISearchFolder searchFolder, ref SearchList<ISearchFolder> folderList)
    {
      if (searchFolder.Subfolders == null)
      {
        return;
      }

      if (bRecursive == false && Keywords == "*.*")
      {
        // A non-recursive "*.*" search sets the ref parameter to the folder's own Subfolders list
        // instead of adding entries one by one.
        folderList = searchFolder.Subfolders;
      }
      else
      {
        foreach (OnlineFolder onlineFolder in searchFolder.Subfolders)
        {
          if (CancellationPending)
          {
            break;
          }

          // The match is tested before recursion, so a parent is added ahead of its matching
          // children, and a folder that does not match is still searched when recursive.
          if (RegularExp != null && RegularExp.Match(onlineFolder.Title).Success)
          {
            folderList.Add(onlineFolder);
          }
          if (bRecursive)
          {
            SearchSubfolders(bRecursive, onlineFolder, ref folderList);
          }
        }
      }
    }

    #endregion
  }
}
