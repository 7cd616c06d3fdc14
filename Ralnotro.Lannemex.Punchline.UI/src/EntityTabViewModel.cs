/*
 * Drives one entity grid tab: it loads a server-paged, sorted and filtered page of entities for
 * the tree node currently shown and exposes the commands that act on the grid's rows. Control
 * enters mainly through OnViewChanged, which sets CurrentEntityObject, and
 * OnCurrentEntityObjectChanged, which clears filters and calls LoadDetailData inside a defer
 * scope. While DeferLevel is above zero, LoadDetailData only records a pending request, and
 * OnNoMoreDefer replays it once the final EndDefer runs. Page changes, reloads, filter changes,
 * batch operations and notify messages all funnel into the same LoadDetailData. Subclasses supply
 * EntityType and the add, edit, delete, revoke, double-click and advanced-edit actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using System.Windows;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Registers itself with the notify manager in its constructor. It must have IsSelected set to
    /// true before any LoadDetailData call will reach the server.
    /// </summary>
    public abstract class EntityTabViewModel : BaseViewModel, IEntityReportViewChangeObserver, INofityObserver<NotifyMessage>, IDeferable
    {
        #region Fields

        /// <summary>
        /// Created in the constructor from EntityType. It is the source of the filters, the column
        /// info used for sorting and filtering, and the DataGrid reached through DataGridProvider.
        /// </summary>
        DataGridColumnsViewModel _dataGridColumnsViewModel;
        /// <summary>
        /// Initialised at field level so the instance already exists when the constructor body runs
        /// InitEventHandler, which subscribes to its PagedCollectionView.
        /// </summary>
        DataGridItemsSourceViewModel _dataGridItemsSourceViewModel = new DataGridItemsSourceViewModel();
        
        private VisualCommand _addEntityCommand;
        private VisualCommand _editEntitiesCommand;
        private VisualCommand _exportCommand;
        private VisualCommand _deleteEntitiesCommand;
        private VisualCommand _copyingRowClipboardContentCommand;
        private VisualCommand _pasteCommand;
        private VisualCommand _clearFilterCommand;
        private VisualCommand _saveFilterTemplateCommand;
        private VisualCommand _batchOperateCommand;
        private VisualCommand _revokeEntitiesCommand;
        private VisualCommand _resolveConflictCommand;
        private VisualCommand<IList> _selectionChangedCommand;
        private VisualCommand<SelectableEntityObject> _doubleClickRowCommand;
        private VisualCommand _advancedEditCommand;

        /// <summary>
        /// Fixed label exposed read-only through ClearFilterText.
        /// </summary>
        private string _clearFilterText = "清除过滤";
        private string _currentFilterTemplateName;
        /// <summary>
        /// OnSaveFilterTemplate puts this same initial value back after each save attempt.
        /// </summary>
        private string _saveFilterTemplateText = "保存过滤模板";
        /// <summary>
        /// Gates loading: LoadDetailData returns at once while this is false.
        /// </summary>
        private bool _isSelected;
        #endregion

        #region .ctor

        /// <summary>
        /// The base constructor reads this, so overrides run before the derived constructor body
        /// and must not depend on state that body sets.
        /// </summary>
        public abstract EntityType EntityType { get; }

        public EntityTabViewModel()
        {
            // After this registration, OnNext receives notify messages and turns two of the
            // message types into reloads.
            CurrentContext.NotifyManager.RegisterNotifyObserver(this);

            // This must come before InitEventHandler, which subscribes to this view model's
            // Filtered and ColumnAdded events.
            DataGridColumnsViewModel = new DataGridColumnsViewModel(this.EntityType);
            InitEventHandler();
        }

        #endregion

        #region Implement IEntityReportViewChangeObserver接口

        /// <summary>
        /// Backing field for CurrentEntityObject. It is null until a view change supplies a
        /// BaseEntityObject.
        /// </summary>
        BaseEntityObject _currentEntityObject;

        /// <summary>
        /// 接收当前树视图节点变化的时候，调用子类相应命令以实现延迟加载.
        /// </summary>
        public BaseEntityObject CurrentEntityObject
        {
            get { return _currentEntityObject; }
            set
            {
                // Assigning the node that is already current does nothing, so filters are not
                // cleared and no reload happens.
                if (_currentEntityObject != value)
                {
                    _currentEntityObject = value;
                    OnPropertyChanged("CurrentEntityObject");
                    // PropertyChanged is raised before the load starts, so bindings already see
                    // the new node when OnCurrentEntityObjectChanged begins querying.
                    OnCurrentEntityObjectChanged();
                }
            }
        }

        public event EventHandler<CurrentTreeSelectedEntityObjectEventArgs> CurrentTreeSelectedEntityObjectChanged;

        /// <summary>
        /// Copying the delegate to a local keeps a handler removed between the null check and the
        /// call from causing a null invocation.
        /// </summary>
        protected virtual void OnCurrentTreeSelectedEntityObjectChanged(CurrentTreeSelectedEntityObjectEventArgs e)
        {
            EventHandler<CurrentTreeSelectedEntityObjectEventArgs> handler = CurrentTreeSelectedEntityObjectChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string ClearFilterText
        {
            get { return _clearFilterText; }
        }

        public string SaveFilterTemplateText
        {
            get { return _saveFilterTemplateText; }
            set
            {
                if (_saveFilterTemplateText != value)
                {
                    _saveFilterTemplateText = value;
                    OnPropertyChanged("SaveFilterTemplateText");
                }
            }
        }

        public string CurrentFilterTemplateName
        {
            get { return _currentFilterTemplateName; }
            set
            {
                if (_currentFilterTemplateName != value)
                {
                    _currentFilterTemplateName = value;
                    OnPropertyChanged("CurrentFilterTemplateName");
                }
            }
        }

        /// <summary>
        /// Setting this to true does not load by itself; the next LoadDetailData call does.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 子类载入实体数据的延迟触发性.
        /// </summary>
        protected virtual void OnCurrentEntityObjectChanged()
        {
            // BeginDefer raises DeferLevel. LoadDetailData calls made inside this block, including
            // any that filter events trigger while filters are cleared, are therefore only
            // recorded. OnNoMoreDefer runs one load when EndDefer brings DeferLevel back to zero.
            using (BeginDefer())
            {
                //清空过滤条件
                DataGridColumnsViewModel.ClearFilters();
                LoadDetailData();
            }
        }

        /// <summary>
        /// Convenience overload that always allows cached results. Event handlers and notify
        /// messages call this one.
        /// </summary>
        public void LoadDetailData()
        {
            LoadDetailData(true);
        }

        /// <summary>
        /// 从服务器加载数据放到Grid中.
        /// </summary>
        /// <param name="isUseCache">是否从缓存标识. true 表示 从缓存 flase表示 不从缓存获取</param>
        public virtual void LoadDetailData(bool isUseCache)
        {
            // This check comes before the defer check, so a tab that is not selected drops the
            // request entirely and records nothing to replay later.
            if (!IsSelected) return;

            // While deferring, any number of calls collapse into one pending load. For example,
            // calls with true, false and true made while deferred leave IsLoadDetailDataUseCache
            // false, and the replay then runs LoadDetailData(false).
            if (IsDeferring)
            {
                IsDeferLoadDetailData = true;
                // The cache flag is only ever cleared here. OnNoMoreDefer puts it back to true
                // after the replay.
                if (!isUseCache)
                {
                    IsLoadDetailDataUseCache = false;
                }
                return;
            }

            //当选中的CurrentEntityObject应该显示的时候
            if (CurrentEntityObject != null && (CurrentEntityObject.EntityType.HigherThan(this.EntityType) || CurrentEntityObject.EntityType == this.EntityType))
            {
                // Reached only when a node is shown and its type either equals this tab's
                // EntityType or satisfies HigherThan it. Any other node, or none, goes to the
                // clearing branch below.
                DistributeQueryManager mgr = EntityQueryManagerFactory.GetQueryManager(this.EntityType);

                // The query captures the paging, sort and filter state at this moment. Changes
                // made after this call do not alter it.
                EntityDistributeQuery query = this.GetQuery();
                // These handlers are attached to whatever manager the factory returns for this
                // EntityType on each call. They show the busy animation between PreQuery and
                // QueryFinished.
                mgr.ProcessNotifier.PreQuery += (param0, param1) => base.BeginAnimation();
                mgr.ProcessNotifier.QueryFinished += (param0, param1) => base.EndAnimation(); ;

                // A total of zero shows a single placeholder row built from a BlankObject, with
                // the blank row style, instead of an empty grid. Otherwise the real rows are shown
                // and the selection is reset.
                mgr.QueryCompleted += (sender, e) =>
                {
                    if (e.Result.TotalCount == 0)
                    {
                        SetBlankRowStyle();
                        // The PagedCollectionView defer and the items defer are nested, so the
                        // clear and the add of the placeholder produce one refresh rather than
                        // two.
                        using (this.DataGridItemsSourceViewModel.PagedCollectionView.DeferRefresh())
                        {
                            using (this.DataGridItemsSourceViewModel.ItemsSource.BeginDefer())
                            {
                                DataGridItemsSourceViewModel.ItemsSource.Clear();
                                DataGridItemsSourceViewModel.ItemsSource.Add(new SelectableEntityObject(new BlankObject()));
                            }
                        }
                    }
                    else
                    {
                        SetNoBlankRowStyle();
                        DataGridItemsSourceViewModel.SetItemsSource(e);
                        // Passing an empty list clears the recorded selection and re-evaluates
                        // every selection-based command. With nothing selected, delete, revoke,
                        // advanced edit and resolve conflict all become disabled.
                        OnSelectionChanged(new List<BaseEntityObject>());
                    }
                };

                // isUseCache is passed through unchanged. Whether QueryCompleted fires, and when,
                // is left to the manager.
                mgr.Query(query, isUseCache);
            }
            else
            {
                // Logs why only a clear happens, with the node text or "null", and this tab's
                // type.
                CustomLogManager.Log(string.Format("########LoadDetailData########-----------Only Clear------------CurrentEntityObject:{0},EntityType:{1}",CurrentEntityObject==null?"null":CurrentEntityObject.ToString(),EntityType));

                using (this.DataGridItemsSourceViewModel.PagedCollectionView.DeferRefresh())
                {
                    // Setting TotalItemCount to 0 inside the refresh defer clears the pager
                    // together with the rows in a single refresh.
                    PagedCollectionView.TotalItemCount = 0;
                    DataGridItemsSourceViewModel.ItemsSource.Clear();
                }
            }
        }

        public double RowWidth
        {
            // Sums ActualWidth over every column of the grid, so the value follows layout rather
            // than configured widths.
            get { return DataGridColumnsViewModel.DataGridProvider.DataGrid.Columns.Sum(column => column.ActualWidth); }
        }

        private void SetNoBlankRowStyle()
        {
            // Chooses a per-type row style for real data. Types other than the four listed throw,
            // and because this runs from QueryCompleted, such a tab throws as soon as a non-empty
            // result arrives.
            switch (EntityType)
            {
                case EntityType.Campaign:
                    DataGridColumnsViewModel.DataGridProvider.DataGrid.RowStyle = Application.Current.Resources["CampaignEntityTabDatagridRowStyle"] as System.Windows.Style;
                    break;
                case EntityType.AdGroup:
                    DataGridColumnsViewModel.DataGridProvider.DataGrid.RowStyle = Application.Current.Resources["AdGroupEntityTabDatagridRowStyle"] as System.Windows.Style;
                    break;
                case EntityType.Keyword:
                    DataGridColumnsViewModel.DataGridProvider.DataGrid.RowStyle = Application.Current.Resources["KeywordEntityTabDatagridRowStyle"] as System.Windows.Style;
                    break;
                case EntityType.Ad:
                    DataGridColumnsViewModel.DataGridProvider.DataGrid.RowStyle = Application.Current.Resources["AdEntityTabDatagridRowStyle"] as System.Windows.Style;
                    break;
                default:
                    throw new Exception("错误的EntityType");
            }
        }

        private void SetBlankRowStyle()
        {
            // The four supported types share one blank style for the placeholder row. Any other
            // type throws, as in SetNoBlankRowStyle.
            switch (EntityType)
            {
                case EntityType.Campaign:
                case EntityType.AdGroup:
                case EntityType.Keyword:
                case EntityType.Ad:
                    DataGridColumnsViewModel.DataGridProvider.DataGrid.RowStyle = Application.Current.Resources["BlankEntityTabDatagridRowStyle"] as System.Windows.Style;
                    break;
                default:
                    throw new Exception("错误的EntityType");
            }
        }

        protected EntityDistributeQuery GetQuery()
        {
            // The query starts from the builder's scope for this tab type and the current node,
            // and paging, ordering and filtering are then layered on top.
            EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(this.EntityType, this.CurrentEntityObject);

            query.PageInfo = new PageInfo();
            // PageIndex is zero-based, so a PageIndex of 2 with a PageSize of 50 gives Start 100
            // and Count 50.
            query.PageInfo.Start = PagedCollectionView.PageIndex * PagedCollectionView.PageSize;
            query.PageInfo.Count = PagedCollectionView.PageSize;

            // Ordering combines column info with the view's current sort descriptions. Defaults
            // recorded by ColumnAdded sit on the paged view and are not passed here.
            query.OrderBys = OrderByBuilder.BuildOrderBys(DataGridColumnsViewModel.ColumnInfoMuster, DataGridItemsSourceViewModel.PagedCollectionView.SortDescriptions);

            CustomFilterGroup resultFilterGroup = FilterBuilder.BuildFilters(DataGridColumnsViewModel.ColumnInfoMuster);
            // The query uses the converted filter group, while OnSaveFilterTemplate stores the
            // not-converted one built from the same columns.
            query.Filter = resultFilterGroup.ConvertedFilterGroup;

            return query;
        }

        public void OnViewChanged(object obj)
        {
            // An argument that is not a BaseEntityObject becomes null, which sends the next load
            // into the clearing branch.
            CurrentEntityObject = obj as BaseEntityObject;
        }

        #endregion

        #region Commands

        /// <summary>
        /// InitEventHandler subscribes to the instance created in the constructor. Assigning a
        /// different instance here does not move those subscriptions.
        /// </summary>
        public DataGridColumnsViewModel DataGridColumnsViewModel
        {
            get { return _dataGridColumnsViewModel; }
            set
            {
                if (_dataGridColumnsViewModel != value)
                {
                    _dataGridColumnsViewModel = value;
                    OnPropertyChanged("DataGridColumnsViewModel");
                }
            }
        }

        /// <summary>
        /// PagedCollectionView reads through this property on each access, but InitEventHandler's
        /// page and reload handlers stay on the view that existed at construction.
        /// </summary>
        public DataGridItemsSourceViewModel DataGridItemsSourceViewModel
        {
            get { return _dataGridItemsSourceViewModel; }
            set
            {
                if (_dataGridItemsSourceViewModel != value)
                {
                    _dataGridItemsSourceViewModel = value;
                    OnPropertyChanged("DataGridItemsSourceViewModel");
                }
            }
        }

        /// <summary>
        /// Read-only shortcut to the items source's server-paged view. GetQuery takes its page
        /// index and size from it.
        /// </summary>
        public ServerPagedCollectionView PagedCollectionView
        {
            get { return DataGridItemsSourceViewModel.PagedCollectionView; }
        }

        /// <summary>
        /// Commands are created lazily on first read. Those built with false start disabled and
        /// have their state computed immediately afterwards.
        /// </summary>
        public VisualCommand AddEntityCommand
        {
            get
            {
                if (_addEntityCommand == null)
                {
                    _addEntityCommand = new VisualCommand(OnAddEntity);
                }
                return _addEntityCommand;
            }
            set
            {
                if (_addEntityCommand != value)
                {
                    _addEntityCommand = value;
                    OnPropertyChanged("AddEntityCommand");
                }
            }
        }

        public VisualCommand EditEntitiesCommand
        {
            get
            {
                if (_editEntitiesCommand == null)
                {
                    // The field is assigned before the refresh, so when
                    // RefreshEditEntitiesCommandStatus reads EditEntitiesCommand it gets this
                    // instance back instead of creating another one.
                    _editEntitiesCommand = new VisualCommand(OnEditEntities, false);
                    RefreshEditEntitiesCommandStatus();
                }
                return _editEntitiesCommand;
            }
            set
            {
                if (_editEntitiesCommand != value)
                {
                    _editEntitiesCommand = value;
                    OnPropertyChanged("EditEntitiesCommand");
                }
            }
        }

        private VisualCommand<BaseEntityObject> _editOneEntitieCommand;

        public VisualCommand<BaseEntityObject> EditOneEntitieCommand
        {
            get
            {
                if (_editOneEntitieCommand == null)
                {
                    // Enabled from the start. Its parameter is the row's entity, passed on to the
                    // subclass's EditOneEntitie.
                    _editOneEntitieCommand = new VisualCommand<BaseEntityObject>(EditOneEntitie, true);
                    _editOneEntitieCommand.RaiseCanExecute(true);
                }
                return _editOneEntitieCommand;
            }
            set
            {
                if (_editOneEntitieCommand != value)
                {
                    _editOneEntitieCommand = value;
                    OnPropertyChanged("EditEntitieCommand");
                }
            }
        }

        private VisualCommand<BaseEntityObject> _nameClickCommand;

        public VisualCommand<BaseEntityObject> NameClickCommand
        {
            get
            {
                if (_nameClickCommand == null)
                {
                    // Enabled from the start. Each click goes to NameClick with the row's entity.
                    _nameClickCommand = new VisualCommand<BaseEntityObject>(NameClick, true);
                    _nameClickCommand.RaiseCanExecute(true);
                }
                return _nameClickCommand;
            }
            set
            {
                if (_nameClickCommand != value)
                {
                    _nameClickCommand = value;
                    OnPropertyChanged("NameClickCommand");
                }
            }
        }

        // NameClickCommand
        void NameClick(BaseEntityObject obj)
        {
            // NameClick only raises CurrentTreeSelectedEntityObjectChanged with the clicked
            // entity. It does not change CurrentEntityObject, so any reload has to come back
            // through OnViewChanged.
            var eventArgs = new CurrentTreeSelectedEntityObjectEventArgs();
            eventArgs.CurrentEntityObject = obj;
            OnCurrentTreeSelectedEntityObjectChanged(eventArgs);
        }

        public VisualCommand DeleteEntitiesCommand
        {
            get
            {
                if (_deleteEntitiesCommand == null)
                {
                    // Starts disabled. RefreshDeleteEntitiesCommandStatus immediately enables it
                    // if the current selection allows a delete.
                    _deleteEntitiesCommand = new VisualCommand(OnDeleteEntities, false);
                    RefreshDeleteEntitiesCommandStatus();
                }
                return _deleteEntitiesCommand;
            }
            set
            {
                if (_deleteEntitiesCommand != value)
                {
                    _deleteEntitiesCommand = value;
                    OnPropertyChanged("DeleteEntitiesCommand");
                }
            }
        }

        public VisualCommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                {
                    // Always enabled. OnExport decides from the current state what to hand to the
                    // dialog.
                    _exportCommand = new VisualCommand(OnExport);
                }

                return _exportCommand;
            }
            set
            {
                if (_exportCommand != value)
                {
                    _exportCommand = value;
                    OnPropertyChanged("ExportCommand");
                }
            }
        }

        public VisualCommand CopyingRowClipboardContentCommand
        {
            get
            {
                if (_copyingRowClipboardContentCommand == null)
                {
                    // The field is typed as the non-generic VisualCommand but holds the generic
                    // variant, which receives the grid's clipboard event arguments.
                    _copyingRowClipboardContentCommand = new VisualCommand<DataGridRowClipboardEventArgs>(OnCopyingRowClipboardContent);
                }

                return _copyingRowClipboardContentCommand;
            }
            set
            {
                _copyingRowClipboardContentCommand = value;
            }
        }

        public VisualCommand PasteCommand
        {
            get
            {
                if (_pasteCommand == null)
                {
                    // This setter and the two plain setters nearby do not raise PropertyChanged,
                    // so replacing these commands is not seen by existing bindings.
                    _pasteCommand = new VisualCommand(OnPaste);
                }

                return _pasteCommand;
            }
            set
            {
                _pasteCommand = value;
            }
        }

        public VisualCommand ClearFilterCommand
        {
            get
            {
                if (_clearFilterCommand == null)
                {
                    // Starts disabled. Each Filtered event re-evaluates it from HasFilters.
                    _clearFilterCommand = new VisualCommand(OnClearFilter, false);
                    RefreshClearFilterCommandStatus();
                }

                return _clearFilterCommand;
            }
            set
            {
                _clearFilterCommand = value;
            }
        }

        public VisualCommand SaveFilterTemplateCommand
        {
            get
            {
                if (_saveFilterTemplateCommand == null)
                {
                    // Enabled and disabled on the same HasFilters rule as ClearFilterCommand.
                    _saveFilterTemplateCommand = new VisualCommand(OnSaveFilterTemplate, false);
                    RefreshSaveFilterTemplateCommandStatus();
                }

                return _saveFilterTemplateCommand;
            }
            set
            {
                if (_saveFilterTemplateCommand != value)
                {
                    _saveFilterTemplateCommand = value;
                    OnPropertyChanged("SaveFilterTemplateCommand");
                }
            }
        }

        public VisualCommand BatchOperateCommand
        {
            get
            {
                if (_batchOperateCommand == null)
                {
                    // Always enabled. It opens the batch dialog with empty input.
                    _batchOperateCommand = new VisualCommand(OnBatchOperate);
                }
                return _batchOperateCommand;
            }
            set
            {
                if (_batchOperateCommand != value)
                {
                    _batchOperateCommand = value;
                    OnPropertyChanged("BatchOperateCommand");
                }
            }
        }
        
        public VisualCommand RevokeEntitiesCommand
        {
            get
            {
                if (_revokeEntitiesCommand == null)
                {
                    // Starts disabled and is evaluated against the current selection straight
                    // away.
                    _revokeEntitiesCommand = new VisualCommand(OnRevoke, false);
                    RefreshRevokeEntitesCommandStatus();
                }
                return _revokeEntitiesCommand;
            }
            set
            {
                if (_revokeEntitiesCommand != value)
                {
                    _revokeEntitiesCommand = value;
                    OnPropertyChanged("RevokeEntitiesCommand");
                }
            }
        }

        public VisualCommand ResolveConflictCommand
        {
            get
            {
                if (_resolveConflictCommand == null)
                {
                    // Starts disabled and is not evaluated here. Only a selection change can
                    // enable it, through RefreshResolveConflictCommandStatusWithSelectedItems.
                    _resolveConflictCommand = new VisualCommand(OnResolveConflict, false);
                }

                return _resolveConflictCommand;
            }
            set
            {
                if (_resolveConflictCommand != value)
                {
                    _resolveConflictCommand = value;
                    OnPropertyChanged("ResolveConflictCommand");
                }
            }
        }

        public VisualCommand<IList> SelectionChangedCommand
        {
            get
            {
                if (_selectionChangedCommand == null)
                {
                    // Receives the grid's selected items as an IList. That list drives every
                    // selection-dependent command state through OnSelectionChanged.
                    _selectionChangedCommand = new VisualCommand<IList>(OnSelectionChanged);
                }

                return _selectionChangedCommand;
            }
            set
            {
                if (_selectionChangedCommand != value)
                {
                    _selectionChangedCommand = value;
                    OnPropertyChanged("SelectionChangedCommand");
                }
            }
        }

        public VisualCommand<SelectableEntityObject> DoubleClickRowCommand
        {
            get
            {
                if (_doubleClickRowCommand == null)
                {
                    _doubleClickRowCommand = new VisualCommand<SelectableEntityObject>(OnDoubleClickRow);
                }
                return _doubleClickRowCommand;
            }
            set
            {
                if (_doubleClickRowCommand != value)
                {
                    _doubleClickRowCommand = value;
                    OnPropertyChanged("DoubleClickRowCommand");
                }
            }
        }

        public VisualCommand AdvancedEditCommand
        {
            get
            {
                if (_advancedEditCommand == null)
                {
                    // Starts disabled and is enabled once any row is selected.
                    _advancedEditCommand = new VisualCommand(OnAdvancedEdit, false);
                    RefreshAdvancedEditCommandStatus();
                }
                return _advancedEditCommand;
            }
            set
            {
                if (_advancedEditCommand != value)
                {
                    _advancedEditCommand = value;
                    OnPropertyChanged("AdvancedEditCommand");
                }
            }
        }

        public void DeleteSelectedEntities()
        {
            // ToList hands the subclass its own list, which later selection changes on the grid do
            // not alter.
            DeleteEntities(DataGridItemsSourceViewModel.SelectedEntityObjects.ToList());
        }

        public void RevokeSelectedEntities()
        {
            RevokeEntities(DataGridItemsSourceViewModel.SelectedEntityObjects.ToList());
        }

        #endregion
        
        #region command implements

        private void OnAddEntity()
        {
            //打开弹出式窗口添加实体
            AddEntity();
        }

        public abstract void AddEntity();

        private void OnEditEntities()
        {
            //先在弹出式窗口中编辑实体
            EditEntities();
        }

        protected abstract void EditEntities();

        protected abstract void EditOneEntitie(BaseEntityObject baseEntityObject);

        private void OnDeleteEntities()
        {
            DeleteSelectedEntities();
        }

        protected abstract void DeleteEntities(List<SelectableEntityObject> selectedEntityObjects);

        protected virtual void OnExport()
        {
            // The dialog closes itself through the view model's Closed event. ShowDialog makes it
            // modal.
            var newWindow = new CommonChildWindow("导出报表");
            ReportExportView reportExportView = new ReportExportView();

            var viewModel = new ReportExportViewModel();
            // The dialog exports the rows of this grid's query (while a node is shown), or its selected rows.
            if (CurrentEntityObject != null)
            {
                // GetQuery includes the current page's Start and Count, so the query passed to the
                // dialog carries this tab's paging, sorting and filtering.
                viewModel.EntityDistributeQuery = GetQuery();
            }
            // Keys of the selected rows are always passed, possibly as an empty list.
            viewModel.SelectedEntityKeys = DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject.Key).ToList();

            viewModel.Closed += (param0, param1) => newWindow.Close();

            reportExportView.DataContext = viewModel;
            newWindow.Content = reportExportView;
            newWindow.ShowDialog();
        }

        protected virtual void OnRevoke()
        {
            RevokeSelectedEntities();
        }

        protected abstract void RevokeEntities(List<SelectableEntityObject> selectedEntityObjects);

        /// <summary>
        /// Strips from a copied row every cell whose column header is not a ColumnInfo, or whose
        /// property has CanCopy set to false, so those cells never reach the clipboard text.
        /// </summary>
        protected virtual void OnCopyingRowClipboardContent(DataGridRowClipboardEventArgs args)
        {
            List<DataGridClipboardCellContent> forbidCopyProperty = new List<DataGridClipboardCellContent>();
            foreach (DataGridClipboardCellContent dataGridClipboardCellContent in args.ClipboardRowContent)
            {
                ColumnInfo columnInfo = dataGridClipboardCellContent.Column.Header as ColumnInfo;
                if (columnInfo != null)
                {
                    if (!columnInfo.PropertyInfo.CanCopy)
                    {
                        forbidCopyProperty.Add(dataGridClipboardCellContent);
                    }
                }
                else
                {
                    forbidCopyProperty.Add(dataGridClipboardCellContent);
                }
            }

            // Removal happens in a second loop because removing items from ClipboardRowContent
            // while enumerating it with foreach would throw.
            foreach (DataGridClipboardCellContent dataGridClipboardCellContent in forbidCopyProperty)
            {
                args.ClipboardRowContent.Remove(dataGridClipboardCellContent);
            }
        }

        protected virtual void OnPaste()
        {
            // Opens the same batch dialog as OnBatchOperate, prefilled with the clipboard text and
            // with parent input turned on.
            string text = Clipboard.GetText();
            DoBatchOperate(text, true);
        }

        protected virtual void OnClearFilter()
        {
            // Clearing the filters also drops the applied template name, because the filters shown
            // no longer match any template.
            DataGridColumnsViewModel.ClearFilters();
            CurrentFilterTemplateName = string.Empty;
        }

        protected virtual void RefreshClearFilterCommandStatus()
        {
            // Enabled only while at least one column filter is set.
            ClearFilterCommand.RaiseCanExecute(DataGridColumnsViewModel.HasFilters);
        }

        protected virtual void OnSaveFilterTemplate()
        {
            // Builds the not-converted group from the current column filters. An empty or missing
            // group shows a message and saves nothing.
            CustomFilterGroup resultFilterGroup = FilterBuilder.BuildFilters(DataGridColumnsViewModel.ColumnInfoMuster);

            if (resultFilterGroup != null && resultFilterGroup.NotConvertedFilterGroup != null && resultFilterGroup.NotConvertedFilterGroup.Filters.Any())
            {
                FilterTemplateWindowProvider.AddFilterTemplate(resultFilterGroup.NotConvertedFilterGroup, this.EntityType);
            }
            else
            {
                MessageBox.Show("没有可以保存的过滤条件!");
            }
            
            // The label goes back to its initial text whether or not anything was saved.
            this.SaveFilterTemplateText = "保存过滤模板";
        }

        protected virtual void RefreshSaveFilterTemplateCommandStatus()
        {
            SaveFilterTemplateCommand.RaiseCanExecute(DataGridColumnsViewModel.HasFilters);
        }

        protected virtual void OnBatchOperate()
        {
            // An empty input string opens the batch dialog blank, while OnPaste opens the same
            // dialog filled from the clipboard.
            DoBatchOperate(string.Empty, true);
        }

        protected void DoBatchOperate(string input, bool isInputParents)
        {
            // The title carries this tab's entity type display name, and the view and view model
            // come from factories keyed by EntityType.
            var commonChildWindow = new CommonChildWindow(string.Format("批量操作:{0}", DisplayNameProvider.GetEntityTypeDisplayName(this.EntityType)));
            BatchOperationView batchOperationView = BatchOperationViewFactory.GetBatchOperationView(this.EntityType);
            batchOperationView.MaxWidth = 710;

            BatchOperationViewModel viewModel = BatchOperationViewModelFactory.GetBatchOperationViewModel(this.EntityType);
            viewModel.InputContent = input;
            viewModel.BatchHeaderViewModel.IsInputParents = isInputParents;

            // Closed ends the modal dialog with a true result and Canceled with false.
            // OperateFinished reloads the grid, allowing cached data.
            viewModel.Closed += (param0, param1) => commonChildWindow.DialogResult = true;
            viewModel.OperateFinished += (param0, param1) => LoadDetailData();
            viewModel.Canceled += (param0, param1) => commonChildWindow.DialogResult = false;

            batchOperationView.DataContext = viewModel;
            commonChildWindow.Content = batchOperationView;

            commonChildWindow.ShowDialog();
        }

        /// <summary>
        /// Evaluates in two steps. The command is first enabled when anything is selected, then
        /// forced off when no selected row is editable; for example, three selected rows that the
        /// converter all collapses leave it disabled.
        /// </summary>
        protected virtual void RefreshEditEntitiesCommandStatus()
        {
            if (this.DataGridItemsSourceViewModel != null)
            {
                this.EditEntitiesCommand.RaiseCanExecute(DataGridItemsSourceViewModel.SelectedEntityObjectsCount > 0);
            }

            //如果具备编辑的权限的实体对象为0,则将CanExecute设置为false
            if (this.GetEffectiveSelectedEntityObjects().Count == 0)
            {
                this.EditEntitiesCommand.RaiseCanExecute(false);
            }
        }

        /// <summary>
        /// Builds a note on how many selected rows cannot be edited: 5 selected with 3 editable
        /// gives an invalid count of 2. Types outside the five listed throw.
        /// </summary>
        protected string SetNoteByEditMultipleSelectedEntityObjects()
        {
            List<SelectableEntityObject> effectiveSelectedEntityObjects = this.GetEffectiveSelectedEntityObjects();
            int invalidCount = this.DataGridItemsSourceViewModel.SelectedEntityObjectsCount - effectiveSelectedEntityObjects.Count;
            switch (this.EntityType)
            {
                case EntityType.Ad:
                    return string.Format("总共选中{0}个创意,其中有{1}个创意不可编辑", this.DataGridItemsSourceViewModel.SelectedEntityObjectsCount, invalidCount);
                case EntityType.Account:
                    return string.Format("总共选中{0}个账户,其中有{1}个账户不可编辑", this.DataGridItemsSourceViewModel.SelectedEntityObjectsCount, invalidCount);
                case EntityType.AdGroup:
                    return string.Format("总共选中{0}个分组,其中有{1}个分组不可编辑", this.DataGridItemsSourceViewModel.SelectedEntityObjectsCount, invalidCount);
                case EntityType.Campaign:
                    return string.Format("总共选中{0}个计划,其中有{1}个计划不可编辑", this.DataGridItemsSourceViewModel.SelectedEntityObjectsCount, invalidCount);
                case EntityType.Keyword:
                    return string.Format("总共选中{0}个关键词,其中有{1}个关键词不可编辑", this.DataGridItemsSourceViewModel.SelectedEntityObjectsCount, invalidCount);
                default:
                    throw new Exception("错误的实体类型！");
            }
        }

        protected List<SelectableEntityObject> GetEffectiveSelectedEntityObjects()
        {
            // Uses the same converter that decides the per-row edit button's visibility, so the
            // command agrees with the buttons. Only a Collapsed result excludes a row; Visible or
            // Hidden keep it.
            EntityObjectCanEditButtonVisibilityConverter converter = new EntityObjectCanEditButtonVisibilityConverter();
            List<SelectableEntityObject> list = new List<SelectableEntityObject>();
            foreach (SelectableEntityObject selectableEntityObject in this.DataGridItemsSourceViewModel.SelectedEntityObjects)
            {
                Visibility visibility = (Visibility)(converter.Convert(selectableEntityObject.EntityObject, null, null, null));

                if (visibility == Visibility.Collapsed)
                {
                    continue;
                }
                list.Add(selectableEntityObject);
            }
            return list;
        }

        protected virtual void RefreshRevokeEntitesCommandStatus()
        {
            if (this.DataGridItemsSourceViewModel != null)
            {
                List<SelectableEntityObject> selectedEntityObjects = this.DataGridItemsSourceViewModel.SelectedEntityObjects;
                // Revoke is enabled when at least one selected entity is not UpToDate, so a
                // selection that is entirely UpToDate disables it.
                RevokeEntitiesCommand.RaiseCanExecute(selectedEntityObjects != null && selectedEntityObjects.Count > 0 && selectedEntityObjects.Any(p => p.EntityObject.Entity.SyncStatus != SyncStatusType.UpToDate));
            }
        }

        protected virtual void RefreshDeleteEntitiesCommandStatus()
        {
            if (this.DataGridItemsSourceViewModel != null)
            {
                List<SelectableEntityObject> selectedEntityObjects = this.DataGridItemsSourceViewModel.SelectedEntityObjects;
                // Delete is enabled when at least one selected entity is not LocalNew, so a
                // selection that is entirely LocalNew disables it.
                DeleteEntitiesCommand.RaiseCanExecute(selectedEntityObjects != null && selectedEntityObjects.Count > 0 && selectedEntityObjects.Any(p => p.EntityObject.Entity.SyncStatus != SyncStatusType.LocalNew));
            }
        }

        protected virtual void RefreshResolveConflictCommandStatus()
        {
            if (this.DataGridItemsSourceViewModel != null)
            {
                // Looks at every row in ItemsSource rather than the selection, enabling the
                // command if any row has a conflict status other than None.
                ResolveConflictCommand.RaiseCanExecute(this.DataGridItemsSourceViewModel.ItemsSource.Any(p => p.EntityObject.Entity.ConflictStatus != ConflictStatusType.None));
            }
        }
        /// <summary>
        /// 根据当前选中的Items是否存在需要解决冲突的，来刷新解决冲突button的状态。
        /// </summary>
        /// <param name="list">the items selected.</param>
        private void RefreshResolveConflictCommandStatusWithSelectedItems(IList list)
        {
            if (this.DataGridItemsSourceViewModel != null)
            {
                // Enabled when any selected item has a conflict status other than None. An empty
                // selection gives false.
                bool temp = list.Cast<object>().Select(item => item as SelectableEntityObject).Any(p => p.EntityObject.Entity.ConflictStatus != ConflictStatusType.None);
                ResolveConflictCommand.RaiseCanExecute(temp);
            }
        }

        protected virtual void RefreshAdvancedEditCommandStatus()
        {
            if (this.DataGridItemsSourceViewModel != null)
            {
                List<SelectableEntityObject> selectedEntityObjects = this.DataGridItemsSourceViewModel.SelectedEntityObjects;
                // Enabled whenever the selection list is non-null and has at least one item,
                // regardless of sync or conflict status.
                AdvancedEditCommand.RaiseCanExecute(selectedEntityObjects != null && selectedEntityObjects.Any());
            }
        }

        /// <summary>
        /// Choose the resolve conflic option first.
        /// </summary>
        protected virtual void OnResolveConflict()
        {
            //窗口中点击确认，然后调用DoResolveConflict
            CommonChildWindow newWindow = new CommonChildWindow("冲突解决");

            // The option dialog gets a fixed 300 by 200 size.
            ConflictResolveOptionView view = new ConflictResolveOptionView();
            view.Height = 200;
            view.Width = 300;

            ConflictResolveOptionViewModel viewModel = new ConflictResolveOptionViewModel();
            // Confirm runs the resolution with the chosen option first, and only then closes the
            // dialog with a true result.
            viewModel.Confirm += (param0, param1) =>
            {
                this.DoResolveConflict(viewModel.ConflictResolveOption);
                newWindow.DialogResult = true;
            };

            viewModel.Cancel += (param0, param1) => newWindow.DialogResult = false;

            view.DataContext = viewModel;
            newWindow.Content = view;
            newWindow.ShowDialog();
        }

        protected virtual void DoResolveConflict(ConflictResolveOption option)
        {
            Dictionary<ConflictResolveOption, List<BaseEntityObject>> resolveOptionDictionary = new Dictionary<ConflictResolveOption, List<BaseEntityObject>>();

            // The dictionary holds a single key, the chosen option, mapped to the selected
            // entities that have a conflict. Selected rows without a conflict are left out, which
            // can leave the list empty.
            resolveOptionDictionary[option] =
                this.DataGridItemsSourceViewModel.SelectedEntityObjects
                .Where(p => p.EntityObject.Entity.ConflictStatus != ConflictStatusType.None)
                .Select(p => p.EntityObject).ToList();

            // LoadDetailData is passed to the conflict window as a delegate, so the grid can be
            // reloaded from there.
            OperationProgressWindowProvider.ShowConflictResolveWindow(this.EntityType, resolveOptionDictionary, ConflictResolveScopeOption.None, LoadDetailData);
        }

        protected abstract void OnDoubleClickRow(SelectableEntityObject selectableEntityObject);

        private void OnSelectionChanged(IList list)
        {
            // The selected items are recorded first, because the delete, edit, revoke and
            // advanced-edit refreshes below read SelectedEntityObjects. The conflict refresh uses
            // the raw list instead.
            DataGridItemsSourceViewModel.RefreshSelectedItems(list);
            RefreshResolveConflictCommandStatusWithSelectedItems(list);
            RefreshDeleteEntitiesCommandStatus();
            RefreshEditEntitiesCommandStatus();
            RefreshRevokeEntitesCommandStatus();
            RefreshAdvancedEditCommandStatus();
        }

        protected abstract void OnAdvancedEdit();

        #endregion

        #region Init event handler

        private void InitEventHandler()
        {
            // Page changes and reloads both trigger a cached LoadDetailData. Filtered also reloads
            // and updates the filter commands, and ColumnAdded records each column's default sort
            // direction.
            PagedCollectionView.PageChanged += PagedCollectionView_PageChanged;
            PagedCollectionView.Reload += PagedCollectionView_Reload;
            DataGridColumnsViewModel.Filtered += DataGridColumnsViewModel_Filtered;
            DataGridColumnsViewModel.ColumnAdded += DataGridColumnsViewModel_ColumnAdded;
        }

        private void DataGridColumnsViewModel_ColumnAdded(object sender, ColumnInfoEventArgs e)
        {
            ColumnInfo columnInfo = e.ColumnInfo;
            // The key is the column's field, so a later column with the same field overwrites the
            // earlier default.
            PagedCollectionView.ColumnDefaultSortDirections[columnInfo.PropertyInfo.Field] = columnInfo.PropertyInfo.DefaultSortDescription;
        }

        private void DataGridColumnsViewModel_Filtered(object sender, FilterOperationTypeEventArgs e)
        {
            // Only Normal filter operations clear the template name. Other operation types keep
            // the name that OnApplyFilterTemplate set before calling SetFilters.
            if (e.FilterOperationType == FilterOperationType.Normal)
            {
                CurrentFilterTemplateName = string.Empty;
            }

            // Inside a defer scope this load is only recorded, and it is replayed when EndDefer
            // brings DeferLevel back to zero.
            LoadDetailData();
            RefreshClearFilterCommandStatus();
            RefreshSaveFilterTemplateCommandStatus();
        }

        private void PagedCollectionView_Reload(object sender, ReloadEventArgs e)
        {
            LoadDetailData();
        }

        private void PagedCollectionView_PageChanged(object sender, EventArgs e)
        {
            LoadDetailData();
        }

        #endregion

        #region INotifyObserver<NotifyMessage> members
        /// <summary>
        /// OnCompleted and OnError are left as no-ops; only OnNext reacts to notifications.
        /// </summary>
        public void OnCompleted()
        {

        }

        public void OnError(Exception error)
        {

        }

        public void OnNext(NotifyMessage value)
        {
            // Message types other than the two listed are ignored.
            switch (value.NotifyMessageType)
            {
                case NotifyMessageType.AccountStructureChanged:
                    OnAccountStructureChanged();
                    break;
                case NotifyMessageType.ConflictStatusChanged:
                    OnConflictStatusChanged();
                    break;
            }
        }

        private void OnAccountStructureChanged()
        {
            // Reloads with cache allowed. Like every load, it does nothing while the tab is not
            // selected.
            LoadDetailData();
        }

        private void OnConflictStatusChanged()
        {
            // Same cached reload as OnAccountStructureChanged, so rows show their updated conflict
            // state.
            LoadDetailData();
        }
        #endregion

        #region Filter template
        
        public void ApplyFilterTemplate(FilterTemplateObject filterTemplateObject)
        {
            // Public entry point; subclasses change the behaviour by overriding
            // OnApplyFilterTemplate.
            OnApplyFilterTemplate(filterTemplateObject);
        }

        protected virtual void OnApplyFilterTemplate(FilterTemplateObject filterTemplateObject)
        {
            // A null group means the template does not apply to this EntityType, and the user is
            // told so.
            FilterGroup filterGroup = SystemFiltersProvider.GetFilters(filterTemplateObject, EntityType);
            if (filterGroup != null)
            {
                //由于setfilters会触发filterate，所以先设置name，再setfilters.
                CurrentFilterTemplateName = filterTemplateObject.Name;
                DataGridColumnsViewModel.SetFilters(filterGroup);
            }
            else
            {
                MessageBox.Show("当前页面不支持当前过滤模板!");
            }
        }
        #endregion

        #region Columns Config
        private VisualCommand _columnsConfigCommand;

        public VisualCommand ColumnsConfigCommand
        {
            get
            {
                if (_columnsConfigCommand == null)
                {
                    // Always enabled, and carries its own display name for the button.
                    _columnsConfigCommand = new VisualCommand(ColumnsConfig, true);
                    _columnsConfigCommand.DisplayName = "设定列";
                }
                return _columnsConfigCommand;
            }
            set
            {
                if (value != _columnsConfigCommand)
                {
                    _columnsConfigCommand = value;
                    OnPropertyChanged("ColumnsConfigCommand");
                }
            }
        }

        private void ColumnsConfig()
        {
            CommonChildWindow newWindow = new CommonChildWindow("设定列");
            ColumnSettingChildWindow columnSettingChildWindow = new ColumnSettingChildWindow(DataGridColumnsViewModel.ColumnInfoMuster);
            // Confirm saves the column visibility states for this EntityType and closes the
            // window. Cancel closes without saving, and closing by the window's close cross calls
            // CancelEdit on the dialog.
            columnSettingChildWindow.Confirm += (param0, param1) =>
            {
                SaveColumnVisibilyStates.Save(this.DataGridColumnsViewModel.ColumnInfoMuster, this.EntityType);
                newWindow.Close();
            };

            columnSettingChildWindow.Cancel += (param0, param1) => newWindow.Close();
            newWindow.Content = columnSettingChildWindow;
            newWindow.CloseByClickFork += (param0, param1) => columnSettingChildWindow.CancelEdit();
            // Show, unlike ShowDialog in the other dialogs here, leaves the grid usable while the
            // column dialog is open.
            newWindow.Show();
        }
        #endregion

        #region IDeferable members

        public DeferObject BeginDefer()
        {
            // Nesting counter: each BeginDefer has to be matched by an EndDefer before any
            // deferred load can run.
            DeferLevel++;

            DeferObject deferObject = new DeferObject(this);

            return deferObject;
        }

        /// <summary>
        /// 结束延迟显示，如果有隐藏延迟，将触发LoadDetailData并且IsLoadDetailDataUseCache=true;
        /// LoadDetailData返回时has no more delay effect.
        /// </summary>
        public void EndDefer()
        {
            // Only the step that brings the level to exactly zero replays a pending load. Inner
            // EndDefer calls just lower the count.
            DeferLevel--;
            if (DeferLevel == 0)
            {
                OnNoMoreDefer();
            }
        }

        /// <summary>
        /// Set when LoadDetailData is called during a defer, and cleared after OnNoMoreDefer has
        /// replayed the load.
        /// </summary>
        private bool _isDeferLoadDetailData = false;

        /// <summary>
        /// 是否延迟实体加载.
        /// </summary>
        protected bool IsDeferLoadDetailData
        {
            get
            {
                return _isDeferLoadDetailData;
            }
            set
            {
                if (_isDeferLoadDetailData != value)
                {
                    _isDeferLoadDetailData = value;
                    OnPropertyChanged("IsDeferLoadDetailData");
                }
            }
        }

        /// <summary>
        /// Starts true. Only a no-cache request made during a defer clears it, so one such request
        /// makes the whole replay bypass the cache.
        /// </summary>
        private bool _isLoadDetailDataUseCache = true;
        /// <summary>
        /// 实体加载时是否使用缓存.
        /// </summary>
        protected bool IsLoadDetailDataUseCache
        {
            get
            {
                return _isLoadDetailDataUseCache;
            }
            set
            {
                if (_isLoadDetailDataUseCache != value)
                {
                    _isLoadDetailDataUseCache = value;
                    OnPropertyChanged("IsLoadDetailDataUseCache");
                }
            }
        }

        private void OnNoMoreDefer()
        {
            // DeferLevel is already zero here, so the replayed call runs instead of being deferred
            // again. The flags are reset afterwards for the next defer scope.
            if (IsDeferLoadDetailData)
            {
                LoadDetailData(IsLoadDetailDataUseCache);
                IsLoadDetailDataUseCache = true;
                IsDeferLoadDetailData = false;
            }
        }

        /// <summary>
        /// Current nesting depth of open defer scopes, raised by BeginDefer and lowered by
        /// EndDefer.
        /// </summary>
        private int _deferLevel = 0;
        /// <summary>
        /// 延迟调用的次数,大于0表示有延迟调用。
        /// </summary>
        protected int DeferLevel
        {
            get { return _deferLevel; }
            set { _deferLevel = value; }  
        }
        /// <summary>
        /// 是否处于延迟显示状态.
        /// </summary>
        public bool IsDeferring
        {
            get
            {
                // Any open defer scope counts, however deeply nested.
                return DeferLevel > 0;
            }
        }

        #endregion
    }
}
