/*
 * Runs the account tab. It follows the account chosen through the base tab's CurrentEntityObject
 * and watches that account's entity through a weak listener, so the revoke command's enabled state
 * tracks its SyncStatus. It loads the account row and its child counts with a distributed query.
 * Single and batch edits, revoke and conflict resolution each run through a modal or progress
 * window and then reload the data with LoadDetailData. Adding, deleting, pasting and filter
 * templates do nothing here, double-click and advanced edit throw, and a rotating tip message is
 * drawn from GlobalTips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// UI交互逻辑控制：账户Tab页面
    /// </summary>
    public class AccountTabViewModel : EntityTabViewModel
    {
        #region fields

        /// <summary>
        /// Created once in Init and reused for every account; its OnEventAction forwards entity
        /// events to AccountPropertyChanged, and the Account setter moves it from the old entity to
        /// the new one.
        /// </summary>
        private WeakEventListener<AccountTabViewModel, PropertyChangedEventArgs> weakEventListener = null;

        private AccountObject _account;

        private AccountTabConflictInfoViewModel _accountConflictInfoViewModel;

        /// <summary>
        /// The four counts are copied from the statistic metrics of the first row a detail query
        /// returns; a query with no rows leaves their previous values in place.
        /// </summary>
        private int _adCount;
        private int _adGroupCount;
        private int _campaignCount;
        private int _keywordCount;
        private VisualCommand _nextTipCommand;
        private string _tipMessage;
        /// <summary>
        /// Both the constructor and NextTipCommand take their text from this one instance, so each
        /// call moves on to the next tip.
        /// </summary>
        private readonly GlobalTips _globalTips = new GlobalTips();

        #endregion

        #region Constructors

        /// <summary>
        /// 初始化<see cref="AccountTabViewModel"/>的实例。
        /// </summary>
        public AccountTabViewModel()
        {
            // Init has to run before anything can assign Account, because the setter uses
            // weakEventListener to subscribe to the new entity.
            this.Init();
            // Gives TipMessage its first value the same way NextTipCommand does later.
            this.RefreshTip();
        }

        #endregion

        #region Private

        private void Init()
        {
            this.weakEventListener = new WeakEventListener<AccountTabViewModel, PropertyChangedEventArgs>(this);
            // The handler receives the listener's instance as ins and calls through it rather than
            // through a captured this.
            this.weakEventListener.OnEventAction = (ins, obj, args) =>
            {
                ins.AccountPropertyChanged(obj, args);
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// 账户实体。
        /// </summary>
        public AccountObject Account
        {
            get { return this._account; }
            private set
            {
                if (this._account != value)
                {
                    // Detach only when the old account had an entity, since only then were
                    // OnDetachAction set and the handler attached.
                    if (this._account != null && this._account.AccountEntity != null)
                    {
                        if (this.weakEventListener != null)
                            this.weakEventListener.Detach();
                    }

                    this._account = value;

                    if (this._account != null && this._account.AccountEntity != null)
                    {
                        // The local copy makes the detach action unsubscribe from this particular
                        // account's entity, whatever _account holds when Detach is later called.
                        AccountObject account = this._account;
                        this.weakEventListener.OnDetachAction = eventListener =>
                        {
                            account.AccountEntity.PropertyChanged -= eventListener.OnEvent;
                        };
                        // After this, every PropertyChanged raised by the entity reaches
                        // AccountPropertyChanged through the listener's OnEvent.
                        this._account.AccountEntity.PropertyChanged += this.weakEventListener.OnEvent;
                    }

                    this.OnPropertyChanged("Account");
                    // Whether revoke is enabled depends on the new account's SyncStatus, so it is
                    // recomputed on every swap, including a swap to null.
                    this.RefreshRevokeEntitesCommandStatus();

                    // A fresh conflict-info view model is built for each new account value, null
                    // included.
                    this.AccountConflictInfoViewModel = new AccountTabConflictInfoViewModel(this._account);
                }
            }
        }

        public AccountTabConflictInfoViewModel AccountConflictInfoViewModel
        {
            get { return this._accountConflictInfoViewModel; }
            private set
            {
                if (this._accountConflictInfoViewModel != value)
                {
                    this._accountConflictInfoViewModel = value;
                    this.OnPropertyChanged("AccountConflictInfoViewModel");
                }
            }
        }

        /// <summary>
        /// 计划数量。
        /// </summary>
        public int CampaignCount
        {
            get { return this._campaignCount; }
            private set
            {
                if (this._campaignCount != value)
                {
                    this._campaignCount = value;
                    this.OnPropertyChanged("CampaignCount");
                }
            }
        }

        /// <summary>
        /// 推广组数量。
        /// </summary>
        public int AdGroupCount
        {
            get { return this._adGroupCount; }
            private set
            {
                if (this._adGroupCount != value)
                {
                    this._adGroupCount = value;
                    this.OnPropertyChanged("AdGroupCount");
                }
            }
        }

        /// <summary>
        /// 关键词数量。
        /// </summary>
        public int KeywordCount
        {
            get { return this._keywordCount; }
            private set
            {
                if (this._keywordCount != value)
                {
                    this._keywordCount = value;
                    this.OnPropertyChanged("KeywordCount");
                }
            }
        }

        /// <summary>
        /// 创意数量。
        /// </summary>
        public int AdCount
        {
            get { return this._adCount; }
            private set
            {
                if (this._adCount != value)
                {
                    this._adCount = value;
                    this.OnPropertyChanged("AdCount");
                }
            }
        }

        #endregion

        #region EventHandlers

        private void AccountPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only SyncStatus matters to the revoke command, so all other property changes are
            // ignored.
            if (e.PropertyName == "SyncStatus")
            {
                // Invoke runs the refresh synchronously on the application dispatcher's thread, so
                // the command state changes there whatever thread raised the event.
                System.Windows.Application.Current.Dispatcher.Invoke(
                    new Action(this.RefreshRevokeEntitesCommandStatus));
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// 获取当前操作的实体类型。
        /// </summary>
        public override EntityType EntityType
        {
            get { return EntityType.Account; }
        }

        /// <summary>
        /// Accounts cannot be created on this tab; the add command only writes a debug line.
        /// </summary>
        public override void AddEntity()
        {
            Debug.WriteLine("账户不支持新建!");
        }

        protected override void OnCurrentEntityObjectChanged()
        {
            base.OnCurrentEntityObjectChanged();
            // A null selection clears Account; a selection that is not an AccountObject makes the
            // as-cast below yield null, which leaves Account as it was.
            if (this.CurrentEntityObject == null)
                this.Account = null;

            AccountObject accountObject = this.CurrentEntityObject as AccountObject;
            if (accountObject != null)
                this.Account = accountObject;
        }

        protected override void RefreshEditEntitiesCommandStatus()
        {
            // The edit command is always enabled; EditEntities decides what gets edited.
            EditEntitiesCommand.RaiseCanExecute(true);
        }

        protected override void OnDoubleClickRow(SelectableEntityObject selectableEntityObject)
        {
            throw new NotSupportedException();
        }

        protected override void OnAdvancedEdit()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The edit command edits the selected account rows together, or else the current account.
        /// </summary>
        protected override void EditEntities()
        {
            // 选中多个账户行时批量编辑，否则编辑当前账户
            List<SelectableEntityObject> selectedEntityObjects = this.GetEffectiveSelectedEntityObjects();
            // Example: with two selected rows both go to the batch window; with one row or none,
            // the single window opens on the current Account rather than on the selected row. The
            // cast throws if a row holds something other than an AccountObject.
            if (selectedEntityObjects.Count > 1)
                this.EditMultipleAccounts(selectedEntityObjects.Select(p => (AccountObject)p.EntityObject).ToList());
            else if (this.Account != null)
                this.EditSingleAccount(this.Account);
        }

        protected override void EditOneEntitie(BaseEntityObject baseEntityObject)
        {
            // The as-cast passes null on when the object is not an AccountObject.
            this.EditSingleAccount(baseEntityObject as AccountObject);
        }

        private void EditSingleAccount(AccountObject accountObject)
        {
            CommonChildWindow newWindow = new CommonChildWindow("编辑");
            // The view comes from the factory keyed by EntityType.Account, and its width is fixed
            // at 500.
            EntityEditBaseView newView = EntityEditViewFactory.GetView(this.EntityType);
            newView.Width = 500;

            AccountEditViewModel viewModel = new AccountEditViewModel();

            // On confirm the dialog closes with true, and the account held by the edit view model
            // is handed to the progress window as a one-element list, with LoadDetailData passed
            // along.
            viewModel.Confirmed += (param0, param1) =>
            {
                newWindow.DialogResult = true;
                EntityType entityType = EntityType.Account;
                ManagementAction action = ManagementAction.Edit;
                List<BaseEntityObject> entityObjects = new List<BaseEntityObject>();
                entityObjects.Add(viewModel.Account);
                OperationProgressWindowProvider.ShowWindow(entityType, action, entityObjects, this.LoadDetailData);
            };
            viewModel.Canceled += (param0, param1) =>
            {
                newWindow.DialogResult = false;
            };

            // The handlers are wired and the account assigned before the view is bound and
            // ShowDialog blocks until one of them sets DialogResult.
            viewModel.Account = accountObject;
            newView.DataContext = viewModel;
            newWindow.Content = newView;
            newWindow.ShowDialog();
        }

        private void EditMultipleAccounts(List<AccountObject> accountObjects)
        {
            CommonChildWindow newWindow = new CommonChildWindow("编辑");
            AccountCollectionEditView newView = new AccountCollectionEditView();
            newView.Width = 500;

            AccountCollectionEditViewModel viewModel = new AccountCollectionEditViewModel();
            // The notes are built by the base class from the current multi-row selection.
            viewModel.Notes = this.SetNoteByEditMultipleSelectedEntityObjects();
            viewModel.Confirmed += (param0, param1) =>
                {
                    newWindow.DialogResult = true;
                    EntityType entityType = EntityType.Account;
                    ManagementAction action = ManagementAction.Edit;
                    OperationProgressWindowProvider.ShowWindow(entityType, action, viewModel.AccountObjectCollection,
                                                               this.LoadDetailData);
                };
            viewModel.Canceled += (param0, param1) =>
            {
                newWindow.DialogResult = false;
            };

            // The accounts are copied into an AccountObjectCollection, which the confirm handler
            // passes on as the entities to edit.
            AccountObjectCollection accounts = new AccountObjectCollection();
            foreach (AccountObject accountObject in accountObjects)
            {
                accounts.Add(accountObject);
            }
            viewModel.AccountObjectCollection = accounts;
            newView.DataContext = viewModel;
            newWindow.Content = newView;
            newWindow.ShowDialog();
        }

        protected override void DeleteEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            // Accounts cannot be deleted; the delete command only writes a debug line.
            Debug.WriteLine("账户不支持删除!");
        }

        protected override void RevokeEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            EntityRevokeManager operationManager;

            operationManager = new EntityRevokeManager();
            // The busy animation spans the manager's query phase, and the tab reloads its details
            // once the revoke operation completes.
            operationManager.ProcessNotifier.PreQuery += (param0, param1) =>
            {
                this.BeginAnimation();
            };
            operationManager.ProcessNotifier.QueryFinished += (param0, param1) =>
            {
                this.EndAnimation();
            };
            operationManager.OperationCompleted += (param0, param1) =>
            {
                this.LoadDetailData();
            };

            // The fallback dereferences _account without a null check, so it relies on an
            // account having been loaded before revoke runs.
            // 撤销选中的账户行；没有选中行时（账户页没有表格）撤销当前账户
            List<Account> accounts = selectedEntityObjects.Select(p => ((AccountObject)p.EntityObject).AccountEntity).ToList();
            if (accounts.Count == 0)
                accounts.Add(this._account.AccountEntity);
            operationManager.OperateAccounts(accounts);
        }

        /// <summary>
        /// 账户页没有表格：解决当前账户的冲突
        /// </summary>
        protected override void DoResolveConflict(ConflictResolveOption option)
        {
            // Always resolves the current Account alone, wrapped in a one-element list, with scope
            // None, and reloads through LoadDetailData.
            OperationProgressWindowProvider.ShowConflictResolveWindow(this.EntityType, new List<BaseEntityObject> { this.Account }, option, ConflictResolveScopeOption.None, LoadDetailData);
        }

        /// <summary>
        /// Paste does nothing on this tab.
        /// </summary>
        protected override void OnPaste()
        {
        }

        /// <summary>
        /// 根据当前查询条件将账户载入当前视图model中。
        /// 应当继承扩展基类方法。
        /// </summary>
        public override void LoadDetailData(bool isUseCache)
        {
            // While deferring, the call only records a pending load. A request for fresh data is
            // not lost: after deferred calls with true and then false, IsLoadDetailDataUseCache is
            // false, and a later true does not set it back.
            if (this.IsDeferring)
            {
                this.IsDeferLoadDetailData = true;
                if (!isUseCache)
                    this.IsLoadDetailDataUseCache = false;
            }
            else if (this.CurrentEntityObject != null && (this.CurrentEntityObject.EntityType.HigherThan(EntityType) || this.CurrentEntityObject.EntityType == EntityType))
            {
                // The query runs only when the current object is an account or an entity type
                // higher than an account.
                DistributeQueryManager operationManager = EntityQueryManagerFactory.GetQueryManager(this.EntityType);
                EntityQuery.EntityDistributeQuery currentQuery = this.GetQuery();
                // The completion handler reads EntityStatisticMetrics by CampaignCount and by the
                // three names added here, so the query has to request them.
                currentQuery.StatisticNames = QueryInfoProvider.GetEntityQueryStatistics(EntityType.Account);
                currentQuery.StatisticNames.Add("AdGroupCount");
                currentQuery.StatisticNames.Add("KeywordCount");
                currentQuery.StatisticNames.Add("AdCount");
                operationManager.ProcessNotifier.PreQuery += (param0, param1) =>
                {
                    this.BeginAnimation();
                };
                operationManager.ProcessNotifier.QueryFinished += (param0, param1) =>
                {
                    this.EndAnimation();
                };
                operationManager.QueryCompleted += (sender, e) =>
                {
                    // The grid is filled first, so the conflict command's state is refreshed
                    // against the new items.
                    this.DataGridItemsSourceViewModel.SetItemsSource(e);
                    
                    this.RefreshResolveConflictCommandStatus();

                    // The counts come from the first row alone; a null result or an empty list
                    // leaves them unchanged. Each value is unboxed to Int32, so a metric stored as
                    // another type would throw.
                    if (e.Result != null)
                        if (e.Result.EntityObjects != null)
                            if (e.Result.EntityObjects.Any())
                            {
                                this.CampaignCount = (Int32)e.Result.EntityObjects[0].EntityStatisticMetrics["CampaignCount"];
                                this.AdGroupCount = (Int32)e.Result.EntityObjects[0].EntityStatisticMetrics["AdGroupCount"];
                                this.KeywordCount = (Int32)e.Result.EntityObjects[0].EntityStatisticMetrics["KeywordCount"];
                                this.AdCount = (Int32)e.Result.EntityObjects[0].EntityStatisticMetrics["AdCount"];
                            }

                    // The reloaded account may carry a new SyncStatus, so the revoke state is
                    // recomputed after every load.
                    this.RefreshRevokeEntitesCommandStatus();
                };

                operationManager.Query(currentQuery, isUseCache);
            }
            else
            {
                // With no usable current object the grid is emptied inside DeferRefresh, so the
                // view refreshes once after both the count and the items are reset.
                using (DataGridItemsSourceViewModel.PagedCollectionView.DeferRefresh())
                {
                    PagedCollectionView.TotalItemCount = 0;
                    DataGridItemsSourceViewModel.ItemsSource.Clear();
                }
            }
        }

        /// <summary>
        /// Filter templates are ignored on this tab.
        /// </summary>
        protected override void OnApplyFilterTemplate(FilterTemplateObject filterTemplateObject)
        {
        }

        #endregion

        #region RefreshInvokeCommandsStatus

        /// <summary>
        /// In the code, revoke is enabled only when an account is set and its SyncStatus is neither
        /// UpToDate nor LocalNew. Example: an UpToDate account disables it, and any other status
        /// besides LocalNew enables it.
        /// </summary>
        protected override void RefreshRevokeEntitesCommandStatus()
        {
            // Revoke is enabled only when the entity is neither Complete nor Incomplete, so it
            // applies to unsynced local changes. When no account is set, it is disabled.
            RevokeEntitiesCommand.RaiseCanExecute(this._account != null
                                                  && this._account.AccountEntity.SyncStatus != SyncStatusType.UpToDate
                                                  && this._account.AccountEntity.SyncStatus !=
                                                  SyncStatusType.LocalNew);
        }

        #endregion

        #region Tip

        public VisualCommand NextTipCommand
        {
            // The command is created on first access and the same instance is returned afterwards.
            get { return this._nextTipCommand ?? (this._nextTipCommand = new VisualCommand(OnNextTip)); }
        }

        public String TipMessage
        {
            get { return this._tipMessage; }
            set
            {
                // Notifies only on a real change, so getting the same tip twice in a row raises no
                // event.
                if (this._tipMessage != value)
                {
                    this._tipMessage = value;
                    this.OnPropertyChanged("TipMessage");
                }
            }
        }

        private void OnNextTip()
        {
            this.RefreshTip();
        }

        private void RefreshTip()
        {
            // Each call moves GlobalTips on by one tip.
            this.TipMessage = this._globalTips.GetNextTip();
        }
        #endregion
    }
}
