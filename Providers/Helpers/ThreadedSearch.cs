using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using System.Text.RegularExpressions;

using Cyrofen.Utilities;
using TelvoRo;

namespace Providers.Helpers
{
    /// <summary>
    /// Utility class that implements <see cref="ISearch" />.  
    /// Base class of the online, local, network, hybrid, web site and Flickr searches.
    /// </summary>
    public abstract class ThreadedSearch : Cyrofen.Utilities.PropertyChangeNotifier, ISearch
    {
        private BackgroundWorker _worker;
        private string _Keywords;
        private string m_SearchByAssetID;

        public event EventHandler<EventArgs> ProgressChanged;
        public event EventHandler<EventArgs> SearchCompleted;

        private string _Title;
        private string _TradeMarkSymbol;
        private bool _SupportsPaging;
        /// <summary>
        /// Total number of items found in search path.
        /// </summary>
        private int _TotalNumberResultsAvail;

        // results
        private SearchList<ISearchResultViewModel> _Results;
        // input parameters to search
        private bool _IncludeNonBrowsable;
        private bool _AsyncSearch;
        private List<ISearchFolder> _MultipleSearchFolders;
        private bool _bRecursive;
        private List<AssetType> _AssetFilterList;
        private List<AssetSubType> _SubTypeFilterList;
        private bool _bIncludeFolders;
        private int _MaxNumResultsToGet;
        private string _SearchFilter;
        UserAction? _UserActionFilter;
        SortOrder? _SortOrder;

        //for threaded search class, the UI and search worker threads
        Dispatcher _UiThread;
        private bool refreshSearchOnCompletion = false;
        private bool startSearchOnCompletion = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public ThreadedSearch()
        {
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnSearchCompleted);
            Results = new SearchList<ISearchResultViewModel>();
        }

        protected override void OnDispose()
        {
            foreach (ISearchResultViewModel model in Results)
            {
                IDisposable iDisposable = model as IDisposable;
                if (iDisposable != null)
                {
                    iDisposable.Dispose();
                }
            }
            Results.Clear();
        }

        /// <summary>
        /// Kick off a background worker thread and start the search.  Calls derived OnSearch implementation.
        /// Notifies NotifyPropertyChanged("Running") if started asynchronously.
        /// </summary>
        /// <returns>
        /// If started, or deferred until the earlier run ends: true.
        /// If the search cannot run: false.
        /// </returns>
        public bool StartSearch(bool bAsync)
        {
            // Removes the DoWork handlers left by any earlier run first, so each run has exactly
            // one handler attached and OnSearch never fires twice.
            StopSearch();
            if (this.CanSearch)
            {
                AsyncSearch = bAsync;
                if (bAsync)
                {
                    // CancelAsync only requests a stop, so an earlier run can still be busy here.
                    // OnSearchCompleted starts this search once that run finishes.
                    if (this.Running)
                    {
                        startSearchOnCompletion = true;
                        return true;
                    }
                    // The handler is attached per run and detached in StopSearch, because the same
                    // worker serves both OnSearch and OnRefresh.
                    _worker.DoWork += new DoWorkEventHandler(OnSearch);
                    _worker.RunWorkerAsync();
                    NotifyPropertyChanged("Running");
                }
                else
                {
                    // Synchronous runs call OnSearch on the caller's thread and raise no "Running"
                    // change. AsyncSearch stays false, so CancellationPending is always false
                    // during the run.
                    OnSearch(this, new DoWorkEventArgs(null));
                }
                return true;
            }
            else
                return false;
        }

        public bool RefreshSearch()
        {
            // CancelAsync only requests a stop, so the worker can still be busy here and Running
            // stays true until its completion handler runs.
            StopSearch();
            if (this.CanSearch && this.Running == false)
            {
                _worker.DoWork += new DoWorkEventHandler(OnRefresh);
                _worker.RunWorkerAsync();
                NotifyPropertyChanged("Running");
                return true;
            }
            else
            {
                // A refresh asked for while the worker is still busy is deferred.
                // OnSearchCompleted runs it once the current work finishes.
                refreshSearchOnCompletion = true; // refresh when completed
                return false;
            }
        }

        /// <summary>
        /// Unsubscribes worker's DoWork events and stop the worker if it was working previously.
        /// virtual
        /// </summary>
        /// <returns></returns>
        public virtual bool StopSearch()
        {
            // Only sets the cancellation flag. The running OnSearch must poll CancellationPending,
            // and IsBusy stays true until it returns.
            _worker.CancelAsync();
            // A search deferred until the earlier run ends is stopped as well.
            startSearchOnCompletion = false;

            //remove handler
            _worker.DoWork -= new DoWorkEventHandler(OnSearch);
            // A handler is removed by delegate equality (same target and method), so a new
            // delegate instance still detaches the one added in StartSearch or RefreshSearch.
            _worker.DoWork -= new DoWorkEventHandler(OnRefresh);

            return true;
        }

        /// <summary>
        /// reset the search terms and tokens to null
        /// virtual
        /// </summary>
        public virtual void Reset()
        {
            //clear things
            if (_Keywords != null) _Keywords = "";
            // _Keywords is written directly above, bypassing the Keywords setter, so no CanSearch
            // notification fires. The cached pattern and tokens are cleared here instead.
            RegularExp = null;
            Tokens = null;
            Title = null;
        }

        /// <summary>
        /// virtual
        /// </summary>
        /// <param name="bListen"></param>
        public virtual void ListenForChanges(bool bListen)
        {
        }

        /// <summary>
        /// Runs after either OnSearch or OnRefresh finishes, whether it completed, was cancelled or
        /// threw.
        /// </summary>
        private void OnSearchCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Running is now false, because IsBusy has cleared by the time this handler runs.
            NotifyPropertyChanged("Running");
            if (SearchCompleted != null)
            {
                // Exceptions from subscribers are swallowed so that one failing listener cannot
                // stop the pending refresh below.
                try
                {
                    SearchCompleted(this, new EventArgs());
                }
                catch (Exception) { };
            }
            // A deferred start or refresh runs whether or not anyone listens for SearchCompleted.
            // A start asked for after the refresh replaces it.
            if (startSearchOnCompletion)
            {
                startSearchOnCompletion = false;
                refreshSearchOnCompletion = false;
                StartSearch(true);
            }
            else if (refreshSearchOnCompletion)
            {
                // The flag is cleared before RefreshSearch, which sets it again if the worker
                // is still busy, so a refresh is never queued twice.
                refreshSearchOnCompletion = false;
                RefreshSearch();
            }
        }

        public virtual void OnRefresh(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            //plain empty virtual
        }

        #region Derived_override
        /// <summary>
        /// This is an abstract, must be overridden in derived class.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        abstract public void OnSearch(object sender, DoWorkEventArgs e);

        /// <summary>
        /// GetValues and SetValue for Title
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        /// <summary>
        /// GetValues and SetValue for TradeMarkSymbol
        /// </summary>
        public string TradeMarkSymbol
        {
            get { return _TradeMarkSymbol; }
            set { _TradeMarkSymbol = value; }
        }

        /// <summary>
        /// GetValues and SetValue for SupportsPaging
        /// </summary>
        public bool SupportsPaging
        {
            get { return _SupportsPaging; }
            set { _SupportsPaging = value; }
        }

        /// <summary>
        /// GetValues and SetValue for TotalNumberResultsAvail
        /// </summary>
        public int TotalNumberResultsAvail
        {
            get { return _TotalNumberResultsAvail; }
            set { _TotalNumberResultsAvail = value; }
        }

        /// <summary>
        /// Gets the index of the ItemsContent currently being displayed.
        /// Default implementation returns 0.
        /// virtual
        /// </summary>
        public virtual int DisplayContentIndex
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns whether the worker is searching or not
        /// </summary>
        /// <value>True if searching, false otherwise</value>
        public bool Running
        {
            get
            {
                return _worker.IsBusy;
            }
        }

        /// <summary>
        /// Cancel Status
        /// </summary>
        public bool CancellationPending
        {
            get
            {
                // Only asynchronous searches can be cancelled. A synchronous search always reports
                // false here.
                return (AsyncSearch && _worker.CancellationPending);
            }
        }
        #endregion // Derived_override

        #region Base_Properties

        /// <summary>
        /// Results collections
        /// </summary>
        public SearchList<ISearchResultViewModel> Results
        {
            get { return _Results; }
            protected set { _Results = value; }
        }

        /// <summary>
        /// True when there is either a list of search keywords or an asset id,
        /// and if the Keywords or SearchByAssetID properties are changed, a corresponding CanSearch property changed notification will occur.
        /// </summary>
        public bool CanSearch
        {
            // An empty string counts as no keywords. A search by asset ID is only allowed when the
            // derived class supports it.
            get { return (Keywords != null && Keywords.Length > 0) || (SupportsSearchByAssetID && IsSearchByAssetID); }
        }

        /// <summary>
        /// Whether file drops are accepted.
        /// </summary>
        public virtual bool CanAcceptFileDrops
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Whether folder drops are accepted.
        /// </summary>
        public virtual bool CanAcceptFolderDrops
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the scope of the search.
        /// virtual getter returns null.
        /// </summary>
        public virtual ISearchFolder Scope
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets whether the search supports filenames containing wildcards
        /// </summary>
        public virtual bool SupportsFilenameWildcards
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether the search supports search by asset ID
        /// </summary>
        public virtual bool SupportsSearchByAssetID
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// GetValue and SetValue for include non-browsable assets
        /// </summary>
        public bool IncludeNonBrowsable
        {
            get { return _IncludeNonBrowsable; }
            set { _IncludeNonBrowsable = value; }
        }

        /// <summary>
        /// GetValue and SetValue for search asynchronously
        /// </summary>
        private bool AsyncSearch
        {
            get { return _AsyncSearch; }
            set { _AsyncSearch = value; }
        }

        /// <summary>
        /// GetValue and SetValue for multiple search paths
        /// </summary>
        public virtual List<ISearchFolder> MultipleSearchFolders
        {
            get { return _MultipleSearchFolders; }
            set { _MultipleSearchFolders = value; }
        }

        /// <summary>
        /// GetValue and SetValue for search recursively 
        /// </summary>
        public virtual bool Recursive
        {
            get { return _bRecursive; }
            set { _bRecursive = value; }
        }

        /// <summary>
        /// GetValue and SetValue for AssetFilterList
        /// </summary>
        public virtual List<AssetType> AssetFilterList
        {
            get { return _AssetFilterList; }
            set { _AssetFilterList = value; }
        }

        /// <summary>
        /// GetValue and SetValue for SubTypeFilterList
        /// </summary>
        public virtual List<AssetSubType> SubTypeFilterList
        {
            get { return _SubTypeFilterList; }
            set { _SubTypeFilterList = value; }
        }

        /// <summary>
        /// GetValue and SetValue for include folders
        /// </summary>
        public virtual bool IncludeFolders
        {
            get { return _bIncludeFolders; }
            set { _bIncludeFolders = value; }
        }

        /// <summary>
        /// GetValue and SetValue for MaxNumResultsToGet
        /// </summary>
        public virtual int MaxNumResultsToGet
        {
            get { return _MaxNumResultsToGet; }
            set { _MaxNumResultsToGet = value; }
        }

        /// <summary>
        /// GetValue and SetValue for SearchFilter
        /// </summary>
        public String SearchFilter
        {
            get { return _SearchFilter; }
            set { _SearchFilter = value; }
        }

        /// <summary>
        /// GetValue and SetValue for UserActionFilter
        /// </summary>
        public UserAction? UserActionFilter
        {
            get { return _UserActionFilter; }
            set { _UserActionFilter = value; }
        }


        /// <summary>
        /// GetValue and SetValue for SortOrder
        /// </summary>
        public SortOrder? SortOrder
        {
            get { return _SortOrder; }
            set { _SortOrder = value; }
        }

        /// <summary>
        /// GetValue and SetValue for UIThread
        /// </summary>
        public Dispatcher UIThread
        {
            get { return _UiThread; }
            set { _UiThread = value; }
        }

        /// <summary>
        /// Get Values and SetValue for Keywords
        /// </summary>
        public string Keywords
        {
            get
            {
                return _Keywords;
            }
            set
            {
                // Any real change drops the cached tokens and pattern so they are rebuilt from the
                // new text on next access. Setting the same value keeps the caches and raises
                // nothing.
                if (value != _Keywords)
                {
                    _Keywords = value;
                    m_Tokens = null;
                    m_RegEx = null;
                    NotifyPropertyChanged("CanSearch");
                }
            }
        }

        /// <summary>
        /// GetValue for IsSearchByAssetID
        /// </summary>
        public bool IsSearchByAssetID
        {
            get
            {
                return SearchByAssetID != null && SearchByAssetID.Length > 0;
            }
        }

        /// <summary>
        /// Get Values and SetValue for SearchByAssetID
        /// </summary>
        public string SearchByAssetID
        {
            get
            {
                return m_SearchByAssetID;
            }
            set
            {
                if (value != m_SearchByAssetID)
                {
                    m_SearchByAssetID = value;
                    NotifyPropertyChanged("CanSearch");
                }
            }
        }

        /// <summary>
        /// GetValue and SetValue for progress notification property
        /// </summary>
        private double _Progress = 0;
        public double Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                // Progress is a percentage. HybridSearch uses 100 when it has no child searches.
                _Progress = value;

                // Cancellation is not quick enough since we retrieve also the asset item on every result found.

                // Both notifications are raised only while someone is subscribed to
                // ProgressChanged.
                if (ProgressChanged != null)
                {
                    // The total is still reported during cancellation, but ProgressChanged is
                    // suppressed below.
                    NotifyPropertyChanged("TotalNumberResultsAvail");
                    if (CancellationPending)
                        return;
                    ProgressChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// We return true if the keywords request all assets.
        /// </summary>
        public bool IsBrowsing
        {
            get
            {
                // Browsing requires the exact text "*.*". Other wildcard forms run as a normal
                // keyword search.
                if (Keywords == "*.*")
                    return true;
                else
                return false;
            }
        }
        #endregion // Base_Properties

        #region Parsing
        // protected properties for parsing / string matching
        private List<string> m_Tokens = null;
        private Regex m_RegEx = null;

        /// <summary>
        /// The Keywords are parsed into a list of tokens.
        /// tokens = substring separated by white space possibly including boolean operators that
        /// are searched for in search text.
        /// 
        /// Get Value and SetValue for Tokens.
        /// </summary>
        public List<string> Tokens
        {
            get
            {
                // Tokens are built lazily from Keywords and cached until Keywords changes. An
                // empty or null Keywords yields null, which callers treat as nothing to search.
                if (m_Tokens == null)
                {
                    if (string.IsNullOrEmpty(Keywords))
                        return null;

                    // Operators are separated out:  + becomes AND, leading - becomes NOT, | becomes OR,
                    // and parentheses become tokens of their own.
                    var unparsedTokens = new List<string>(Keywords.ToLower().Replace("(", " ( ").Replace(")", " ) ").Replace("+", " AND ").Replace(" -", " NOT ").Replace("|", " OR ").Trim().Split(' '));
                    // bug 264507:  if first token is a NOT, replace it with "NOT (token)"
                    if (unparsedTokens.Count > 0 && unparsedTokens[0].StartsWith("-"))
                    {
                        unparsedTokens[0] = unparsedTokens[0].Remove(0, 1);
                        unparsedTokens.Insert(0, "NOT");
                    }

                    // remove any blank lines
                    unparsedTokens.RemoveAll(new Predicate<string>(delegate(string x) { return x == ""; }));

                    // Blank entries from doubled spaces are gone at this point, so every entry is
                    // either an operator, a parenthesis or a term.
                    string[] parsedTokens = unparsedTokens.ToArray();
                    // tokenStart and tokenEnd bound the span from the first term to the last term.
                    // Operators before the first term and after the last are dropped.
                    int tokenStart = -1;
                    int tokenEnd = -1;

                    bool bNot = false;
                    for (int i = 0; i < parsedTokens.Length; ++i)
                    {
                        string thisToken = parsedTokens[i];
                        // Operator matching ignores case, and operators are stored upper-case for
                        // the pattern builder.
                        if (String.Compare(thisToken, "AND", true) == 0)
                        {
                            parsedTokens[i] = thisToken.ToUpper();
                            bNot = false;
                        }
                        else if (String.Compare(thisToken, "OR", true) == 0)
                        {
                            parsedTokens[i] = thisToken.ToUpper();
                            bNot = false;
                        }
                        else if (String.Compare(thisToken, "NOT", true) == 0)
                        {
                            parsedTokens[i] = thisToken.ToUpper();
                            bNot = true;
                        }
                        else
                        {
                            //first token
                            if (tokenStart == -1)
                            {
                                tokenStart = i;
                                // A NOT directly before the first term is kept by starting one
                                // entry earlier. Example: "NOT", "red" keeps both. "AND", "red"
                                // keeps only "red".
                                if (bNot)
                                    tokenStart--;
                            }

                            // Always set the last non-operation
                            tokenEnd = i;
                            bNot = false;
                        }
                    }

                    // Operators alone, such as "AND OR", give no terms and so no tokens.
                    if (tokenStart == -1)
                        return null;

                    m_Tokens = new List<string>();
                    //tokens including quotes:  If we hit a quote, we set a flag notifying the next token until the closing quote
                    //is seen. This allows us to have tokens with embedded quotes like:  "First and Last".
                    bool bInQuotes = false;
                    bool bHaveEndQuote = false;
                    String strAddToToken = "";
                    //get the token pieces
                    for (int i = tokenStart; i <= tokenEnd; i++)
                    {
                        if (parsedTokens[i].Length == 0)
                            continue;

                        int index;
                        // A quoted phrase is rejoined across the split. Example: '"first', 'last"'
                        // becomes one token '"first last"', quotes kept so the pattern builder
                        // treats it as a phrase.
                        if ((index = parsedTokens[i].IndexOf('\"')) != -1)
                        {
                            if (!bInQuotes)
                            {
                                bInQuotes = true;

                                //close quotes like:  "First Last", "dude
                                if (parsedTokens[i].IndexOf('\"', index + 1) != -1 || i == tokenEnd)
                                {
                                    bHaveEndQuote = true;
                                }
                            }
                            else
                            {
                                // Any quote seen while inside a phrase closes it, wherever it sits
                                // in the token.
                                bHaveEndQuote = true;
                            }
                        }

                        if (bInQuotes)
                        {
                            strAddToToken += parsedTokens[i];
                            if (!bHaveEndQuote)
                                strAddToToken += " ";
                        }

                        if (bInQuotes)
                        {
                            if (bHaveEndQuote)
                            {
                                m_Tokens.Add(strAddToToken);

                                strAddToToken = "";
                                bInQuotes = false;
                                bHaveEndQuote = false;
                            }
                        }
                        else
                        {
                            // When the search cannot handle wildcards, extension patterns like
                            // "*.jpg" or "img.*" are dropped, which can leave an empty token list.
                            if (!SupportsFilenameWildcards && (parsedTokens[i].StartsWith("*.") || parsedTokens[i].EndsWith(".*")))
                                continue;

                            m_Tokens.Add(parsedTokens[i]);
                        }
                    }
                }

                return m_Tokens;
            }
            set // optional external set
            {
                m_Tokens = value;
            }
        }


        /// <summary>
        /// Regular expression built from the Tokens, used to match item names.
        /// 
        /// Get Value and SetValue for RegEx
        /// </summary>
        public Regex RegularExp
        {
            get
            {
                // The pattern is built lazily from Tokens and cached until Keywords changes. It
                // returns null when there are no tokens.
                if (m_RegEx == null)
                {
                    if (Tokens == null)
                        return null;

                    bool or = false;
                    bool not = false;
                    string pattern = "";
                    int parenCount = 0;

                    foreach (string token in Tokens)
                    {
                        if (token.Length == 0)
                            continue;

                        // Parentheses are case-sensitive single-character tokens. A ")" with no
                        // open "(" is ignored, so the pattern never has an unmatched close.
                        if (String.Compare(token, "(") == 0)
                        {
                            pattern += "(";
                            parenCount++;
                        }
                        else if (String.Compare(token, ")") == 0)
                        {
                            if (parenCount > 0)
                            {
                                pattern += ")";
                                parenCount--;
                            }
                        }
                        else if (String.Compare(token, "AND", true) == 0)
                        {
                            // Terms are implicitly ANDed, so "red car" and "red AND car" give the
                            // same pattern.
                            continue; // this does not affect the Regex
                        }
                        else if (String.Compare(token, "OR", true) == 0)
                        {
                            or = true;
                        }
                        else if (String.Compare(token, "NOT", true) == 0)
                        {
                            not = true;
                        }
                        else
                        {
                            // The user's text is matched literally. Only * and ? keep their filename
                            // wildcard meaning (any run of characters, any one character), and . stays
                            // any character so that "*.*" matches every name.
                            string pat = Regex.Escape(token).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\.", ".");

                            if (token.IndexOf('\"') != -1)
                            {
                                // A quoted phrase must stand alone as words. '"first last"'
                                // becomes (?<!\w)first\s+last(?!\w), matching any run of
                                // whitespace between the words.
                                pat = "(?<!\\w)" + pat.Replace("\"", "").Replace("\\ ", "\\s+") + "(?!\\w)";
                            }

                            // The first term only needs a word boundary or the start before it.
                            // Each later term combines with everything built so far, so the
                            // operators apply left to right.
                            if (pattern.Length != 0)
                            {
                                if (or)
                                    pattern += "|(\\W|\\s|^)" + pat;
                                else if (not)
                                    pattern = "(?<!" + pat + ".*?)" + pattern + "(?!.*?" + pat + ")";
                                else
                                {
                                    // close paren for sub expressions
                                    for (; parenCount > 0; parenCount--)
                                        pattern += ")";
                                    // AND accepts the terms in either order. Example: P then "car"
                                    // gives P(?=.*?car)|car(?=.*?P).
                                    pattern = pattern + "(?=.*?" + pat + ")|" + pat + "(?=.*?" + pattern + ")";
                                }
                            }
                            else
                            {
                                pattern = "(\\W|\\s|^)" + pat;
                            }

                            or = false;
                            not = false;
                        }
                    }

                    // close remaining parens
                    for (; parenCount > 0; parenCount--)
                        pattern += ")";

                    // Matching ignores case. Compiled trades a slower first build for faster
                    // repeated matching, and the instance is kept in the cache.
                    m_RegEx = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                }

                return m_RegEx;
            }
            set // optional set
            {
                m_RegEx = value;
            }
        }
        #endregion // Parsing

        #region Filters
        /// <summary>
        /// Builds the list of file extensions allowed by AssetFilterList. A null filter gives an
        /// empty list.
        /// </summary>
        public List<string> GetFilterListByFileExtensions()
        {
            //extensions list from ini => FiltersINI
            List<string> extensionFilterList = new List<string>();
            if (AssetFilterList != null)
            {
                if (AssetFilterList.Contains(AssetType.BitmapPattern) ||
                    AssetFilterList.Contains(AssetType.Photo) ||
                    AssetFilterList.Contains(AssetType.PhotoObject))
                {
                    extensionFilterList.AddRange(FiltersINI.BitmapFormats);
                }

                if (AssetFilterList.Contains(AssetType.Vector) ||
                    AssetFilterList.Contains(AssetType.VectorPattern))
                {
                    extensionFilterList.AddRange(FiltersINI.VectorFormats);
                }
                if (AssetFilterList.Contains(AssetType.Font))
                {
                    extensionFilterList.AddRange(FiltersINI.FontFormats);
                }
                // Each fixed extension is added at most once, even if an ini list already holds
                // it.
                if (AssetFilterList.Contains(AssetType.Fill) && !extensionFilterList.Contains(".FILL"))
                {
                    extensionFilterList.Add(".FILL");
                }
                if (AssetFilterList.Contains(AssetType.Template) && !extensionFilterList.Contains(".CDT"))
                {
                    extensionFilterList.Add(".CDT");
                }
                if (AssetFilterList.Contains(AssetType.ImageList) && !extensionFilterList.Contains(".CPT"))
                {
                    extensionFilterList.Add(".CPT");
                }
            }
            return extensionFilterList;
        }

        //If user selects 'other' then we need the exclusions of types that are known.
        public List<string> GetFilterIfNotTheseListByFileExtensions()
        {
            List<string> extensionFilterList = new List<string>();
            if (AssetFilterList != null)
            {
                if (AssetFilterList.Contains(AssetType.Unknown))
                {
                    extensionFilterList.Add(".EXE");
                    extensionFilterList.Add(".DLL");
                    extensionFilterList.Add(".FILL");
                    extensionFilterList.AddRange(FiltersINI.VectorFormats);
                    extensionFilterList.AddRange(FiltersINI.BitmapFormats);
                    extensionFilterList.AddRange(FiltersINI.FontFormats);
                }
            }
            return extensionFilterList;
        }
        #endregion // Filters
    }
}
