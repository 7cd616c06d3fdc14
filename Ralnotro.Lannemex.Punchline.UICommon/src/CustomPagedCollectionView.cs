using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 自定义的PagedCollectionView
    /// </summary>
    /// <remarks>
    /// 单一职责原则：将数据切割与分页分开处理
    /// 优先使用聚合而非继承:类逻辑较复杂，若继承ServerPagedCollectionView在扩充属性必定会建立详细关联。
    /// </remarks>
    public class CustomPagedCollectionView : ICollectionView, IPagedCollectionView, IEditableCollectionView, INotifyPropertyChanged
    {
        /// <summary>
        /// Returned by DeferRefresh; disposing it ends one defer level. Disposing twice is harmless
        /// because the reference is cleared after the first call.
        /// </summary>
        public class DeferHelper : IDisposable
        {
            CustomPagedCollectionView _collectionView;

            #region Constructor

            public DeferHelper(CustomPagedCollectionView collectionView)
            {
                _collectionView = collectionView;
            }

            #endregion

            #region IDisposable 成员

            public void Dispose()
            {
                if (_collectionView != null)
                {
                    _collectionView.EndDefer();
                    _collectionView = null;
                }
                GC.SuppressFinalize(this);
            }

            #endregion
        }

        /// <summary>
        /// The view the UI actually binds to; it only ever sees the current page slice held in
        /// _innerSource, while _allSource keeps the full list.
        /// </summary>
        private readonly ServerPagedCollectionView _innerPagedCollectionView;
        private readonly IList _allSource;
        private ObservableCollection<object> _innerSource = new ObservableCollection<object>();
        #region 用于实现属性关联调用的数据
        /// <summary>
        /// Static and filled once per process from the first instance's type: maps a property name
        /// to the properties whose values derive from it, so a change can also notify the
        /// dependents.
        /// </summary>
        private static readonly Dictionary<string, List<string>> _relatedPropertyNames = new Dictionary<string, List<string>>();
        #endregion
        #region 实现IPageCollectionView部分
        #region 属性关联
        /// <summary>
        /// One-based number of the first item on the page, e.g. PageSize 15 and PageIndex 1 give
        /// 16. Not clamped, so an empty list still yields PageSize * PageIndex + 1.
        /// </summary>
        [RelatedProperty("PageSize,PageIndex")]
        public int CurrentFirstIndex
        {
            get
            {
                return PageSize * PageIndex + 1;
            }
        }

        [RelatedProperty("PageSize,PageIndex,ItemCount")]
        public int CurrentLastIndex
        {
            get
            {
                //已知前面的个数：PageSize * PageIndex
                var lastIndex = PageSize * (PageIndex + 1);
                //若前面结束的个数跃出范围，则取最后ItemCount。例如:设置PageSize=15,一共有18个item,那么切2次page,最后一个item的位置为18,不会是30
                return lastIndex < ItemCount ? lastIndex : ItemCount;
            }
        }
        #endregion

        public bool NeedsRefresh
        {
            get { return _innerPagedCollectionView.NeedsRefresh; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Order matters: the source subscription and _innerSource must exist before the inner view
        /// wraps _innerSource, and the first slice is loaded before Initial hooks the property
        /// events.
        /// </summary>
        public CustomPagedCollectionView(IList source)
        {
            _allSource = source;
            InitAllSource();
            _innerPagedCollectionView = new ServerPagedCollectionView(_innerSource);
            InitinnerPagedCollectionView();
            Initial();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPagedCollectionView"/> class.
        /// </summary>
        /// <param name="source">列表</param>
        /// <param name="isDataSorted">if set to <c>true</c> it means the items are already sorted.</param>
        /// <param name="isDataInGroupOrder">if set to <c>true</c> it means the items are already in group order.</param>
        public CustomPagedCollectionView(IList source, bool isDataSorted, bool isDataInGroupOrder)
        {
            _allSource = source;
            InitAllSource();
            _innerPagedCollectionView = new ServerPagedCollectionView(_innerSource, isDataSorted, isDataInGroupOrder);
            InitinnerPagedCollectionView();
            Initial();
        }
        #endregion

        #region Methods
        #region Private

        /// <summary>
        /// 初始化整体列表源属性,因为需要判断CollectionChanged事件。
        /// </summary>
        private void InitAllSource()
        {
            var notifyCollection = _allSource as INotifyCollectionChanged;
            if (notifyCollection != null)
            {
                // Only sources that raise INotifyCollectionChanged keep the page in sync; for a
                // plain IList, changes show up only after a page change or a deferred refresh.
                notifyCollection.CollectionChanged += notifyCollection_CollectionChanged;
            }
        }

        /// <summary>
        /// 处理调用界面源更新视图逻辑
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void notifyCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //若批量处理就暂不处理(结束批量处理时会调用RefreshInnerSource)，若不是批量处理则正常处理。
            if (IsDeferRefresh)
            {
                // Only a flag is set while deferred, so many source changes collapse into one
                // reslice when the last defer level ends.
                _isNeedRefreshInnerSource = true;
            }
            else
            {
                RefreshInnerSource();
            }
        }

        /// <summary>
        /// Inits the inner paged collection view.
        /// </summary>
        private void InitinnerPagedCollectionView()
        {
            //此处不需要判断_innerPagedCollectionView不为空
            _innerPagedCollectionView.PageChanged += _innerPagedCollectionView_PageChanged;
            // Loads the first page slice right away; without it the grid would stay empty until
            // the first page change or source change.
            RefreshInnerSource();
        }

        /// <summary>
        /// 处理_innerPagedCollectionView换页逻辑
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void _innerPagedCollectionView_PageChanged(object sender, EventArgs e)
        {
            //刷新切片数据源
            RefreshInnerSource();
        }

        /// <summary>
        /// 刷新切片数据源
        /// </summary>
        private void RefreshInnerSource()
        {
            //获得源分页数据
            var pageIndex = _innerPagedCollectionView.PageIndex;
            // Example: PageIndex 2 and PageSize 15 skip 30 items and take up to 15; past the end
            // the slice is simply empty.
            var pageSize = _innerPagedCollectionView.PageSize;
            var totalCount = _allSource == null ? 0 : _allSource.Count;
            // The full-list count goes into the inner view, so page navigation and counters
            // reflect every item, not just the slice it holds.
            _innerPagedCollectionView.TotalItemCount = totalCount;//计算总数
            // The whole source is copied on every refresh, so the cost grows with the full list
            // and not with the page size.
            var source = _allSource == null ? new List<object>() : _allSource.Cast<object>().ToList();
            var qurey = source.Skip(pageIndex * pageSize).Take(pageSize);

            // The clear and adds are batched under the inner view's defer so the grid gets a
            // single refresh rather than one per item.
            using (_innerPagedCollectionView.DeferRefresh())
            {
                _innerSource.Clear();
                foreach (var obj in qurey)
                {
                    _innerSource.Add(obj);
                }
            }
        }

        /// <summary>
        /// 初始化相关属性,PropertyChanged不能加在其他不会触发的事件处。
        /// </summary>
        private void Initial()
        {
            #region Property - RelatedProperty
            // Runs only on the first instance; a subclass built later reuses the map built from
            // whichever type came first.
            if (_relatedPropertyNames.Count == 0)
            {
                var type = GetType();
                foreach (var property in type.GetProperties())
                {
                    var attribute = Attribute.GetCustomAttribute(property, typeof(RelatedPropertyAttribute)) as RelatedPropertyAttribute;
                    if (attribute != null)
                    {
                        var propertyName = property.Name;
                        // Each listed source name gains this property as a dependent, without
                        // duplicates, e.g. PageSize gives CurrentFirstIndex and CurrentLastIndex.
                        foreach (var prefix in attribute.RelatedProperties)
                        {
                            List<string> relatedPropertyNames;
                            if (!_relatedPropertyNames.TryGetValue(prefix, out relatedPropertyNames))
                            {
                                relatedPropertyNames = new List<string> { propertyName };
                                _relatedPropertyNames[prefix] = relatedPropertyNames;
                            }
                            else
                            {
                                if (!relatedPropertyNames.Contains(propertyName))
                                {
                                    relatedPropertyNames.Add(propertyName);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            // Inner property changes are re-raised from this object so bindings against the
            // wrapper update, together with the derived properties.
            _innerPagedCollectionView.PropertyChanged += _innerPagedCollectionView_PropertyChanged;
            _innerPagedCollectionView.TotalItemCountChanged += _innerPagedCollectionView_TotalItemCountChanged;
        }

        void _innerPagedCollectionView_TotalItemCountChanged(object sender, EventArgs e)
        {
            OnTotalItemCountChanged();
        }

        void _innerPagedCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// 使用属性的依赖特性通知依赖属性。在最外层触发依赖属性通知，而内层使用原始属性通知，避免循环调用。
        /// </summary>
        /// <param name="propetyName">修改改的属性名</param>
        /// <param name="changedStack">属性名栈（避免死循环使用）。因为属性间有可能相关设置，可能会导致依赖属性相互调用，而导致死循环</param>
        private void OnPropertyChanged(string propetyName, List<string> changedStack = null)
        {
            // The list is shared through the whole recursion; a name already raised is skipped,
            // which ends cycles between mutually related properties.
            if (changedStack == null)
            {
                changedStack = new List<string>();
            }

            //若死循环则退出 
            if (!changedStack.Contains(propetyName))
            {
                //调用属性通知
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propetyName));
                }

                //将当前属性加入到已调用的属性栈中，避免相互引用死循环。
                changedStack.Add(propetyName);

                //调用依赖当前属性的属性的PropertyChanged事件
                List<string> relatedPropertyNames;
                if (_relatedPropertyNames.TryGetValue(propetyName, out relatedPropertyNames))
                {
                    //遍历所有依赖当前属性的属性
                    foreach (var relatedPropertyName in relatedPropertyNames)
                    {
                        // Depth-first: the dependent is raised after its source, and its own
                        // dependents follow before the next sibling.
                        OnPropertyChanged(relatedPropertyName, changedStack);
                    }
                }
            }
        }
        #endregion

        #region Public
        #region 实现IPageCollectionView部分
        #region 实现IPagedCollectionView部分

        public IEnumerator GetEnumerator()
        {
            return _innerPagedCollectionView.GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                _innerPagedCollectionView.CollectionChanged += value;
            }
            remove
            {
                _innerPagedCollectionView.CollectionChanged -= value;
            }
        }

        /// <summary>
        /// Returns a value that indicates whether a given item belongs
        /// to the collection view.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>true if the item belongs to the collection view; otherwise, false.</returns>
        public bool Contains(object item)
        {
            return _innerPagedCollectionView.Contains(item);
        }

        /// <summary>
        /// Re-creates the view.
        /// </summary>
        public void Refresh()
        {
            _innerPagedCollectionView.Refresh();
        }

        /// <summary>
        /// Sets the first item in the view as the <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" />.
        /// </summary>
        public bool MoveCurrentToFirst()
        {
            return _innerPagedCollectionView.MoveCurrentToFirst();
        }

        /// <summary>
        /// Sets the last item in the view as the <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" />.
        /// </summary>
        public bool MoveCurrentToLast()
        {
            return _innerPagedCollectionView.MoveCurrentToLast();
        }

        /// <summary>
        /// Sets the next item in the view as the <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" />.
        /// </summary>
        public bool MoveCurrentToNext()
        {
            return _innerPagedCollectionView.MoveCurrentToNext();
        }

        /// <summary>
        /// Sets the previous item in the view as the <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" />.
        /// </summary>
        public bool MoveCurrentToPrevious()
        {
            return _innerPagedCollectionView.MoveCurrentToPrevious();
        }

        /// <summary>
        /// Sets the specified item to be the <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" />.
        /// </summary>
        /// <param name="item">The item to set as <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" />.</param>
        public bool MoveCurrentTo(object item)
        {
            return _innerPagedCollectionView.MoveCurrentTo(item);
        }

        /// <summary>
        /// Sets the item at the specified index to be the <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" /> in the view.
        /// </summary>
        /// <param name="position">The index to set the <see cref="P:System.Windows.Data.ICollectionView.CurrentItem" /> to.</param>
        public bool MoveCurrentToPosition(int position)
        {
            return _innerPagedCollectionView.MoveCurrentToPosition(position);
        }

        /// <summary>
        /// Culture to use during sort and filtering
        /// </summary>
        public System.Globalization.CultureInfo Culture
        {
            get
            {
                return _innerPagedCollectionView.Culture;
            }
            set
            {
                _innerPagedCollectionView.Culture = value;
            }
        }

        /// <summary>
        /// View's underlying collection
        /// </summary>
        public IEnumerable SourceCollection
        {
            get { return _innerPagedCollectionView.SourceCollection; }
        }

        /// <summary>
        /// A predicate to call to decide which items to filter from the view.
        /// </summary>
        public Predicate<object> Filter
        {
            get
            {
                return _innerPagedCollectionView.Filter;
            }
            set
            {
                _innerPagedCollectionView.Filter = value;
            }
        }

        /// <summary>
        /// Indicates whether this view supports filtering via the <see cref="P:System.Windows.Data.CollectionViewSource.Filter" /> property.
        /// </summary>
        public bool CanFilter
        {
            get { return _innerPagedCollectionView.CanFilter; }
        }

        /// <summary>
        /// Indicates whether this view supports sorting via the <see cref="P:System.Windows.Data.CollectionViewSource.SortDescriptions" />
        /// property.
        /// </summary>
        public SortDescriptionCollection SortDescriptions
        {
            get { return _innerPagedCollectionView.SortDescriptions; }
        }

        /// <summary>
        /// Indicates whether this view supports sorting via the <see cref="P:System.Windows.Data.CollectionViewSource.SortDescriptions" />
        /// property.
        /// </summary>
        public bool CanSort
        {
            get { return _innerPagedCollectionView.CanSort; }
        }

        /// <summary>
        /// Indicates whether this view supports grouping via the <see cref="P:System.Windows.Data.CollectionViewSource.GroupDescriptions" />
        /// property.
        /// </summary>
        public bool CanGroup
        {
            get { return _innerPagedCollectionView.CanGroup; }
        }

        /// <summary>
        /// When this IEnumerable represents the "listing" of a CollectionView,
        /// GroupDescriptions describes how the items in that listing should be grouped
        /// when the CollectionView is "live".
        /// </summary>
        public ObservableCollection<GroupDescription> GroupDescriptions
        {
            get { return _innerPagedCollectionView.GroupDescriptions; }
        }

        /// <summary>
        /// When a view has grouping, an observer 
        /// typically builds a tree of GroupDescriptions from the accumulated
        /// top-level group lists of the collection and each descendant subgroup.
        /// </summary>
        public ReadOnlyObservableCollection<object> Groups
        {
            get { return _innerPagedCollectionView.Groups; }
        }

        /// <summary>
        /// Indicates whether the resulting list is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return _innerPagedCollectionView.IsEmpty; }
        }

        /// <summary>
        /// The item at the "current position" in the view.
        /// </summary>
        public object CurrentItem
        {
            get { return _innerPagedCollectionView.CurrentItem; }
        }

        /// <summary>
        /// The 0-based index of the currency item
        /// </summary>
        public int CurrentPosition
        {
            get { return _innerPagedCollectionView.CurrentPosition; }
        }

        /// <summary>
        /// Indicates whether the currency position is after the last item in the collection
        /// </summary>
        public bool IsCurrentAfterLast
        {
            get { return _innerPagedCollectionView.IsCurrentAfterLast; }
        }

        /// <summary>
        /// Indicates whether the currency position is before the first item in the collection
        /// </summary>
        public bool IsCurrentBeforeFirst
        {
            get { return _innerPagedCollectionView.IsCurrentBeforeFirst; }
        }

        /// <summary>
        /// Raised before the current item changes.
        /// </summary>
        public event CurrentChangingEventHandler CurrentChanging
        {
            add
            {
                _innerPagedCollectionView.CurrentChanging += value;
            }
            remove
            {
                _innerPagedCollectionView.CurrentChanging -= value;
            }
        }

        /// <summary>
        /// Raised after the current item has changed.
        /// </summary>
        public event EventHandler CurrentChanged
        {
            add
            {
                _innerPagedCollectionView.CurrentChanged += value;
            }
            remove
            {
                _innerPagedCollectionView.CurrentChanged -= value;
            }
        }
        #endregion
        public bool MoveToFirstPage()
        {
            return _innerPagedCollectionView.MoveToFirstPage();
        }

        /// <summary>
        /// Move to the last page.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool MoveToLastPage()
        {
            return _innerPagedCollectionView.MoveToLastPage();
        }

        /// <summary>
        /// Move to the next page.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool MoveToNextPage()
        {
            return _innerPagedCollectionView.MoveToNextPage();
        }

        /// <summary>
        /// Move to the previous page.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public bool MoveToPreviousPage()
        {
            return _innerPagedCollectionView.MoveToPreviousPage();
        }

        /// <summary>
        /// Move to the Nth page.
        /// </summary>
        /// <param name="pageIndex">The page to go to.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool MoveToPage(int pageIndex)
        {
            return _innerPagedCollectionView.MoveToPage(pageIndex);
        }

        /// <summary>
        /// N.B. This doesn't check with Cancellation Action to see if it allows the Change (=> CanChangePage could return True and yet PageChanging will not happen ever)
        /// </summary>
        public bool CanChangePage
        {
            get { return _innerPagedCollectionView.CanChangePage; }
        }

        /// <summary>
        /// This is false until we are in the process of changing pages (after a <see cref="E:Vici.Core.ServerPagedCollectionView.PageChanging"/> event the before a <see cref="E:Vici.Core.ServerPagedCollectionView.PageChanged"/> event).
        /// </summary>
        public bool IsPageChanging
        {
            get { return _innerPagedCollectionView.IsPageChanging; }
        }

        /// <summary>
        /// The item count of the current page being viewed (starting from one).
        /// </summary>
        //CurrentLastItem - CurrentFirstItem + 1
        public int ItemCount
        {
            // Count of the current page as reported by the inner view, and the cap used by
            // CurrentLastIndex.
            get { return _innerPagedCollectionView.ItemCount; }
        }

        /// <summary>
        /// The index of the current page.
        /// </summary>
        public int PageIndex
        {
            get { return _innerPagedCollectionView.PageIndex; }
        }

        /// <summary>
        /// The number of items per page.
        /// </summary>
        public int PageSize
        {
            get
            {
                return _innerPagedCollectionView.PageSize;
            }
            set
            {
                _innerPagedCollectionView.PageSize = value;
            }
        }

        /// <summary>
        /// The total number of items that are visible to the attached data grid (or other type of itemscontrol).
        /// </summary>
        public int TotalItemCount
        {
            get { return _innerPagedCollectionView.TotalItemCount; }
        }

        /// <summary>
        /// Fires when the total item count changes.
        /// </summary>
        public event EventHandler<EventArgs> TotalItemCountChanged;

        /// <summary>
        /// Raised when the inner view reports a change, with this wrapper as sender, so subscribers
        /// never see the inner instance.
        /// </summary>
        protected virtual void OnTotalItemCountChanged()
        {
            if (TotalItemCountChanged != null)
            {
                TotalItemCountChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Subscribers attach straight to the inner view, so the sender they get is the inner view,
        /// not this wrapper.
        /// </summary>
        public event EventHandler<EventArgs> PageChanged
        {
            add
            {
                _innerPagedCollectionView.PageChanged += value;
            }
            remove
            {
                _innerPagedCollectionView.PageChanged -= value;
            }
        }

        public event EventHandler<PageChangingEventArgs> PageChanging
        {
            add
            {
                _innerPagedCollectionView.PageChanging += value;
            }
            remove
            {
                _innerPagedCollectionView.PageChanging -= value;
            }
        }
        #endregion

        #region 实现IEditableCollectionView部分

        #region 实现IEditableCollectionView部分

        /// <summary>
        /// Edits act on the inner view over the page slice, not on the full source list, and a
        /// later refresh rebuilds the slice from the full list.
        /// </summary>
        public object AddNew()
        {
            return _innerPagedCollectionView.AddNew();
        }

        public void CommitNew()
        {
            _innerPagedCollectionView.CommitNew();
        }

        public void CancelNew()
        {
            _innerPagedCollectionView.CancelNew();
        }

        public void RemoveAt(int index)
        {
            _innerPagedCollectionView.RemoveAt(index);
        }

        public void Remove(object item)
        {
            _innerPagedCollectionView.Remove(item);
        }

        public void EditItem(object item)
        {
            _innerPagedCollectionView.EditItem(item);
        }

        public void CommitEdit()
        {
            _innerPagedCollectionView.CommitEdit();
        }

        public void CancelEdit()
        {
            _innerPagedCollectionView.CancelEdit();
        }

        public NewItemPlaceholderPosition NewItemPlaceholderPosition
        {
            get { return _innerPagedCollectionView.NewItemPlaceholderPosition; }
            set
            {
                _innerPagedCollectionView.NewItemPlaceholderPosition = value;
            }
        }

        public bool CanAddNew
        {
            get { return _innerPagedCollectionView.CanAddNew; }
        }

        public bool IsAddingNew
        {
            get { return _innerPagedCollectionView.IsAddingNew; }
        }

        public object CurrentAddItem
        {
            get { return _innerPagedCollectionView.CurrentAddItem; }
        }

        public bool CanRemove
        {
            get { return _innerPagedCollectionView.CanRemove; }
        }

        public bool CanCancelEdit
        {
            get { return _innerPagedCollectionView.CanCancelEdit; }
        }

        public bool IsEditingItem
        {
            get { return _innerPagedCollectionView.IsEditingItem; }
        }

        /// <summary>
        /// Gets the item being edited.
        /// </summary>
        public object CurrentEditItem
        {
            get { return _innerPagedCollectionView.CurrentEditItem; }
        }
        #endregion

        #region 实现INotifyPropertyChanged部分
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #endregion
        #region 其他

        #region 属性延迟刷新（关联属性使用，避免每一个单项设置都造成属性通知事件，而影响效率）
        /// <summary>
        /// Nesting counter; refresh is deferred while it is above zero and runs only when the
        /// outermost scope ends.
        /// </summary>
        private int _deferLevel = 0;
        private bool _isNeedRefreshInnerSource = false;

        /// <summary>
        /// Gets a value indicating whether this instance is defer refresh.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is defer refresh; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeferRefresh
        {
            get
            {
                return _deferLevel > 0;
            }
        }

        /// <summary>
        /// 通过开始批量操作，延迟事件通知
        /// </summary>
        /// <returns></returns>
        public IDisposable DeferRefresh()
        {
            // Each call must be paired with disposing the returned helper, or the level never
            // drops back and source changes stay pending.
            _deferLevel++;
            return new DeferHelper(this);
        }

        /// <summary>
        /// 结束批量处理，并调用通知
        /// </summary>
        private void EndDefer()
        {
            _deferLevel--;
            if (!IsDeferRefresh)
            {
                // The flag is cleared only after the refresh, so a source change raised during
                // RefreshInnerSource sees the level at zero and refreshes at once.
                if (_isNeedRefreshInnerSource)
                {
                    RefreshInnerSource();
                    _isNeedRefreshInnerSource = false;
                }
            }
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
