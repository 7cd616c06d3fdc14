/*
 * Holds the state of one displayed column: the property it shows, its current filter, its
 * visibility with edit rollback, and its sort order. Filters move two ways. SetFilter only raises
 * FilterSet for listeners. OnFiltered and ClearFilter store or drop a CustomFilterGroup and, when
 * asked, call OnFilter on the column's tree node. BeginEdit, EndEdit and CancelEdit bracket
 * visibility changes, so a cancel restores the value saved at BeginEdit.
 */
using System;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ColumnInfo : BaseViewModel
    {
        /// <summary>
        /// Created once per column and exposed read-only. Filter changes are reported to this node
        /// when notification is requested.
        /// </summary>
        private readonly ColumnInfoTreeNode _columnInfoTreeNode = new ColumnInfoTreeNode();
        bool _backIsVisible;
        bool _isEditing;
        bool _isVisible = true;
        private int _order;

        public ColumnInfo(PropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
        }

        #region 字段

        public PropertyInfo PropertyInfo { get; private set; }
        public CustomFilterGroup Filter { get; private set; }
        public ColumnInfoTreeNode ColumnInfoTreeNode
        {
            get { return _columnInfoTreeNode; }
        }

        #endregion



        #region ClearFilter

        public event EventHandler FilterCleared;

        private void RaiseFilterClearedEvent()
        {
            if (FilterCleared != null)
            {
                FilterCleared(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Does nothing when no filter is stored. FilterCleared is raised before Filter becomes
        /// null, so handlers can still read the old filter. Passing false skips the tree node call.
        /// </summary>
        public void ClearFilter(bool isNotify = true)
        {
            if (Filter != null)
            {
                RaiseFilterClearedEvent();
                Filter = null;
                if (isNotify)
                {
                    ColumnInfoTreeNode.OnFilter();
                }
            }
        }

        #endregion

        #region OnFiltered
        /// <summary>
        /// Replaces any stored filter, even with null, without raising FilterCleared.
        /// </summary>
        public void OnFiltered(CustomFilterGroup filterGroup, bool isNotify = true)
        {
            Filter = filterGroup;
            if (isNotify)
            {

                ColumnInfoTreeNode.OnFilter();
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string when there is no property or its header is not needed.
        /// </summary>
        public override string ToString()
        {
            if (PropertyInfo != null && PropertyInfo.IsHeaderNeeded)
            {
                return PropertyInfo.DisplayName;
            }

            return string.Empty;
        }

        #region SetFilter
        /// <summary>
        /// Stores nothing itself. Filter changes only through OnFiltered or ClearFilter.
        /// </summary>
        public void SetFilter(EntityQuery.FilterGroup filterGroup)
        {
            RaiseFilterSetEvent(filterGroup);
        }

        public event EventHandler<FilterEventArgs> FilterSet;
        private void RaiseFilterSetEvent(EntityQuery.FilterGroup filterGroup)
        {
            if (FilterSet != null)
            {
                FilterSet(this, new FilterEventArgs { FilterGroup = filterGroup });
            }
        }
        #endregion



        /// <summary>
        /// Repeated calls keep the first snapshot, because the snapshot is taken only when editing
        /// starts.
        /// </summary>
        public void BeginEdit()
        {
            if (!_isEditing)
            {
                _isEditing = true;
                _backIsVisible = IsVisible;
            }
        }

        public void EndEdit()
        {
            if (_isEditing)
            {
                _isEditing = false;
                // After this, CancelEdit does nothing until BeginEdit is called again.
                _backIsVisible = IsVisible;
            }
        }

        public void CancelEdit()
        {
            if (_isEditing)
            {
                _isEditing = false;
                // Goes through the property, so events fire only on a real change. For example,
                // true at BeginEdit, then set to false, then cancelled: this sets true and raises
                // PropertyChanged and IsVisibleChanged.
                IsVisible = _backIsVisible;
            }
        }

        public event EventHandler IsVisibleChanged;

        protected virtual void OnIsVisibleChanged()
        {
            EventHandler handler = IsVisibleChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        // This Column is Visiblity
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                    OnIsVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Unlike IsVisible, a change here raises no notification.
        /// </summary>
        public int Order
        {
            get { return _order; }

            set
            {
                if (_order != value)
                {
                    _order = value;
                }
            }
        }
    }
}
