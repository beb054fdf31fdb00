using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Collections;

namespace Providers
{
    /// <summary>
    /// This is an observable collection class that allows us to sort a list displayed in a result view. It does poorly in SCL because it does not implement the mirror vector concept that ObservableCollection does.
    /// This class does not sync changes to items in the list, i.e. if changes are made to an item in the list, then this class will NOT notify the world of change.
    /// </summary>
    public class SearchList<T> : INotifyCollectionChanged, IEnumerable<T>
    {
        /// <summary>
        /// Captures the context of the constructing thread. On a thread without one it is null, and
        /// events are then raised on whatever thread changes the list.
        /// </summary>
        public SearchList()
            : this(SynchronizationContext.Current)
        {
        }

        /// <summary>
        /// Internal list object that is exposed to wrapper.
        /// </summary>
        internal List<T> _list = new List<T>();

        /// <summary>
        /// Synchronization context for the current thread
        /// </summary>
        private SynchronizationContext _synchronizationContext;

        /// <summary>
        /// Construct a SearchList with the correct synchronization context
        /// </summary>
        /// <param name="synchronizationContext"></param>
        public SearchList(SynchronizationContext synchronizationContext)
        {
            _synchronizationContext = synchronizationContext;
        }

        /// <summary>
        /// The event that will be raised when the collection is modified.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Indexer to access and set an item in the list
        /// </summary>
        public T this[int nIndex]
        {
            get
            {
                // Debug.Assert only fires in debug builds. In release builds a bad index reaches
                // List<T>, which throws ArgumentOutOfRangeException.
                Debug.Assert(nIndex >= 0 && nIndex < _list.Count, "getting with bad index");
                return _list[nIndex];
            }
            set
            {
                Debug.Assert(nIndex >= 0 && nIndex < _list.Count, "setting with bad index");
                T oldItem = _list[nIndex];
                _list[nIndex] = value;
                // The Replace event carries the new item first, then the old item, at the same
                // index.
                Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, nIndex));
            }
        }

        /// <summary>
        /// Gets the number of items in the collection
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Gets the index of the item in the collection
        /// </summary>
        public int IndexOf(T item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// Gets whether the item is present in the collection
        /// </summary>
        public bool Exists(Predicate<T> match)
        {
            return _list.Exists(match);
        }

        /// <summary>
        /// Gets the index of the item with the predicate in the collection
        /// </summary>
        public int FindIndex(Predicate<T> match)
        {
            return _list.FindIndex(match);
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear()
        {
            _list.Clear();
            // Reset tells listeners to re-read the whole list rather than remove items one by one.
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Add an item
        /// </summary>
        public void Add(T item)
        {
            // The old Count is the position the new item lands at, so it is read before the Add.
            int nIndex = _list.Count;
            _list.Add(item);
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, nIndex));
        }

        /// <summary>
        /// Add a range of items
        /// </summary>
        public void AddRange(SearchList<T> collection)
        {
            // Reads the other list's backing store directly. The source list raises no event.
            AddRange(collection._list);
        }

        /// <summary>
        /// Add a range of items
        /// </summary>
        public void AddRange(List<T> collection)
        {
            int nIndex = _list.Count;
            _list.AddRange(collection);
            // A single Add event covers the whole range and gives its starting index. For example,
            // adding 2 items to a list of 3 reports them starting at index 3.
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection, nIndex));
        }

        public void RemoveAt(int nIndex)
        {
            // In release builds an out-of-range index returns silently, with no change and no
            // event.
            if (nIndex < 0 || nIndex >= _list.Count)
            {
                Debug.Assert(false, "Bad Index");
                return;
            }

            // The item is read before removal so the Remove event can carry it.
            T item = this[nIndex];
            _list.RemoveAt(nIndex);
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, nIndex));
        }

        /// <summary>
        /// Sorts items in the collection according to the comparer passed.
        /// </summary>
        public void Sort(IComparer<T> comparer)
        {
            _list.Sort(comparer);
            // A sort can move every item, so only Reset describes the change.
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Notifies all hooked up items of the change to the collection.
        /// </summary>
        internal void Notify(NotifyCollectionChangedEventArgs change)
        {
            if (CollectionChanged != null)
            {
                if (_synchronizationContext != null)
                {
                    // Send is synchronous. The changing thread blocks until the handlers finish on
                    // the context's thread. The list has already changed when they run.
                    _synchronizationContext.Send((state) => { CollectionChanged(this, change); }, null);
                }
                else
                {
                    CollectionChanged(this, change);
                }
            }
        }

        #region IEnumerable Members

        /// <summary>
        /// These are plain List&lt;T&gt; enumerators. Changing the list while one is in use makes
        /// it throw InvalidOperationException.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }
}
