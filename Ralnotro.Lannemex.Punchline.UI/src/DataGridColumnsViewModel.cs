using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Builds a data grid's columns for one entity type once a view provider supplying a DataGrid
    /// is attached, then relays filter changes and applies default sort directions.
    /// </summary>
    public class DataGridColumnsViewModel : BaseViewModel, IViewAquirer
    {
        private readonly EntityType _entityType = default(EntityType);
        private IViewProvider _viewProvider;
        private bool _isInited;
        private ColumnInfoMuster _columnInfoMuster;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridColumnsViewModel"/> class.
        /// </summary>
        /// <param name="entityType">Type of the entity.</param>
        public DataGridColumnsViewModel(EntityType entityType)
        {
            _entityType = entityType;
            // DataGridProvider is still null during construction, so this call does nothing; the
            // columns are built when ViewProvider is set.
            InitializeColumns();
        }

        /// <summary>
        /// Gets the type of the entity.
        /// </summary>
        /// <value>
        /// The type of the entity.
        /// </value>
        public EntityType EntityType
        {
            get
            {
                return _entityType;
            }
        }

        /// <summary>
        /// Gets the column info muster.
        /// </summary>
        /// <value>
        /// The column info muster.
        /// </value>
        public ColumnInfoMuster ColumnInfoMuster
        {
            get
            {
                return _columnInfoMuster;
            }
        }

        /// <summary>
        /// Initializes the columns.
        /// </summary>
        protected virtual void InitializeColumns()
        {
            // Guards against building twice; _isInited is set before the loop, so an exception
            // during building leaves the columns partly added and they are never retried.
            if (!_isInited && DataGridProvider != null)
            {
                _isInited = true;
                var columnBuilder = ColumnBuilderFactory.GetColumnBuider(EntityType);
                _columnInfoMuster = columnBuilder.GetColumnCollection();
                //筛选的时候，通知查询数据源更新
                _columnInfoMuster.Filtered += new EventHandler<FilterOperationTypeEventArgs>(_columnInfoMuster_Filtered);
                foreach (var columnInfoCollection in _columnInfoMuster)
                {
                    foreach (ColumnInfo columnInfo in columnInfoCollection)
                    {
                        DataGridProvider.DataGrid.Columns.Add(ColumnGenerater.Generate(columnInfo));
                        // Each column notifies its own collection when its visibility changes so
                        // that collection's checked state stays in step.
                        columnInfo.IsVisibleChanged += (param0, param1) => columnInfoCollection.OnIsCheckedChanged();
                        if (ColumnAdded != null)
                        {
                            ColumnAdded(this, new ColumnInfoEventArgs { ColumnInfo = columnInfo });
                        }
                    }
                }

                // Saved visibility is loaded only after every column exists and its
                // IsVisibleChanged handler is attached, so the restored states reach the
                // collections.
                SaveColumnVisibilyStates.Load(_columnInfoMuster, EntityType);
            }
        }

        /// <summary>
        /// Occurs when [column added].
        /// </summary>
        public event EventHandler<ColumnInfoEventArgs> ColumnAdded;

        /// <summary>
        /// Occurs when [filtered].
        /// </summary>
        public event EventHandler<FilterOperationTypeEventArgs> Filtered;

        /// <summary>
        /// Raises the filtered event.
        /// </summary>
        /// <param name="args">The <see cref="Ralnotro.Lannemex.Punchline.UICommon.FilterOperationTypeEventArgs"/> instance containing the event data.</param>
        private void RaiseFilteredEvent(FilterOperationTypeEventArgs args)
        {
            if (Filtered != null)
            {
                Filtered(this, args);
            }
        }

        /// <summary>
        /// Handles the Filtered event of the _columnInfoMuster control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Ralnotro.Lannemex.Punchline.UICommon.FilterOperationTypeEventArgs"/> instance containing the event data.</param>
        private void _columnInfoMuster_Filtered(object sender, FilterOperationTypeEventArgs e)
        {
            RaiseFilteredEvent(e);
            // HasFilters is computed, so it has to be raised by hand whenever the muster reports a
            // filter change.
            this.OnPropertyChanged("HasFilters");
        }

        /// <summary>
        /// Clears the filters.
        /// </summary>
        public void ClearFilters()
        {
            if (_columnInfoMuster != null)
            {
                _columnInfoMuster.ClearFilters(true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has filters.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has filters; otherwise, <c>false</c>.
        /// </value>
        public bool HasFilters
        {
            get
            {
                // True only when some column has a converted filter group containing at least one
                // filter; null at any level counts as no filter.
                return _columnInfoMuster != null && _columnInfoMuster.Any(p => p.Any(q => q.Filter != null && q.Filter.ConvertedFilterGroup != null && q.Filter.ConvertedFilterGroup.Filters != null && q.Filter.ConvertedFilterGroup.Filters.Any()));
            }
        }

        /// <summary>
        /// Sets the filters.
        /// </summary>
        /// <param name="filterGroup">The filter group.</param>
        public void SetFilters(FilterGroup filterGroup)
        {
            // Throws if called before the columns are built, since _columnInfoMuster is null until
            // then.
            _columnInfoMuster.SetFilters(filterGroup);
        }

        /// <summary>
        /// Gets the data grid provider.
        /// </summary>
        /// <value>
        /// The data grid provider.
        /// </value>
        public IDataGridProvider DataGridProvider
        {
            get
            {
                return ViewProvider as IDataGridProvider;
            }
        }

        /// <summary>
        /// Gets or sets the view provider.
        /// </summary>
        /// <value>
        /// The view provider.
        /// </value>
        public IViewProvider ViewProvider
        {
            get
            {
                return _viewProvider;
            }
            set
            {
                if (_viewProvider != value)
                {
                    _viewProvider = value;
                    this.OnPropertyChanged("ViewProvider");
                    this.OnPropertyChanged("DataGridProvider");
                    // Sorting is subscribed again on each new provider and never removed from the
                    // previous grid; it also throws if the provider is not an IDataGridProvider.
                    InitEventHander();
                    InitializeColumns();
                }
            }
        }

        /// <summary>
        /// Inits the event hander.
        /// </summary>
        private void InitEventHander()
        {
            DataGridProvider.DataGrid.Sorting += DataGrid_Sorting;
        }

        /// <summary>
        /// Handles the Sorting event of the DataGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.DataGridSortingEventArgs"/> instance containing the event data.</param>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            DataGridColumn column = e.Column;
            var columnInfo = column.Header as ColumnInfo;
            if (columnInfo != null)
            {
                // A column with no direction is preset to the opposite of its default, so that
                // when the grid flips it on this first click it ends up on the default direction.
                if (column.SortDirection == null)
                {
                    if (columnInfo.PropertyInfo.DefaultSortDescription == ListSortDirection.Descending)
                    {
                        column.SortDirection = ListSortDirection.Ascending;
                    }
                    else if (columnInfo.PropertyInfo.DefaultSortDescription == ListSortDirection.Ascending)
                    {
                        column.SortDirection = ListSortDirection.Descending;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Account grid: instead of the factory-built columns, it adds fixed login-name and
    /// remaining-quota columns in front of any existing columns.
    /// </summary>
    public class AccountManagementDataGridColumnsViewModel : DataGridColumnsViewModel 
    {
        /// <summary>
        /// This has its own flag because the override replaces the base method entirely, so the
        /// base _isInited is never set.
        /// </summary>
        private bool _isInited;

        public AccountManagementDataGridColumnsViewModel()
            : base(EntityType.Account) { }

        /// <summary>
        /// Initializes the columns.
        /// </summary>
        protected override void InitializeColumns()
        {
            if (!_isInited && DataGridProvider != null)
            {
                _isInited = true;
                var accountDisplayNamePropertyInfo = new PropertyInfo(Metadata.FieldMetadata.ACCOUNTDISPLAYNAME);
                accountDisplayNamePropertyInfo.Field = "EntityObject.Entity.LoginName";
                accountDisplayNamePropertyInfo.ValueType = UICommon.ValueType.String;
                accountDisplayNamePropertyInfo.IsFilterable = false;
                accountDisplayNamePropertyInfo.IsFrozen = true;
                accountDisplayNamePropertyInfo.IsOrderable = true;
                accountDisplayNamePropertyInfo.IsRemovable = true;
                accountDisplayNamePropertyInfo.ContentAlignment = System.Windows.TextAlignment.Left;
                accountDisplayNamePropertyInfo.CellFontWeight = System.Windows.FontWeights.Bold;
                var accountDisplayNameColumnInfo = new ColumnInfo(accountDisplayNamePropertyInfo);

                var accountQuotaRemainedPropertyInfo = new PropertyInfo(Metadata.FieldMetadata.ACCOUNTQUOTAREMAINED);
                accountQuotaRemainedPropertyInfo.Field = "EntityObject.Entity.QuotaRemained";
                accountQuotaRemainedPropertyInfo.ValueType = UICommon.ValueType.String;
                accountQuotaRemainedPropertyInfo.IsFilterable = false;
                accountQuotaRemainedPropertyInfo.IsFrozen = true;
                accountQuotaRemainedPropertyInfo.IsOrderable = true;
                accountQuotaRemainedPropertyInfo.IsRemovable = true;
                accountQuotaRemainedPropertyInfo.ContentAlignment = System.Windows.TextAlignment.Left;
                accountQuotaRemainedPropertyInfo.CellFontWeight = System.Windows.FontWeights.Bold;
                var accountQuotaRemainedColumnInfo = new ColumnInfo(accountQuotaRemainedPropertyInfo);

                // Inserting at 0 and then at 1 keeps the login name first and the quota second,
                // ahead of any columns already in the grid.
                DataGridProvider.DataGrid.Columns.Insert(0, ColumnGenerater.Generate(accountDisplayNameColumnInfo));
                DataGridProvider.DataGrid.Columns.Insert(1, ColumnGenerater.Generate(accountQuotaRemainedColumnInfo));
            }
        }
    }
}
