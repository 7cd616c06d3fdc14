/*
 * Holds all column groups and is the root of their filter-node tree, turning filter activity
 * anywhere below into one Filtered event. Each added group's node is parented to this muster's
 * node, so a column's OnFilter climbs from column to group to root. The root's Filtered handler
 * then raises Filtered with the Normal operation type. SetFilters loads a filter group onto
 * matching columns and ClearFilters resets every column, each firing at most one Filtered event
 * itself. A separate Refresh event is raised on demand by RefreshColumns.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ColumnInfoMuster : ObservableCollection<ColumnInfoCollection>
    {
        /// <summary>
        /// Backing delegate for Filtered, combined and removed by hand in the event accessors
        /// below.
        /// </summary>
        private EventHandler<FilterOperationTypeEventArgs> filteredEventHandler;
        private readonly ColumnInfoTreeNode _columnInfoTreeNode = new ColumnInfoTreeNode();

        
        public ColumnInfoMuster()
        {
            InitEventHandler();
        }

        private void InitEventHandler()
        {
            // Subscribing to the root node is what turns bubbled column filter notices into this
            // muster's Filtered event.
            this._columnInfoTreeNode.Filtered += ColumnInfoTreeNodeFiltered;
            this.CollectionChanged += this.ColumnInfoCollection_CollectionChanged;
        }

        public ColumnInfoTreeNode ColumnInfoTreeNode
        {
            get { return _columnInfoTreeNode; }
        }

        public event EventHandler<FilterOperationTypeEventArgs> Filtered
        {
            add { filteredEventHandler = (EventHandler<FilterOperationTypeEventArgs>)Delegate.Combine(filteredEventHandler, value); }
            remove { filteredEventHandler = (EventHandler<FilterOperationTypeEventArgs>)Delegate.Remove(filteredEventHandler, value); }
        }

        private void RaiseFilteredEvent(FilterOperationType filterOperationType)
        {
            if (filteredEventHandler != null)
            {
                filteredEventHandler(this, new FilterOperationTypeEventArgs {FilterOperationType = filterOperationType});
            }
        }

        /// <summary>
        /// Any filter notice that reaches the root is reported as a Normal operation.
        /// </summary>
        private void ColumnInfoTreeNodeFiltered(object sender, EventArgs e)
        {
            RaiseFilteredEvent(FilterOperationType.Normal);
        }

        private void ColumnInfoCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var columnInfoCollection = item as ColumnInfoCollection;
                        // Parenting the group's node to the root completes the chain that a
                        // column's filter notice climbs.
                        columnInfoCollection.ColumnInfoTreeNode.ParentNode = this.ColumnInfoTreeNode;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        var columnInfoCollection = item as ColumnInfoCollection;
                        columnInfoCollection.ColumnInfoTreeNode.ParentNode = null;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            var columnInfoCollection = item as ColumnInfoCollection;
                            columnInfoCollection.ColumnInfoTreeNode.ParentNode = this.ColumnInfoTreeNode;
                        }
                    }
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            var columnInfoCollection = item as ColumnInfoCollection;
                            columnInfoCollection.ColumnInfoTreeNode.ParentNode = null;
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Expects an And group whose direct children are per-field filter groups; children that
        /// are not a FilterGroup, and fields with no matching column, are skipped.
        /// </summary>
        public void SetFilters(FilterGroup filterGroup)
        {
            Debug.Assert(filterGroup.FilterType == FilterType.And);

            // Existing filters are cleared silently, so this method itself raises only the single
            // FilterTemplate event at the end.
            this.ClearFilters(false);

            if (null != filterGroup)
            {
                foreach (var filter in filterGroup.Filters)
                {
                    var fg = filter as FilterGroup;
                    if (fg != null)
                    {
                        // The field name is matched against each column's PropertyName, and the
                        // first match across all groups wins.
                        var columnInfo = GetColumnInfo((FilterGroupExtension.GetFieldName(fg)));
                        if (columnInfo != null)
                        {
                            columnInfo.SetFilter(fg);
                        }
                    }
                }
            }

            // Raised even when no child matched a column, telling listeners that the filters came
            // from a template.
            RaiseFilteredEvent(FilterOperationType.FilterTemplate);
        }

        /// <summary>
        /// Calls ClearFilter(false) on every column in every group, then raises one Normal event
        /// unless isNotify is false, as SetFilters passes.
        /// </summary>
        public void ClearFilters(bool isNotify = true)
        {
            foreach (var columnInfo in Items)
            {
                foreach (var columnInfo2 in columnInfo)
                {
                    columnInfo2.ClearFilter(false);
                }
            }

            if (isNotify)
            {
                RaiseFilteredEvent(FilterOperationType.Normal);
            }
        }

        /// <summary>
        /// Linear search of every group in order; returns null when no column has that property
        /// name.
        /// </summary>
        private ColumnInfo GetColumnInfo(string fieldName)
        {
            foreach (var item in Items)
            {
                foreach (var columnInfo in item)
                {
                    if (columnInfo.PropertyInfo.PropertyName == fieldName)
                    {
                        return columnInfo;
                    }
                }
            }
            return null;
        }

        public event EventHandler Refresh
        {
            add { refreshEventHandler = (EventHandler)Delegate.Combine(refreshEventHandler, value); }
            remove { refreshEventHandler = (EventHandler)Delegate.Remove(refreshEventHandler, value); }
        }

        /// <summary>
        /// Raises Refresh to any subscribers and changes nothing else.
        /// </summary>
        public void RefreshColumns()
        {
            if (refreshEventHandler != null)
            {
                refreshEventHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Backing delegate for the Refresh event accessors above.
        /// </summary>
        private EventHandler refreshEventHandler;
    }
}
