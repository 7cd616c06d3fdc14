/*
 * View model for an entity report screen. It queries the account list, picks a current account
 * (the last viewed key saved in settings, otherwise the first account), then loads that account's
 * campaigns and ad groups for the tree and its conflict state. Every change of the selected entity
 * goes through CurrentEntityObject, which refreshes the tab group and raises the view-changed
 * event. State is shared through CurrentContext, UICurrentContext and the saved settings, and
 * notify messages trigger reloads. The constructor registers with the notify manager before Init,
 * so it can receive messages that Init's queries cause.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UI.Properties;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Acts as both observer and provider of NotifyMessage. It reacts to account, conflict and
    /// filter-template messages in OnNext and publishes AccountStructureChanged after a conflict
    /// resolution.
    /// </summary>
    public class EntityReportViewModel : BaseViewModel, IViewAquirer, INofityObserver<NotifyMessage>, INotifyProvider<NotifyMessage>
    {
        #region Fields

        private VisualCommand _accountSelectorReSelectedCommand;
        private VisualCommand _campaignNameLinkClickedCommand;
        private CampaignObjectMuster _campaignsOfCurrentAccount;
        private VisualCommand _crumbPathAccountNameLinkClickedCommand;
        private AccountObject _currentAccount;
        /// <summary>
        /// The entity now shown in the report: the current account, a campaign or an ad group. It
        /// is changed only through the CurrentEntityObject property so that tabs and listeners stay
        /// in step.
        /// </summary>
        private BaseEntityObject _currentEntityObject;
        private EntityReportViewChangeNotifier _currentEntityObjectChangeNotifier;
        private VisualCommand _filterTemplateTreeViewSelectionChangeCommand;

        private IViewProvider _viewProvider;
        private VisualCommand _resolveAllConflictCommand;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Field initializers run before this body, so the tab group view model, the change
        /// provider and the empty account collection already exist when Init uses them.
        /// </summary>
        public EntityReportViewModel()
        {
            CurrentContext.NotifyManager.RegisterNotifyObserver(this);
            CurrentContext.NotifyManager.RegisterNotifyProvider(this);

            Init();
            InitEventHander();
        }

        /// <summary>
        /// Order matters: the notifier must be built from the provider before the tab group
        /// receives it. The tabs must be shown before the first view-changed event is raised, and
        /// the view provider is handed on last.
        /// </summary>
        private void Init()
        {
            InitAccounts();
            LoadConflictStatus();
            CurrentEntityObjectChangeNotifier = new EntityReportViewChangeNotifier(CurrentEntityObjectChangeProvider);
            EntityTabGroupViewModel.CurrentEntityObjectChangeNotifier = CurrentEntityObjectChangeNotifier;

            EntityTabGroupViewModel.ShowTabs(TabEntityTypes);
            // Raises the first view-changed event with whatever entity is current at this point,
            // which is normally null because no account has been selected yet.
            CurrentEntityObjectChangeProvider.RaiseViewChangedEvent(this, CurrentEntityObject);
            SetEntityTabGroupViewModelViewProvider();

            EntityTabGroupViewModel.SelectedTabChanged += EntityTabGroupViewModel_SelectedTabChanged;
        }

        #region Init Events

        /// <summary>
        /// Wires the tab group's tree selection into this view model and saves the selected entity
        /// when the context clears the current account. LoadEntitiesForTreeView later uses that
        /// saved entity to restore the selection.
        /// </summary>
        private void InitEventHander()
        {
            _entityTabGroupViewModel.CurrentTreeSelectedEntityObjectChanged +=
                entityTabGroupViewModel_CurrentTreeSelectedEntityObjectChanged;

            // Keeps the entity selected at the moment of clearing in UICurrentContext, so the same
            // campaign or ad group can be reselected once the new account's entities arrive.
            CurrentContext.CurrentAccountClear += (param0, param1) =>
            {
                UICurrentContext.SelectedEntityObjectBeforeAccountClear = CurrentEntityObject;
            };
        }

        #endregion Init Events


        /// <summary>
        /// Starts the account query. While it runs, the busy animation is shown through the process
        /// notifier. On completion, Accounts is replaced with the root object's account collection,
        /// and that replacement triggers automatic account selection.
        /// </summary>
        private void InitAccounts()
        {
            var accountQueryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Account);
            accountQueryManager.ProcessNotifier.PreQuery += (param0, param1) => base.BeginAnimation();
            accountQueryManager.ProcessNotifier.QueryFinished += (param0, param1) => base.EndAnimation();
            // The handler is attached before Query is called, so a completion raised during the
            // call is not missed.
            accountQueryManager.QueryCompleted +=
                (param0, param1) => Accounts = CurrentContext.CurrentRootObject.Accounts;

            // An Account query under Root with an empty key list.
            EntityDistributeQuery entityDistributeQuery =
                DistributeQueryBuilder.BuildQuery(EntityType.Account, EntityType.Root,
                                                  new List<int>());

            accountQueryManager.Query(entityDistributeQuery, true);
        }

        /// <summary>
        /// Points the tree at the account's child campaigns. With no account it uses a new empty
        /// collection rather than null, so bindings always have a list.
        /// </summary>
        private void InitTreeView(AccountObject account)
        {
            if (account != null)
            {
                CampaignsOfCurrentAccount = account.ChildEntityObjects;
            }
            else
            {
                CampaignsOfCurrentAccount = new CampaignObjectMuster();
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Replacing the collection moves the CollectionChanged subscription from the old instance
        /// to the new one. It then tries to select an account, because the new list may be the
        /// first non-empty one.
        /// </summary>
        public AccountObjectMuster Accounts
        {
            get { return _accounts; }
            set
            {
                if (_accounts != value)
                {
                    if (_accounts != null)
                    {
                        _accounts.CollectionChanged -= _accounts_CollectionChanged;
                    }
                    _accounts = value;
                    if (_accounts != null)
                    {
                        _accounts.CollectionChanged += _accounts_CollectionChanged;
                    }
                    OnPropertyChanged("Accounts");
                    TrySelectOneAccount();
                }
            }
        }

        /// <summary>
        /// Changing the account drives the whole screen: it updates the context, saves the key,
        /// resets the tree, queries campaigns and ad groups, makes the account the current entity,
        /// and reloads conflict state.
        /// </summary>
        public AccountObject CurrentAccount
        {
            get { return _currentAccount; }
            set
            {
                if (_currentAccount != value)
                {
                    _currentAccount = value;
                    OnPropertyChanged("CurrentAccount");
                    // The context is set first because the saved key below is read back from
                    // CurrentContext.CurrentAccount.
                    CurrentContext.CurrentAccount = _currentAccount;
                    //记住最近一次查看的账户
                    Settings.Default.LastViewAccountKey = CurrentContext.CurrentAccount == null
                                                              ? 0
                                                              : CurrentContext.CurrentAccount.Key;
                    Settings.Default.Save();
                    InitTreeView(_currentAccount);
                    LoadEntitiesForTreeView(_currentAccount);
                    // This goes through the CurrentEntityObject setter, so the tabs refresh and
                    // listeners receive the account as the new view subject.
                    CurrentEntityObject = _currentAccount;


                    LoadConflictStatus();
                }
            }
        }

        public CampaignObjectMuster CampaignsOfCurrentAccount
        {
            get { return _campaignsOfCurrentAccount; }
            set
            {
                if (_campaignsOfCurrentAccount != value)
                {
                    _campaignsOfCurrentAccount = value;
                    OnPropertyChanged("CampaignsOfCurrentAccount");
                }
            }
        }
        

        /// <summary>
        /// The single entry point for changing the displayed entity. Assigning the same reference
        /// does nothing, and any other value, including null, runs OnCurrentEntityObjectChanged.
        /// </summary>
        public BaseEntityObject CurrentEntityObject
        {
            get { return _currentEntityObject; }
            set
            {
                if (_currentEntityObject != value)
                {
                    _currentEntityObject = value;
                    OnPropertyChanged("CurrentEntityObject");
                    OnCurrentEntityObjectChanged();
                }
            }
        }

        /// <summary>
        /// Built once in Init from CurrentEntityObjectChangeProvider and shared with the tab group
        /// view model, so both observe the same change source.
        /// </summary>
        public EntityReportViewChangeNotifier CurrentEntityObjectChangeNotifier
        {
            get { return _currentEntityObjectChangeNotifier; }
            private set { _currentEntityObjectChangeNotifier = value; }
        }

        public EntityReportViewChangeProvider CurrentEntityObjectChangeProvider
        {
            get { return _currentEntityObjectChangeProvider; }
        }

        private bool _isAccountHasConflict = false;

        /// <summary>
        /// Combined flag for the current account: true when the account itself or any part below it
        /// has a conflict. Each change is also copied to the shared conflict context for other
        /// screens.
        /// </summary>
        public bool IsAccountHasConflict
        {
            get { return _isAccountHasConflict; }
            set
            {
                if (_isAccountHasConflict != value)
                {
                    _isAccountHasConflict = value;
                    OnPropertyChanged("IsAccountHasConflict");
                    CurrentContext.CurrentConflictContext.HasConflict = _isAccountHasConflict;
                }
            }
        }



        /// <summary>
        /// Like the other commands below, this is created on first read and can be replaced through
        /// the setter, which raises a property change so bindings pick up the new instance.
        /// </summary>
        public VisualCommand AccountSelectorReSelectedCommand
        {
            get
            {
                if (_accountSelectorReSelectedCommand == null)
                {
                    _accountSelectorReSelectedCommand = new VisualCommand(OnAccountSelectorReSelected);
                }

                return _accountSelectorReSelectedCommand;
            }
            set
            {
                if (_accountSelectorReSelectedCommand != value)
                {
                    _accountSelectorReSelectedCommand = value;
                    OnPropertyChanged("AccountSelectorReSelectedCommand");
                }
            }
        }

        public VisualCommand CrumbPathCampaignNameLinkClickedCommand
        {
            get
            {
                if (_campaignNameLinkClickedCommand == null)
                {
                    _campaignNameLinkClickedCommand = new VisualCommand(OnCampaignNameClicked);
                }

                return _campaignNameLinkClickedCommand;
            }
            set
            {
                if (_campaignNameLinkClickedCommand != value)
                {
                    _campaignNameLinkClickedCommand = value;
                    OnPropertyChanged("CrumbPathCampaignNameLinkClickedCommand");
                }
            }
        }

        public VisualCommand CrumbPathAccountNameLinkClickedCommand
        {
            get
            {
                if (_crumbPathAccountNameLinkClickedCommand == null)
                {
                    _crumbPathAccountNameLinkClickedCommand = new VisualCommand(OnAccountNameClicked);
                }

                return _crumbPathAccountNameLinkClickedCommand;
            }
            set
            {
                if (_crumbPathAccountNameLinkClickedCommand != value)
                {
                    _crumbPathAccountNameLinkClickedCommand = value;
                    OnPropertyChanged("CrumbPathAccountNameLinkClickedCommand");
                }
            }
        }


        public VisualCommand FilterTemplateTreeViewSelectionChangeCommand
        {
            get
            {
                if (_filterTemplateTreeViewSelectionChangeCommand == null)
                {
                    _filterTemplateTreeViewSelectionChangeCommand = new VisualCommand(OnFilterTemplateTreeViewSelectionChange);
                }

                return _filterTemplateTreeViewSelectionChangeCommand;
            }
            set
            {
                if (_filterTemplateTreeViewSelectionChangeCommand != value)
                {
                    _filterTemplateTreeViewSelectionChangeCommand = value;
                    OnPropertyChanged("FilterTemplateTreeViewSelectionChangeCommand");
                }
            }
        }

        public VisualCommand ResolveAllConflictCommand
        {
            get
            {
                if (_resolveAllConflictCommand == null)
                {
                    _resolveAllConflictCommand = new VisualCommand(OnResolveAllConflict);
                }

                return _resolveAllConflictCommand;
            }
            set
            {
                if (_resolveAllConflictCommand != value)
                {
                    _resolveAllConflictCommand = value;
                    OnPropertyChanged("ResolveAllConflictCommand");
                }
            }
        }

        #endregion Properties

        #region Command

        /// <summary>
        /// Any selected item that is not a BaseEntityObject becomes null.
        /// OnCurrentEntityObjectChanged then falls back to the current account.
        /// </summary>
        private void OnAccountSelectorReSelected(object selectedItem)
        {
            CurrentEntityObject = selectedItem as BaseEntityObject;
        }

        /// <summary>
        /// Crumb-path navigation up to the campaign. It acts only when the view provider implements
        /// IEntityReportViewProvider and the current entity exposes a parent campaign; otherwise
        /// the selection is unchanged.
        /// </summary>
        private void OnCampaignNameClicked()
        {
            if (EntityReportViewProvider != null)
            {
                IParentCampaign campaignObject = CurrentEntityObject as IParentCampaign;
                if (campaignObject != null)
                {
                    CurrentEntityObject = campaignObject.BelongedCampaign;
                }
            }
        }

        /// <summary>
        /// Same as the campaign link, but moves to the owning account of any entity that implements
        /// IParentAccount.
        /// </summary>
        private void OnAccountNameClicked()
        {
            if (EntityReportViewProvider != null)
            {
                IParentAccount accountObject = CurrentEntityObject as IParentAccount;
                if (accountObject != null)
                {
                    CurrentEntityObject = accountObject.BelongedAccount;
                }
            }
        }

        /// <summary>
        /// A selected item that is not a FilterTemplateObject arrives as null and is ignored by
        /// ApplyFilterTemplate.
        /// </summary>
        private void OnFilterTemplateTreeViewSelectionChange(object selectedItem)
        {
            FilterTemplateObject filterTemplate = selectedItem as FilterTemplateObject;
            ApplyFilterTemplate(filterTemplate);
        }

        /// <summary>
        /// Shows a 300 by 200 option view in a modal child window. Confirm runs the resolution with
        /// the chosen option and closes the window with DialogResult true; Cancel closes it with
        /// false and resolves nothing.
        /// </summary>
        private void OnResolveAllConflict()
        {
            CommonChildWindow newWindow = new CommonChildWindow("冲突解决");
            ConflictResolveOptionView view = new ConflictResolveOptionView();
            view.Height = 200;
            view.Width = 300;
            ConflictResolveOptionViewModel viewModel = new ConflictResolveOptionViewModel();
            viewModel.Confirm += (param0, param1) =>
            {
                DoResolveConflict(viewModel.ConflictResolveOption);
                newWindow.DialogResult = true;
            };

            viewModel.Cancel += (param0, param1) => newWindow.DialogResult = false; ;

            view.DataContext = viewModel;

            newWindow.Content = view;

            newWindow.ShowDialog();
        }

        /// <summary>
        /// Resolution always covers the whole current account: the dictionary has one entry,
        /// mapping the chosen option to a list holding only CurrentContext.CurrentAccount, and the
        /// scope cascades from the root.
        /// </summary>
        protected void DoResolveConflict(ConflictResolveOption option)
        {
            Dictionary<ConflictResolveOption, List<BaseEntityObject>> entityObjects = new Dictionary<ConflictResolveOption, List<BaseEntityObject>>();
            entityObjects[option] = new List<BaseEntityObject>() { CurrentContext.CurrentAccount };

            OperationProgressWindowProvider.ShowConflictResolveWindow(EntityType.Account, entityObjects,
                                                                      ConflictResolveScopeOption.CascadeRoot,
                                                                      AfterConflictResolved);
        }

        /// <summary>
        /// Publishes AccountStructureChanged once resolution finishes. If NotifyManager is unset
        /// the message is dropped; when it is delivered back to this view model's OnNext, it
        /// reloads the tree for the current account.
        /// </summary>
        private void AfterConflictResolved()
        {
            Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
        }

        #endregion Command

        #region EntityTabGroupViewModel

        /// <summary>
        /// The entity types given to the tab group in Init, in this order, one tab per type.
        /// </summary>
        private readonly List<EntityType> TabEntityTypes = new List<EntityType>()
            {
                EntityType.Account,
                EntityType.Campaign,
                EntityType.AdGroup,
                EntityType.Keyword,
                EntityType.Ad
            };

        private EntityTabGroupViewModel _entityTabGroupViewModel = new EntityTabGroupViewModel();


        /// <summary>
        /// A replacement tab group gets this view model's tree-selection handler and the current
        /// view provider. The CurrentEntityObjectChangeNotifier and tab set from Init are not
        /// passed to it here.
        /// </summary>
        public EntityTabGroupViewModel EntityTabGroupViewModel
        {
            get { return _entityTabGroupViewModel; }
            set
            {
                if (_entityTabGroupViewModel != value)
                {
                    _entityTabGroupViewModel = value;
                    _entityTabGroupViewModel.CurrentTreeSelectedEntityObjectChanged += entityTabGroupViewModel_CurrentTreeSelectedEntityObjectChanged;
                    OnPropertyChanged("EntityTabGroupViewModel");
                    SetEntityTabGroupViewModelViewProvider();
                }
            }
        }


        /// <summary>
        /// Only account, campaign and ad group selections in the tree change the current entity;
        /// any other type is ignored. The current entity is set first, and tab visibility is then
        /// adjusted for the selected level.
        /// </summary>
        private void entityTabGroupViewModel_CurrentTreeSelectedEntityObjectChanged(object sender, CurrentTreeSelectedEntityObjectEventArgs e)
        {
            //判断EntityObject类型
            if (e.CurrentEntityObject is AccountObject)//Account类型
            {
                CurrentEntityObject = e.CurrentEntityObject;
                _entityTabGroupViewModel.RefreshEntityTabsVisibility(EntityType.Account);
            }
            else if (e.CurrentEntityObject is CampaignObject)//Campaign类型
            {
                CurrentEntityObject = e.CurrentEntityObject;
                _entityTabGroupViewModel.RefreshEntityTabsVisibility(EntityType.Campaign);
            }
            else if (e.CurrentEntityObject is AdGroupObject)//AdGroup类型
            {
                CurrentEntityObject = e.CurrentEntityObject;
                _entityTabGroupViewModel.RefreshEntityTabsVisibility(EntityType.AdGroup);
            }
        }


        #endregion EntityTabGroupViewModel


        #region EntityObject load

        /// <summary>
        /// Source of the view-changed events raised in Init and OnCurrentEntityObjectChanged. It is
        /// created with the instance so it exists before the constructor body runs.
        /// </summary>
        private readonly EntityReportViewChangeProvider _currentEntityObjectChangeProvider =
            new EntityReportViewChangeProvider();

        /// <summary>
        /// Queries campaigns and ad groups of the given account and does nothing for null. Each
        /// completion handler restores the entity saved before the last account clear, but only if
        /// its type matches that query and its key appears in the results.
        /// </summary>
        private void LoadEntitiesForTreeView(AccountObject accountObject)
        {
            if (accountObject != null)
            {
                DistributeQueryManager campaignQueryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Campaign);
                EntityDistributeQuery campaignQuery = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, accountObject);
                campaignQueryManager.QueryCompleted += (sender, e) =>
                    {
                        if (e.Result != null)
                        {
                            if (UICurrentContext.SelectedEntityObjectBeforeAccountClear != null
                                && UICurrentContext.SelectedEntityObjectBeforeAccountClear.EntityType == EntityType.Campaign)
                            {
                                // Example: the saved entity is a campaign with key 42. If the
                                // campaign results contain key 42, the saved object becomes
                                // current; if not, the selection stays on the account. The saved
                                // instance is assigned, not the matching result object.
                                if (e.Result.EntityObjects.Any(p => p.Key == UICurrentContext.SelectedEntityObjectBeforeAccountClear.Key))
                                {
                                    CurrentEntityObject = UICurrentContext.SelectedEntityObjectBeforeAccountClear;
                                }
                            }
                        }
                    };
                campaignQueryManager.Query(campaignQuery, true);

                DistributeQueryManager adGroupQueryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.AdGroup);
                EntityDistributeQuery adGroupQuery = DistributeQueryBuilder.BuildQuery(EntityType.AdGroup, accountObject);
                adGroupQueryManager.QueryCompleted += (sender, e) =>
                {
                    if (e.Result != null)
                    {
                        if (UICurrentContext.SelectedEntityObjectBeforeAccountClear != null
                            && UICurrentContext.SelectedEntityObjectBeforeAccountClear.EntityType == EntityType.AdGroup)
                        {
                            if (e.Result.EntityObjects.Any(p => p.Key == UICurrentContext.SelectedEntityObjectBeforeAccountClear.Key))
                            {
                                CurrentEntityObject = UICurrentContext.SelectedEntityObjectBeforeAccountClear;
                            }
                        }
                    }
                };
                adGroupQueryManager.Query(adGroupQuery, true);
            }
        }


        #endregion EntityObject load

        #region OnCurrentEntityObjectChanged

        /// <summary>
        /// When the entity is cleared while an account is selected, the account is assigned
        /// instead. That nested setter call already refreshes the tabs and raises the event, and
        /// the outer call then does both again with the same account.
        /// </summary>
        private void OnCurrentEntityObjectChanged()
        {
            if ((CurrentEntityObject == null) && (CurrentAccount != null))
            {
                CurrentEntityObject = CurrentAccount;
            }

            if (CurrentEntityObject != null)
            {
                EntityTabGroupViewModel.Refresh(CurrentEntityObject);
            }

            // Raised even when the entity is null, so listeners also learn that nothing is shown.
            CurrentEntityObjectChangeProvider.RaiseViewChangedEvent(this, CurrentEntityObject);
        }

        #endregion OnCurrentEntityObjectChanged

        #region FilterTemplate

        /// <summary>
        /// Uses the context's full filter-template tree for the given tab type.
        /// </summary>
        private void RefreshFilterTemplateEnabledStatus(EntityType currentTabEntityType)
        {
            RefreshFilterTemplateEnabledStatus(CurrentContext.FilterTemplates, currentTabEntityType);
        }

        /// <summary>
        /// Walks the template tree depth first. A leaf can be applied only when system filters
        /// exist for the entity type, and non-leaf nodes recurse into their children. A null
        /// collection ends that branch.
        /// </summary>
        private void RefreshFilterTemplateEnabledStatus(ObservableCollection<FilterTemplateObject> filterTemplateObjects, EntityType entityType)
        {
            if (filterTemplateObjects != null)
            {
                foreach (FilterTemplateObject filterTemplateObject in filterTemplateObjects)
                {
                    if (filterTemplateObject.IsLeaf)
                    {
                        FilterGroup filters = SystemFiltersProvider.GetFilters(filterTemplateObject, entityType);
                        filterTemplateObject.CanBeApplied = filters != null;
                    }
                    else
                    {
                        RefreshFilterTemplateEnabledStatus(filterTemplateObject.ChildFilterTemplates, entityType);
                    }
                }
            }
        }

        #endregion FilterTemplate





        #region NavigationControlView

        /// <summary>
        /// A new provider is passed straight on to the tab group, so both use the same view.
        /// </summary>
        public IViewProvider ViewProvider
        {
            get { return _viewProvider; }
            set
            {
                if (_viewProvider != value)
                {
                    _viewProvider = value;
                    OnPropertyChanged("ViewProvider");
                    SetEntityTabGroupViewModelViewProvider();
                }
            }
        }

        /// <summary>
        /// Null when no provider is set or the provider does not implement
        /// IEntityReportViewProvider; the crumb-path commands then do nothing.
        /// </summary>
        public IEntityReportViewProvider EntityReportViewProvider
        {
            get { return ViewProvider as IEntityReportViewProvider; }
        }

        private void SetEntityTabGroupViewModelViewProvider()
        {
            if (this.EntityTabGroupViewModel != null)
            {
                EntityTabGroupViewModel.ViewProvider = ViewProvider;
            }
        }

        #endregion NavigationControlView




        #region IObserver & IProvider

        #region Implementation of IObserver<string>

        /// <summary>
        /// Completion and error notifications are accepted and ignored.
        /// </summary>
        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }

        /// <summary>
        /// Message types not listed here are ignored.
        /// </summary>
        public void OnNext(NotifyMessage value)
        {
            switch (value.NotifyMessageType)
            {
                case NotifyMessageType.AccountCollectionChanged:
                    OnAccountCollectionChanged();
                    break;
                case NotifyMessageType.ConflictStatusChanged:
                    OnConflictStatusChanged();
                    break;
                case NotifyMessageType.AccountStructureChanged:
                    LoadEntitiesForTreeView(CurrentAccount);
                    break;
                // Messages of this type that are not a CurrentAccountChangedNotifyMessage are
                // ignored, because the key is needed to find the account.
                case NotifyMessageType.CurrentAccountChanged:
                    var accountNotifyMessage = value as CurrentAccountChangedNotifyMessage;
                    if (accountNotifyMessage != null)
                    {
                        ViewAccount(accountNotifyMessage.NewAccountKey);
                    }
                    break;
                // Templates were reloaded, so their applicability is recomputed for the tab now
                // shown. Nothing happens when no tab is current.
                case NotifyMessageType.FilterTemplatesReloaded:
                    EntityTabInfo currentTabInfo = _entityTabGroupViewModel.GetCurrentEntityTabInfo();
                    if (currentTabInfo != null)
                    {
                        EntityType currentTabEntityType = currentTabInfo.ViewModel.EntityType;
                        RefreshFilterTemplateEnabledStatus(currentTabEntityType);
                    }
                    break;
            }
        }

        private void OnAccountCollectionChanged()
        {
            InitAccounts();
        }

        /// <summary>
        /// Both the flag and the tree are reloaded, since tree items can carry their own conflict
        /// state.
        /// </summary>
        private void OnConflictStatusChanged()
        {
            LoadConflictStatus();
            LoadEntitiesForTreeView(CurrentAccount);
        }

        /// <summary>
        /// Only leaf templates are applied, and only to the current tab's view model; group nodes
        /// and null are ignored.
        /// </summary>
        private void ApplyFilterTemplate(FilterTemplateObject filterTemplateObject)
        {
            if (filterTemplateObject != null && filterTemplateObject.IsLeaf)
            {
                EntityTabInfo currentTabInfo = this.EntityTabGroupViewModel.GetCurrentEntityTabInfo();
                if (currentTabInfo != null)
                {
                    currentTabInfo.ViewModel.ApplyFilterTemplate(filterTemplateObject);
                }
            }
        }

        /// <summary>
        /// Runs two independent checks on the current account, its subset conflicts and its own
        /// conflict status, and does nothing while no account is selected. Each completion updates
        /// its own local flag and recomputes the combined value from both.
        /// </summary>
        private void LoadConflictStatus()
        {
            if (CurrentAccount != null)
            {
                bool hasAccountConflict = false;
                bool hasSubsetConflict = false;
                List<int> accountKeys = new List<int>() { CurrentAccount.AccountEntity.Key };
                SubsetConflictQueryManager subsetConflictQueryManager = new SubsetConflictQueryManager(EntityType.Account);
                subsetConflictQueryManager.CheckCompleted += (sender, e) =>
                    {
                        hasSubsetConflict = e.SubsetConflictCheckResult.Any(p => p.Value);
                        // Example: the subset check finishes first with one true result, so the
                        // flag becomes true. The account query then reports status None,
                        // hasAccountConflict is false, and the OR stays true. Whichever finishes
                        // last sees both results.
                        IsAccountHasConflict = hasAccountConflict || hasSubsetConflict;
                    };
                subsetConflictQueryManager.Query(accountKeys);

                var accountQueryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Account);
                var entityDistributeQuery = DistributeQueryBuilder.BuildQuery(EntityType.Account, CurrentAccount);
                accountQueryManager.QueryCompleted +=
                    (sender, e) =>
                        {
                            // Reads the status from CurrentAccount when the query completes, so a
                            // different account selected meanwhile is the one checked.
                            hasAccountConflict = (CurrentAccount.AccountEntity.ConflictStatus != ConflictStatusType.None);
                            IsAccountHasConflict = hasAccountConflict || hasSubsetConflict;
                        };
                accountQueryManager.Query(entityDistributeQuery, true);
            }
        }

        /// <summary>
        /// Filter templates depend on the entity type of the selected tab, so applicability is
        /// recomputed on every tab switch.
        /// </summary>
        private void EntityTabGroupViewModel_SelectedTabChanged(object sender, EventArgs e)
        {
            EntityTabInfo currentTabInfo = _entityTabGroupViewModel.GetCurrentEntityTabInfo();
            if (currentTabInfo != null)
            {
                EntityType currentTabEntityType = currentTabInfo.ViewModel.EntityType;
                RefreshFilterTemplateEnabledStatus(currentTabEntityType);
            }
        }

        #endregion

        #region Implementation of IProvider<string>

        public INotifyManager<NotifyMessage> NotifyManager { get; set; }

        /// <summary>
        /// A null NotifyManager means the message is silently dropped.
        /// </summary>
        public void Notify(NotifyMessage message)
        {
            if (NotifyManager != null)
            {
                NotifyManager.Nofity(message);
            }
        }

        #endregion

        /// <summary>
        /// Switches to the account with this key if it is in the loaded list; an unknown key leaves
        /// the current account unchanged.
        /// </summary>
        private void ViewAccount(int accountKey)
        {
            BaseEntityObject baseEntityObject = Accounts.FirstOrDefault(p => p.Key == accountKey);
            AccountObject accountObject = baseEntityObject as AccountObject;
            if (accountObject != null)
            {
                CurrentAccount = accountObject;
            }
        }

        #endregion

        #region Init

        /// <summary>
        /// Starts empty rather than null, so Accounts can be read before the account query
        /// completes.
        /// </summary>
        private AccountObjectMuster _accounts = new AccountObjectMuster();

        /// <summary>
        /// Runs only when no account is selected and the list is not empty. It prefers the saved
        /// key and otherwise takes the first account. Example: saved key 7 with accounts 3 and 7
        /// selects 7; saved key 0 or 9 selects 3.
        /// </summary>
        private void TrySelectOneAccount()
        {
            if (CurrentAccount == null && _accounts != null && _accounts.Count > 0)
            {
                var targetObject = _accounts.FirstOrDefault(p => p.Key == Settings.Default.LastViewAccountKey);
                if (targetObject != null)
                {
                    // If the matching item is not an AccountObject, the cast yields null and
                    // CurrentAccount stays unset.
                    this.CurrentAccount = targetObject as AccountObject;
                }
                else
                {
                    BaseEntityObject baseEntityObject = _accounts.FirstOrDefault();
                    if (baseEntityObject != null)
                    {
                        if (CurrentAccount == null)
                        {
                            this.CurrentAccount = baseEntityObject as AccountObject;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Items may arrive after the collection was assigned, so selection is tried again on every
        /// change.
        /// </summary>
        private void _accounts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            TrySelectOneAccount();
        }

        #endregion
    }
}
