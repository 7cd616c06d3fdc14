/*
 * Backs a grid with one page of rows, a server-side paged view over those rows, and the set of
 * selected rows. SetItemsSource replaces the rows from a query result and sets the total count.
 * RefreshSelectedItems copies the grid's selection onto the rows. Selection notifications pass
 * through a defer counter, so a batch of row changes yields one notification pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 表格数据源：当前页的行对象、服务器分页视图和选中的行。
    /// </summary>
    public class DataGridItemsSourceViewModel : BaseViewModel, IDeferable
    {
        private readonly CustomObservableCollection<SelectableEntityObject> _itemsSource = new CustomObservableCollection<SelectableEntityObject>();
        /// <summary>
        /// Wraps _itemsSource, so the paged view shows whatever rows the current page holds.
        /// </summary>
        private readonly ServerPagedCollectionView _pagedCollectionView;
        /// <summary>
        /// Nesting depth of BeginDefer; while it is above zero, selection notifications are only
        /// recorded.
        /// </summary>
        private int _deferLevel;
        /// <summary>
        /// Records that a selection change happened while deferred, so EndDefer can raise it once.
        /// </summary>
        private bool _isSelectionChanged;

        public DataGridItemsSourceViewModel()
        {
            _pagedCollectionView = new ServerPagedCollectionView(_itemsSource);
            // Each page holds 50 rows. TotalItemCount comes from the server result, so a total of
            // 120 gives three pages.
            _pagedCollectionView.PageSize = 50;
            // Adding or removing rows can change the selection, so collection changes also go
            // through RaiseSelectionChanged.
            _itemsSource.CollectionChanged += (sender, e) => RaiseSelectionChanged();
        }

        public CustomObservableCollection<SelectableEntityObject> ItemsSource
        {
            get { return _itemsSource; }
        }

        public ServerPagedCollectionView PagedCollectionView
        {
            get { return _pagedCollectionView; }
        }

        /// <summary>
        /// 当前页中选中的行
        /// </summary>
        public List<SelectableEntityObject> SelectedEntityObjects
        {
            // Builds a new list on every read. A caller that reads it twice can get two different
            // sets.
            get { return _itemsSource.Where(p => p.IsSelected).ToList(); }
        }

        public int SelectedEntityObjectsCount
        {
            get { return _itemsSource.Count(p => p.IsSelected); }
        }

        /// <summary>
        /// 用查询结果替换当前页的行，并更新总数。
        /// </summary>
        public void SetItemsSource(DistributeQueryResultEventArgs e)
        {
            using (_pagedCollectionView.DeferRefresh())
            {
                using (_itemsSource.BeginDefer())
                {
                    // Handlers are removed before Clear, so rows from the previous page no longer
                    // send selection notifications.
                    foreach (SelectableEntityObject item in _itemsSource)
                    {
                        item.IsSelectedChanged -= Item_IsSelectedChanged;
                    }
                    _itemsSource.Clear();
                    foreach (BaseEntityObject entityObject in e.Result.EntityObjects)
                    {
                        // 计划、组、关键词、创意的行带有冲突详情
                        SelectableEntityObject item = entityObject.Entity.EntityType == EntityType.Account
                            ? new SelectableEntityObject(entityObject)
                            : new SelectableEntityObjectWithConflict(entityObject);
                        item.IsSelectedChanged += Item_IsSelectedChanged;
                        _itemsSource.Add(item);
                    }
                }
                // The total is set inside DeferRefresh, so the paged view refreshes once with both
                // the new rows and the new count.
                _pagedCollectionView.TotalItemCount = e.Result.TotalCount;
            }
        }

        /// <summary>
        /// 按表格的选中项刷新各行的选中状态。
        /// </summary>
        public void RefreshSelectedItems(IList list)
        {
            // Each IsSelected change reaches RaiseSelectionChanged, which only sets the flag while
            // deferred. Updating 50 rows therefore produces a single pair of notifications.
            using (BeginDefer())
            {
                foreach (SelectableEntityObject item in _itemsSource)
                {
                    // A null list deselects every row.
                    item.IsSelected = list != null && list.Contains(item);
                }
            }
        }

        void Item_IsSelectedChanged(object sender, EventArgs e)
        {
            RaiseSelectionChanged();
        }

        private void RaiseSelectionChanged()
        {
            // Example: with two nested defers, the level goes 1, 2, 1, 0. Only the step to 0
            // raises the recorded change.
            if (_deferLevel > 0)
            {
                _isSelectionChanged = true;
                return;
            }
            OnPropertyChanged("SelectedEntityObjects");
            OnPropertyChanged("SelectedEntityObjectsCount");
        }

        #region IDeferable members

        public DeferObject BeginDefer()
        {
            _deferLevel++;
            return new DeferObject(this);
        }

        public void EndDefer()
        {
            _deferLevel--;
            if (_deferLevel == 0 && _isSelectionChanged)
            {
                // The flag is cleared before raising, and the level is already 0, so the nested
                // call notifies instead of recording again.
                _isSelectionChanged = false;
                RaiseSelectionChanged();
            }
        }

        #endregion
    }
}
