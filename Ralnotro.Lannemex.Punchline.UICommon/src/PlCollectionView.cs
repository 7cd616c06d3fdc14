using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Threading;
    using System.Collections.Concurrent;

    /// <summary>
    /// A view over the one page held in the source list. Paging, sorting and counts come from the
    /// host through Reload, PageChanged and TotalItemCount. Adding and removing through the view
    /// throw NotSupportedException.
    /// </summary>
    public class ServerPagedCollectionView : ICollectionView, IPagedCollectionView, IEditableCollectionView, INotifyPropertyChanged
    {
        public event EventHandler<ReloadEventArgs> Reload;

        private void OnReloaded()
        {
            // Adjust first so the Reload arguments carry the corrected sort. The arguments hand
            // over this view's own SortDescriptions instance, so later changes to it show through.
            AdjustSortDescription();
            if (Reload != null)
            {
                Reload(this, new ReloadEventArgs
                {
                    SortDescriptions = this.SortDescriptions,
                    PageIndex = this.PageIndex,
                    PageSize = this.PageSize
                });
            }
        }

        private readonly List<string> _formerSortDescriptions = new List<string>();

        private void AdjustSortDescription()
        {
            //the datac collection will sort the data when the data collection is initialized
            //this will cause that unwanted sort descriptions showed up, 
            //so we should update the column sort descriptions to the sort descriptions that defined in Columns
            if (SortDescriptions == null || SortDescriptions.Count <= 0)
            {
                // An empty or missing sort list returns here without clearing
                // _formerSortDescriptions. The next non-empty list is then compared against the
                // names seen before.
                return;
            }

            var currentSortDescriptions = new List<string>();

            foreach (var sortDescription in SortDescriptions)
            {
                currentSortDescriptions.Add(sortDescription.PropertyName);
            }

            // Scenario: 
            // User picks a pivot category.
            // Then user clicks on the column header to change the sort order.
            // Then user clicks on another pivot category.
            // Watch the column visual state.

            var toBeAdjusted = currentSortDescriptions.FindAll(item => !_formerSortDescriptions.Contains(item));

            // Each InitSortDescription call clears the whole collection and adds one entry. When
            // several new names appear at once, only the last one remains, although all current
            // names are recorded below.
            foreach (var id in toBeAdjusted)
            {
                ListSortDirection sortDirection;

                // A per-column default from ColumnDefaultSortDirections wins. Otherwise
                // DefaultSortDirection is used.
                if (_columnDefaultSortDirections.TryGetValue(id, out sortDirection))
                {
                    InitSortDescription(id, sortDirection);
                }
                else
                {
                    InitSortDescription(id, this.DefaultSortDirection);
                }
            }
            // Only property names are compared, and they are recorded before adjustment. A
            // direction change on a column that was already sorted is kept, while a column that
            // newly appears is reset to its default direction.
            _formerSortDescriptions.Clear();
            _formerSortDescriptions.AddRange(currentSortDescriptions);

        }

        private Dictionary<string, ListSortDirection> _columnDefaultSortDirections = new Dictionary<string, ListSortDirection>();

        /// <summary>
        /// ColumnDefaultSortDirections stores each Datagrid column sort id's default sort direction
        /// </summary>
        public Dictionary<string, ListSortDirection> ColumnDefaultSortDirections
        {
            get { return _columnDefaultSortDirections; }
            // Must not be null, because AdjustSortDescription looks names up in it as soon as a
            // new sort name appears.
            set { _columnDefaultSortDirections = value; }
        }

        private ListSortDirection _defaultSortDirection = ListSortDirection.Ascending;

        public ListSortDirection DefaultSortDirection
        {
            get { return _defaultSortDirection; }
            set { _defaultSortDirection = value; }
        }

        /// <summary>
        /// Reverse map. The key is a name listed in some RelatedProperty attribute, and the value
        /// holds the properties that declared it, which are re-raised when the key changes.
        /// </summary>
        private static readonly Dictionary<string, List<string>> _relatedPropertyNames = new Dictionary<string, List<string>>();

        static ServerPagedCollectionView()
        {
            InitialRelatedProperties();
        }

        private static void InitialRelatedProperties()
        {
            // Fills the map only while it is empty, so a repeated call adds nothing.
            if (_relatedPropertyNames.Count == 0)
            {
                var serverPagedCollectionViewType = typeof(ServerPagedCollectionView);
                var properties = serverPagedCollectionViewType.GetProperties();
                foreach (var propertyInfo in properties)
                {
                    // Only public properties are scanned, so the attribute has no effect on
                    // non-public members.
                    var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(RelatedPropertyAttribute)) as RelatedPropertyAttribute;
                    if (attribute != null)
                    {
                        var propertyName = propertyInfo.Name;

                        foreach (var relatedPropertyName in attribute.RelatedProperties)
                        {
                            List<string> relatedNames;
                            if (!_relatedPropertyNames.TryGetValue(relatedPropertyName, out relatedNames))
                            {
                                relatedNames = new List<string> { propertyName };
                                _relatedPropertyNames[relatedPropertyName] = relatedNames;
                            }
                            else if (!relatedNames.Contains(propertyName))
                            {
                                relatedNames.Add(propertyName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the ServerPagedCollectionView class.
        /// </summary>
        /// <param name="source">An System.Collections.IList to wrap.</param>
        public ServerPagedCollectionView(IList source)
            : this(source, false, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ServerPagedCollectionView class.
        /// </summary>
        /// <param name="source">An System.Collections.IList to wrap.</param>
        /// <param name="isDataSorted">A value that indicates whether the source is sorted.</param>
        /// <param name="isDataInGroupOrder">A value that indicates whether the source is in the order in which the groups are returned.</param>
        public ServerPagedCollectionView(IList source, bool isDataSorted, bool isDataInGroupOrder)
        {
            // setup the underlying data.

            this._cachedPageIndex = -1;
            //to force to reset the data after the paged collection view created
            this._pageIndex = -1;
            // source.Count is read before anything is stored, so a null source throws here.
            // TotalItemCount starts as the loaded count until the host sets the server total.
            this._totalItemCount = source.Count;
            this._currentPosition = -1;
            this._currentItem = null;
            this._source = source;

            // watch for changes in the the underlying data.  (This watch is
            // active for the lifetime of this class, corresponding to AddHandler
            // in the constructor.)
            if (source is INotifyCollectionChanged)
            {
                (source as INotifyCollectionChanged).CollectionChanged += this.ServerPagedCollectionView_CollectionChanged;
            }

            // initialize the groups
            SetFlag(CollectionViewFlags.CachedIsEmpty, this._source.Count == 0);
            SetFlag(CollectionViewFlags.IsDataSorted, isDataSorted);
            SetFlag(CollectionViewFlags.IsDataInGroupOrder, isDataInGroupOrder);
        }

        #region change notification

        /// <summary>
        /// Forward an CollectionChanged event from the underlying data source.
        /// </summary>
        private void ServerPagedCollectionView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // forward the event
            OnCollectionChanged();
        }

        /// <summary>
        /// changedStack is shared through the recursion, so each name is raised at most once per
        /// top-level call and cycles among related properties end. Raising TotalItemCount also
        /// raises ItemCount, and through it the properties whose RelatedProperty lists ItemCount.
        /// </summary>
        private void OnPropertyChanged(string propetyName, List<string> changedStack = null)
        {
            if (changedStack == null)
            {
                changedStack = new List<string>();
            }
            if (!changedStack.Contains(propetyName))
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propetyName));
                }
                changedStack.Add(propetyName);
                List<string> relatedPropertyNames;
                if (_relatedPropertyNames.TryGetValue(propetyName, out relatedPropertyNames))
                {
                    foreach (var relatedPropertyName in relatedPropertyNames)
                    {
                        this.OnPropertyChanged(relatedPropertyName, changedStack);
                    }
                }
            }
        }

        #endregion

        [RelatedProperty("PageSize,PageIndex,ItemCount")]
        public int CurrentFirstIndex
        {
            get
            {
                // Example: PageSize 20 and PageIndex 2 give 41. With no items the result is 0.
                var first = this.PageSize * this.PageIndex + 1;
                return this.ItemCount > 0 ? first : 0;
            }
        }

        [RelatedProperty("PageSize,PageIndex,ItemCount")]
        public int CurrentLastIndex
        {
            get
            {
                // Example: PageSize 20, PageIndex 2 and ItemCount 50 give the smaller of 60 and
                // 50, which is 50.
                var last = this.PageSize * (this.PageIndex + 1);
                return last < this.ItemCount ? last : this.ItemCount;
            }
        }

        #region IEnumerable

        /// <summary>
        /// Counts only the page loaded in the source, while ItemCount is the server-wide total.
        /// Currency moves are bounded by this count.
        /// </summary>
        private int ActualCount
        {
            get
            {
                return this._source.Count;
            }
        }

        /// <summary>
        /// Enumerates only the loaded page, not the whole server result.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this._source.GetEnumerator();
        }

        #endregion

        #region INotifyCollectionChanged

        /// <summary>
        /// raised when the collection has been changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Report whether the collection will return True for
        /// NeedsRefresh at the end of the current defer cycle.  This information
        /// is approximate (it is possible for NeedsRefresh to become False from
        /// some other means).
        /// </summary>
        public bool NeedsRefresh
        {
            get
            {
                return CheckFlag(CollectionViewFlags.NeedsRefresh);
            }
        }

        /// <summary>
        /// True if the current item is in view.
        /// </summary>
        private bool IsCurrentInView
        {
            get
            {
                return this.CurrentPosition >= 0 && this.CurrentPosition < this.ActualCount;
            }
        }

        /// <summary>
        /// Check membership of item.
        /// </summary>
        /// <remarks>
        /// Returns true if item is a member of the collection.
        /// </remarks>
        public bool Contains(object item)
        {
            return this._source.Contains(item);
        }

        /// <summary>
        /// Recreate the view.
        /// </summary>
        public void Refresh()
        {
            // Refresh does not re-read the source; it raises Reload so the host can fetch data
            // again. Under DeferRefresh only the flag is set, and EndDefer performs one refresh.
            if (this.IsRefreshDeferred)
            {
                SetFlag(CollectionViewFlags.NeedsRefresh, true);
            }
            else
            {
                SetFlag(CollectionViewFlags.NeedsRefresh, false);
                this.ExecuteRefresh();
            }
        }

        /// <summary>
        /// Move the CurrentItem to the first item in the view.
        /// </summary>
        /// <returns>True if current item is within view; otherwise, false.</returns>
        public bool MoveCurrentToFirst()
        {
            return this.MoveCurrentToPosition(0);
        }

        /// <summary>
        /// Move the CurrentItem to the last item in the view.
        /// </summary>
        /// <returns>True if current item is within view; otherwise, false.</returns>
        public bool MoveCurrentToLast()
        {
            // On an empty page this is position -1, before the first item.
            return this.MoveCurrentToPosition(this.ActualCount - 1);
        }

        /// <summary>
        /// Move the CurrentItem to the next item in the view.
        /// </summary>
        /// <returns>True if current item is within view; otherwise, false.</returns>
        public bool MoveCurrentToNext()
        {
            // From the last item this moves to ActualCount, after the last, and returns false.
            // Once after the last it returns false without moving.
            return this.CurrentPosition < this.ActualCount
                    && this.MoveCurrentToPosition(this.CurrentPosition + 1);
        }

        /// <summary>
        /// Move the CurrentItem to the previous item in the view.
        /// </summary>
        /// <returns>True if current item is within view; otherwise, false.</returns>
        public bool MoveCurrentToPrevious()
        {
            // Before the first item it returns false without moving.
            return this.CurrentPosition >= 0
                    && this.MoveCurrentToPosition(this.CurrentPosition - 1);
        }

        /// <summary>
        /// Move the CurrentItem directly to item.
        /// </summary>
        /// <remarks>
        /// If the item is the collection, moves the CurrentItem to the specified item.
        /// If the item is not in the collection, the CurrentItem is moved before the first item.
        /// </remarks>
        /// <returns> True if the CurrentItem is still within view after the move; false otherwise.</returns>
        public bool MoveCurrentTo(object item)
        {
            // Returns early only when the item is already current; a null item returns early only
            // while current is in view. Otherwise a missing item gives index -1 and moves before
            // the first item.
            if (Object.Equals(this.CurrentItem, item) && (item != null || this.IsCurrentInView))
            {
                return this.IsCurrentInView;
            }

            int index = this._source.IndexOf(item);
            return this.MoveCurrentToPosition(index);
        }

        /// <summary>
        /// Moves the CurrentItem to specific position. This method does nothing if the given position
        /// is the current index.
        /// </summary>
        /// <returns> True if the CurrentItem is within view after the move; false otherwise.</returns>
        public bool MoveCurrentToPosition(int position)
        {
            // The allowed range is -1 to ActualCount inclusive: -1 means before the first item,
            // and ActualCount means after the last.
            if (position < -1 || position > this.ActualCount)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            if (position != this.CurrentPosition)
            {
                // OnCurrentChanging forces the position field to -1 before raising
                // CurrentChanging, so handlers see position -1. Its event args are not cancelable,
                // so the move always goes ahead.
                this.OnCurrentChanging();
                this.ChangeCurrentToPosition(position);
                this.OnCurrentChanged();

                // The setters in ChangeCurrentToPosition notify only on a real change. Because the
                // field was forced to -1 above, a move to -1 looks like no change to the setter,
                // and these calls make sure the notifications still go out. Listeners can get the
                // same name twice for one move.
                this.OnPropertyChanged("CurrentPosition");
                this.OnPropertyChanged("CurrentItem");
            }

            return this.IsCurrentInView;

        }

        #endregion

        #region public properties

        /// <summary>
        /// The culture to use during sorting.
        /// </summary>
        public CultureInfo Culture
        {
            get { return this._culture; }
            set { this._culture = value; }
        }

        /// <summary>
        /// The default collection that serves as the data source.
        /// </summary>
        public IEnumerable SourceCollection
        {
            get { return this._source; }
        }

        /// <summary>
        /// Gets or sets a callback used to determine if an item is suitable for inclusion in the view.
        /// </summary>
        public Predicate<object> Filter { get => this._filter; set => this._filter = value; }

        /// <summary>
        /// Returns True if this view supports filtering via the Filter property.
        /// </summary>
        public bool CanFilter
        {
            // We do support filtering
            get { return true; }
        }

        /// <summary>
        /// The description of how the items in the view are sorted.
        /// </summary>
        public SortDescriptionCollection SortDescriptions
        {
            get
            {
                if (this._sortDescriptions == null)
                {
                    this._sortDescriptions = new SortDescriptionCollection();
                    if (this._sortDescriptions != null)
                    {
                        ((INotifyCollectionChanged)this._sortDescriptions).CollectionChanged += new NotifyCollectionChangedEventHandler(this.SortDescriptionsChanged);
                    }
                }
                return this._sortDescriptions;
            }
        }

        /// <summary>
        /// Returns True if this view supports sorting via the SortDescriptions property.
        /// </summary>
        public bool CanSort
        {
            // We do support sorting
            get { return true; }
        }

        /// <summary>
        /// Returns false; this view does not support grouping.
        /// </summary>
        public bool CanGroup
        {
            get { return false; }
        }

        /// <summary>
        /// The description of how the items and groups in the view are segregated into groups.
        /// </summary>
        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            // Grouping is off. GroupDescriptions and Groups return null rather than empty
            // collections, so callers must check for null.
            get { return null; }
        }

        /// <summary>
        /// Returns null.
        /// </summary>
        public ReadOnlyObservableCollection<object> Groups
        {
            get { return null; }
        }

        /// <summary>
        /// Is the view currently empty?
        /// </summary>
        [RelatedProperty("ItemCount")]
        public bool IsEmpty
        {
            get { return this.ItemCount == 0; }
        }

        /// <summary>
        /// The current item in the view.
        /// </summary>
        public object CurrentItem
        {
            get { return this._currentItem; }
            private set { if (_currentItem != value) { _currentItem = value; OnPropertyChanged("CurrentItem"); } }
        }

        /// <summary>
        /// The ordinal position of the CurrentItem within (a page of) the view.
        /// </summary>
        public int CurrentPosition
        {
            get { return this._currentPosition; }
            private set { if (_currentPosition != value) { _currentPosition = value; OnPropertyChanged("CurrentPosition"); } }
        }

        /// <summary>
        /// True indicates that the current item is after the end of the view.
        /// </summary>
        [RelatedProperty("IsEmpty,CurrentPosition")]
        public bool IsCurrentAfterLast
        {
            // The after-last check uses the loaded count, while IsEmpty uses the server total.
            get { return this.IsEmpty || this.CurrentPosition >= this.ActualCount; }
        }

        [RelatedProperty("IsEmpty,CurrentPosition")]
        public bool IsCurrentBeforeFirst
        {
            get { return this.IsEmpty || this.CurrentPosition < 0; }
        }

        /// <summary>
        /// This event is raised before the current item changes.  The event
        /// provides an opportunity to prevent the change from happening.
        /// </summary>
        public event CurrentChangingEventHandler CurrentChanging;

        /// <summary>
        /// This event is raised after the current item has changed.
        /// </summary>
        public event EventHandler CurrentChanged;

        private void ExecuteRefresh()
        {
            this.OnReloaded();
        }

        /// <summary>
        /// The old values are a snapshot taken before the move, and items are compared by
        /// reference. fireChangedEvent forces CurrentChanged even when nothing differs.
        /// </summary>
        private void RaiseCurrencyChanges(bool fireChangedEvent, object oldCurrentItem, int oldCurrentPosition, bool oldIsCurrentBeforeFirst, bool oldIsCurrentAfterLast)
        {
            if (fireChangedEvent || this.CurrentItem != oldCurrentItem || this.CurrentPosition != oldCurrentPosition)
            {
                this.OnCurrentChanged();
            }

            if (this.CurrentItem != oldCurrentItem)
            {
                OnPropertyChanged("CurrentItem");
            }

            if (this.CurrentPosition != oldCurrentPosition)
            {
                OnPropertyChanged("CurrentPosition");
            }

            if (this.IsCurrentAfterLast != oldIsCurrentAfterLast)
            {
                OnPropertyChanged("IsCurrentAfterLast");
            }

            if (this.IsCurrentBeforeFirst != oldIsCurrentBeforeFirst)
            {
                OnPropertyChanged("IsCurrentBeforeFirst");
            }
        }
        #endregion

        private CultureInfo _culture;
        private object _currentItem;
        private int _currentPosition;
        private Predicate<object> _filter;
        private bool _initSort;

        private readonly IList _source;
        private SortDescriptionCollection _sortDescriptions;

        /// <summary>
        /// Specify the SortId and the SortDirection, it only apply once the DataGrid initial sorting
        /// </summary>
        /// <param name="sortId"></param>
        /// <param name="sortDirection"></param>
        public void InitSortDescription(string sortId, ListSortDirection sortDirection)
        {
            // _initSort makes SortDescriptionsChanged skip Refresh, so these edits raise the
            // SortDescriptions notification but no Reload. This also keeps AdjustSortDescription,
            // which calls this during a reload, from starting another reload.
            _initSort = true;
            this.SortDescriptions.Clear();
            this.SortDescriptions.Add(new SortDescription(sortId, sortDirection));
            _initSort = false;
        }

        private void SortDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnPropertyChanged("SortDescriptions");

            // Outside InitSortDescription, every Clear, Add or Remove triggers its own Refresh and
            // so its own Reload. Wrapping the changes in DeferRefresh collapses them into one
            // Reload when the defer ends.
            if (!_initSort)
            {
                Refresh();
            }
        }

        /// <summary>
        /// This event is raised after the current item has changed.
        /// </summary>
        protected virtual void OnCurrentChanged()
        {
            var currentChanged = this.CurrentChanged;
            if (currentChanged != null)
            {
                currentChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raise a CurrentChanging event with a cancellable event args.
        /// </summary>
        /// <remarks>
        /// Calling this guarantees that the CurrentChanging event was raised, and
        /// that a request to cancel the event was not honored.
        /// </remarks>
        protected void OnCurrentChanging()
        {
            // Use the Unknown position when MoveCurrentToPosition raises
            // the CurrentChanging event.
            this._currentPosition = -1;
            this.OnCurrentChanging(new CurrentChangingEventArgs(false));
        }

        /// <summary>
        /// Raise a CurrentChanging event using the given event args.
        /// </summary>
        /// <remarks>
        /// The caller should subsequently raise a CurrentChanged event.
        /// </remarks>
        protected virtual void OnCurrentChanging(CurrentChangingEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            var currentChanging = this.CurrentChanging;
            if (currentChanging != null)
            {
                currentChanging(this, args);
            }
        }

        private void ChangeCurrentToPosition(int position)
        {
            if (position < 0)
            {
                this.CurrentItem = null;
                this.CurrentPosition = -1;
            }
            else if (position >= this.ActualCount)
            {
                // Past the end, the position stays at ActualCount with no item.
                this.CurrentItem = null;
                this.CurrentPosition = this.ActualCount;
            }
            else
            {
                this.CurrentItem = this._source[position];
                this.CurrentPosition = position;
            }
        }

        private int _deferLevel;

        /// <summary>
        /// Returns True if refresh is currently being deferred.
        /// </summary>
        public bool IsRefreshDeferred
        {
            get
            {
                return this._deferLevel > 0;
            }
        }

        /// <summary>
        /// Return an IDisposable object that can be used to wrap a set of
        /// operations that should be treated as a single refresh.
        /// </summary>
        /// <remarks>
        /// The returned object should be allocated in a using() style statement
        /// and all operations on the view that would trigger a refres should be
        /// executed within the included code block.
        /// This removes the need to call BeginDefer() and EndDefer() and makes it
        /// impossible to not call EndDefer() after calling BeginDefer().
        /// </remarks>
        public IDisposable DeferRefresh()
        {
            // Nested calls stack. Each returned object must be disposed exactly once before
            // deferred work runs.
            this._deferLevel++;
            return new DeferHelper(this);
        }

        #region CollectionViewFlags

        private CollectionViewFlags _flags;

        /// <summary>
        /// Each value is a single bit, so several can be set together in _flags.
        /// </summary>
        [Flags]
        private enum CollectionViewFlags
        {
            CachedIsEmpty = 0x40,
            IsCurrentAfterLast = 0x10,
            IsCurrentBeforeFirst = 0x08,
            IsDataInGroupOrder = 0x01,
            IsDataSorted = 0x02,
            NeedsRefresh = 0x20,
            ShouldProcessCollectionChanged = 0x04,
            IsMoveToPageDeferred = 0x100,
            IsPageChanging = 0x80,
            IsUpdatePageSizeDeferred = 0x200
        }

        private void SetFlag(CollectionViewFlags flags, bool value)
        {
            if (value)
            {
                this._flags |= flags;
            }
            else
            {
                this._flags &= ~flags;
            }
        }

        private bool CheckFlag(CollectionViewFlags flags)
        {
            return (this._flags & flags) != 0;
        }

        #endregion CollectionViewFlags

        #region DeferHelper

        private class DeferHelper : IDisposable
        {
            public DeferHelper(ServerPagedCollectionView collectionView)
            {
                this._collectionView = collectionView;
            }

            public void Dispose()
            {
                // The reference is nulled, so a second Dispose does not lower the defer level
                // again.
                if (this._collectionView != null)
                {
                    this._collectionView.EndDefer();
                    this._collectionView = null;
                }

                GC.SuppressFinalize(this);
            }

            private ServerPagedCollectionView _collectionView;
        }

        /// <summary>
        /// Pending work runs only when the outermost defer ends, in a fixed order: collection
        /// reset, then the deferred page move, then refresh. The Reload therefore sees the final
        /// page index.
        /// </summary>
        private void EndDefer()
        {
            this._deferLevel--;
            if (!this.IsRefreshDeferred)
            {
                if (this.CheckFlag(CollectionViewFlags.ShouldProcessCollectionChanged))
                {
                    this.SetFlag(CollectionViewFlags.ShouldProcessCollectionChanged, false);
                    this.ExecuteCollectionChanged();
                }

                if (this.CheckFlag(CollectionViewFlags.IsMoveToPageDeferred))
                {
                    this.SetFlag(CollectionViewFlags.IsMoveToPageDeferred, false);
                    this.ExecuteMoveToPage(_cachedPageIndex);
                    _cachedPageIndex = -1;
                }

                if (this.CheckFlag(CollectionViewFlags.NeedsRefresh))
                {
                    this.SetFlag(CollectionViewFlags.NeedsRefresh, false);
                    this.ExecuteRefresh();
                }
            }
        }

        #endregion DeferHelper

        #region client paging

        // Number of items per page.
        private int _pageSize;

        // Flag indicates whether the current index is changing.
        private bool _isPageChanging;

        // ItemCount to be used with server paging.
        private int _totalItemCount;

        //cached page index for deferring moving page
        private int _cachedPageIndex = -1;

        /// <summary>
        /// Total number of pages.
        /// </summary>
        [RelatedProperty("ItemCount,PageSize")]
        public int PageCount
        {
            get
            {
                // Example: ItemCount 45 and PageSize 20 give Ceiling(2.25) = 3 pages. PageSize is
                // 0 until set, which gives 0 pages.
                if (this.PageSize > 0)
                {
                    return (int)Math.Ceiling((double)this.ItemCount / (double)this.PageSize);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Moves to first page of ICollectionView.
        /// </summary>
        /// <returns>If the attempted page falls outside of the ItemList bounds, returns false otherwise true.</returns>
        public bool MoveToFirstPage()
        {
            return this.MoveToPage(0);
        }

        /// <summary>
        /// Moves to last page of ICollectionView.
        /// </summary>
        /// <returns>If the attempted page falls outside of the ItemList bounds, returns false otherwise true.</returns>
        public bool MoveToLastPage()
        {
            // With no pages, the last page is clamped to 0.
            int lastPage = this.PageCount - 1;
            lastPage = lastPage >= 0 ? lastPage : 0;
            return this.MoveToPage(lastPage);
        }

        /// <summary>
        /// Moves to next page of ICollectionView.
        /// </summary>
        /// <returns>If the attempted page falls outside of the ItemList bounds, returns false otherwise true.</returns>
        public bool MoveToNextPage()
        {
            return this.MoveToPage(this.PageIndex + 1);
        }

        /// <summary>
        /// Moves to previous page of ICollectionView.
        /// </summary>
        /// <returns>If the attempted page falls outside of the ItemList bounds, returns false otherwise true.</returns>
        public bool MoveToPreviousPage()
        {
            return this.MoveToPage(this.PageIndex - 1);
        }

        /// <summary>
        /// Try and move to the given page.
        /// </summary>
        /// <param name="pageIndex">The page to move to.</param>
        /// <returns>Returns true if successful; Otherwise false.</returns>
        public bool MoveToPage(int pageIndex)
        {
            // While deferred, only the last requested page is kept, and false is returned even
            // though the move runs later in EndDefer.
            if (this.IsRefreshDeferred)
            {
                this._cachedPageIndex = pageIndex;
                this.SetFlag(CollectionViewFlags.IsMoveToPageDeferred, true);
                return false;
            }

            // A pending refresh request is dropped when the page is moved directly.
            this.SetFlag(CollectionViewFlags.NeedsRefresh, false);
            bool validAction = this.ExecuteMoveToPage(pageIndex);

            //save page index for update total item count
            this._cachedPageIndex = pageIndex;

            return validAction;
        }

        /// <summary>
        /// Indicates whether the page can change.
        /// </summary>
        [RelatedProperty("PageCount")]
        public bool CanChangePage
        {
            get
            {
                // Requires at least two pages.
                return this.PageCount > 1;
            }
        }

        /// <summary>
        /// Gets if the page is currently changing.
        /// </summary>
        public bool IsPageChanging
        {
            get
            {
                return this._isPageChanging;
            }
            private set
            {
                if (this._isPageChanging != value)
                {
                    this._isPageChanging = value;
                    this.OnPropertyChanged("IsPageChanging");
                }
            }
        }

        /// <summary>
        /// Gets the total number of items.
        /// </summary>
        [RelatedProperty("TotalItemCount")]
        public int ItemCount
        {
            get { return this.TotalItemCount; }
        }

        /// <summary>
        /// Gets the current page index.
        /// </summary>
        public int PageIndex
        {
            get { return this._pageIndex; }
        }

        // Zero-based index of the current page.
        private int _pageIndex = -1;


        /// <summary>
        /// Gets or sets the number of items per page.
        /// </summary>
        public int PageSize
        {
            get
            {
                return this._pageSize;
            }
            set
            {
                // Zero or negative sizes are rejected. 0 is only the initial value before any size
                // was set.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (this._pageSize != value)
                {
                    // Currency is reset while the old size still applies.
                    this.ResetCurrentItem();
                    this._pageSize = value;

                    // While deferred, the new size only schedules a page move, which EndDefer
                    // replays from _cachedPageIndex.
                    if (this.IsRefreshDeferred)
                    {
                        this._cachedPageIndex = 0;
                        this.SetFlag(CollectionViewFlags.IsMoveToPageDeferred, true);
                    }
                    else
                    {
                        // A new size goes back to the first page, and the page events are raised
                        // before the PageSize notification.
                        this.MoveToFirstPage();
                    }

                    this.OnPropertyChanged("PageSize");
                }
            }
        }

        /// <summary>
        /// Gets or sets the total number of items.
        /// </summary>
        public int TotalItemCount
        {
            get { return this._totalItemCount; }
            set
            {
                if (this._totalItemCount != value)
                {
                    this._totalItemCount = value;

                    // Current page might be out of range if the collection has been changed
                    if (this._pageIndex >= this.PageCount)
                    {
                        // Example: PageSize 20 on page 4, with the total dropping to 45, gives
                        // PageCount 3. The view moves to page 2 and raises the page events before
                        // TotalItemCount is announced. With a total of 0, PageCount is 0 and the
                        // view moves to page 0.
                        this.MoveToLastPage();
                    }
                    // TotalItemCountChanged is raised only for a positive total. The property
                    // notification goes out for every change, including a change to 0.
                    if (_totalItemCount > 0)
                    {
                        OnTotalItemCountChanged();
                    }
                    this.OnPropertyChanged("TotalItemCount");
                }
            }
        }

        public event EventHandler<EventArgs> TotalItemCountChanged;

        protected virtual void OnTotalItemCountChanged()
        {
            EventHandler<EventArgs> handler = this.TotalItemCountChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the page index has changed.
        /// </summary>
        public event EventHandler<EventArgs> PageChanged;

        /// <summary>
        /// Occurs when the page index is changing.
        /// </summary>
        public event EventHandler<PageChangingEventArgs> PageChanging;

        /// <summary>
        /// Sets the PageIndex.
        /// </summary>
        /// <param name="pageIndex">Int 32 Page Index.</param>
        /// <returns>True if succeeds.</returns>
        private bool ExecuteMoveToPage(int pageIndex)
        {
            // Rules: an index below -1 is rejected. -1 is accepted only while PageSize is still 0,
            // before any size was set. Page 0 is always accepted, even when PageCount is 0. Any
            // other page must be below PageCount. Example: ItemCount 45 and PageSize 20 give
            // PageCount 3, so pages 0 to 2 succeed and page 3 fails.
            if (pageIndex < -1)
            {
                return false;
            }

            if (pageIndex == -1 && this.PageSize > 0)
            {
                return false;
            }

            if (pageIndex > 0 && pageIndex >= this.PageCount)
            {
                return false;
            }

            this.ResetCurrentItem();

            // PageIndex already holds the new value while PageChanging handlers run. If a handler
            // cancels, the previous value is restored, and the PageIndex notification and
            // PageChanged are skipped.
            int oldPageIndex = this._pageIndex;
            this._pageIndex = pageIndex;
            this.IsPageChanging = true;
            try
            {
                if (this.OnPageChanging())
                {
                    this.OnPropertyChanged("PageIndex");
                    this.OnPageChanged();
                    return true;
                }
                else
                {
                    this._pageIndex = oldPageIndex;
                    return false;
                }
            }
            finally
            {
                this.IsPageChanging = false;
            }
        }

        /// <summary>
        /// Acts only while an item is being added or edited. The edit itself stays open; only
        /// currency moves to before the first item.
        /// </summary>
        private void ResetCurrentItem()
        {
            if (this.CurrentAddItem != null || this.CurrentEditItem != null)
            {
                var oldCurrentItem = this.CurrentItem;
                int oldCurrentPosition = this.CurrentPosition;
                bool oldIsCurrentAfterLast = this.IsCurrentAfterLast;
                bool oldIsCurrentBeforeFirst = this.IsCurrentBeforeFirst;

                this.ChangeCurrentToPosition(-1);

                this.RaiseCurrencyChanges(true, oldCurrentItem, oldCurrentPosition, oldIsCurrentBeforeFirst, oldIsCurrentAfterLast);
                this.OnCurrentChanging();
            }
        }

        /// <summary>
        /// Raises the PageChanged event.
        /// </summary>
        private void OnPageChanged()
        {
            var handler = this.PageChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the PageChanging event; returns false if a handler cancelled it.
        /// </summary>
        private bool OnPageChanging()
        {
            var handler = this.PageChanging;
            if (handler != null)
            {
                // The args carry the new page index, because _pageIndex is already set.
                var e = new PageChangingEventArgs(this._pageIndex);
                handler(this, e);
                return !e.Cancel;
            }
            return true;
        }

        /// <summary>
        /// Process the deferred CollectionChanged notification.
        /// </summary>
        private void OnCollectionChanged()
        {
            if (!this.IsRefreshDeferred)
            {
                this.ExecuteCollectionChanged();
            }
            else
            {
                this.SetFlag(CollectionViewFlags.ShouldProcessCollectionChanged, true);
            }
        }

        // Execute the tasks of CollectionChanged, which may be deferred.
        private void ExecuteCollectionChanged()
        {
            // forward the event
            if (this.CollectionChanged != null)
            {
                // Every source change is forwarded as a Reset, so listeners rebuild instead of
                // applying item-level changes. Changes made during a defer collapse into one
                // Reset.
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            // if we're empty, update the pages
            bool fIsEmpty = this.IsEmpty;
            // IsEmpty follows the server total, not the loaded count. CachedIsEmpty keeps IsEmpty
            // from being raised when its value has not changed.
            if (fIsEmpty != this.CheckFlag(CollectionViewFlags.CachedIsEmpty))
            {
                this.SetFlag(CollectionViewFlags.CachedIsEmpty, fIsEmpty);
                this.OnPropertyChanged("IsEmpty");
            }
        }
        #endregion

        #region Add/Remove

        public object AddNew()
        {
            throw new NotSupportedException();
        }

        public void CommitNew()
        {
            throw new NotSupportedException();
        }

        public void CancelNew()
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Remove(object item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region EditItem

        private object _currentEditItem;

        /// <summary>
        /// Throws InvalidOperationException while a refresh is deferred.
        /// </summary>
        public void EditItem(object item)
        {
            VerifyRefreshNotDeferred();

            if (IsAddingNew)
            {
                if (Object.Equals(item, CurrentAddItem))
                    return;
                else
                    CommitNew();
            }

            // Any earlier edit is committed first. Editing the same item again therefore ends its
            // edit and restarts it.
            CommitEdit();

            CurrentEditItem = item;

            // Items that are not IEditableObject are still tracked as the edit item, but they get
            // no BeginEdit.
            IEditableObject editableObject = item as IEditableObject;
            if (editableObject != null)
            {
                editableObject.BeginEdit();
            }
        }

        /// <summary>
        /// Finish editing the current item.
        /// </summary>
        /// <remarks>
        /// Implementations of this method should guarantee that after the call
        /// IsEditingItem will be false regardless of whether or not there
        /// was a current edit in process when the call was made.
        /// The current edit item should, if it is IEditableObject, have EndEdit
        /// called on it.
        /// </remarks>
        public void CommitEdit()
        {
            if (IsAddingNew)
                throw new InvalidOperationException();

            VerifyRefreshNotDeferred();

            if (this.CurrentEditItem != null)
            {
                object item = this.CurrentEditItem;
                // The edit item is cleared before EndEdit runs, so IsEditingItem is already false
                // if EndEdit throws.
                this.CurrentEditItem = null;

                IEditableObject editableItem = item as IEditableObject;
                if (editableItem != null)
                {
                    editableItem.EndEdit();
                }
            }
        }

        /// <summary>
        /// Stop editing the current item and restore its underlying value.
        /// </summary>
        /// <remarks>
        /// Implementations of this method should guarantee that after the call
        /// IsEditingItem will be false regardless of whether or not there
        /// was a current edit in process when the call was made.
        /// The current edit item should, if it is IEditableObject, have CancelEdit
        /// called on it.
        /// </remarks>
        /// <exception cref="InvalidOperationException">IsAddingNew is true.</exception>
        /// <exception cref="InvalidOperationException">CanCancelEdit is false.</exception>
        public void CancelEdit()
        {
            if (IsAddingNew)
                throw new InvalidOperationException();
            // Unlike CommitEdit, this throws when nothing is being edited, because CanCancelEdit
            // is false then.
            if (!CanCancelEdit)
                throw new InvalidOperationException();

            VerifyRefreshNotDeferred();

            if (this.CurrentEditItem != null)
            {
                object item = this.CurrentEditItem;
                this.CurrentEditItem = null;

                IEditableObject editableItem = item as IEditableObject;
                if (editableItem != null)
                {
                    editableItem.CancelEdit();
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// The disposition of the "new" item placeholder.
        /// </summary>
        public NewItemPlaceholderPosition NewItemPlaceholderPosition
        {
            get
            {
                return NewItemPlaceholderPosition.None;
            }
            // Setting None is accepted and does nothing; any other position throws.
            set
            {
                if (value != NewItemPlaceholderPosition.None)
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// True if AddNew is allowed on this view.
        /// </summary>
        public bool CanAddNew
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the collection view is currently adding an item to the collection.
        /// </summary>
        public bool IsAddingNew
        {
            get { return false; }
        }

        /// <summary>
        /// The item being added if IsAddingNew is true, otherwise null.
        /// </summary>
        public object CurrentAddItem
        {
            get { return null; }
        }

        /// <summary>
        /// True if Remove or RemoveAt are allowed on this view.
        /// </summary>
        public bool CanRemove
        {
            get { return false; }
        }

        /// <summary>
        /// Test whether CancelEdit is allowed.
        /// </summary>
        /// <remarks>
        /// Returns true when an item is being edited and the item is an
        /// IEditableObject.
        /// </remarks>
        [RelatedProperty("CurrentEditItem")]
        public bool CanCancelEdit
        {
            get { return this.CurrentEditItem != null && this.CurrentEditItem is IEditableObject; }
        }

        /// <summary>
        /// Returns true if the CurrentEditItem is non-null.
        /// </summary>
        [RelatedProperty("CurrentEditItem")]
        public bool IsEditingItem
        {
            get { return this.CurrentEditItem != null; }
        }

        /// <summary>
        /// The item currently being edited.  Will be null unless
        /// the IsEditingItem property is true.
        /// </summary>
        public object CurrentEditItem
        {
            get { return this._currentEditItem; }
            private set { if (this._currentEditItem != value) { this._currentEditItem = value; OnPropertyChanged("CurrentEditItem"); } }
        }

        #endregion

        private void VerifyRefreshNotDeferred()
        {
            if (IsRefreshDeferred)
                throw new InvalidOperationException();
        }

        #region INotifyPropertyChanged

        // Occurs when a property value changes.
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion INotifyPropertyChanged
    }
}
