/*
 * Backs an account management screen. The constructor registers with the shared notify manager,
 * builds the grid columns and starts loading accounts. LoadDetailData fills the grid's ItemsSource
 * with SelectableEntityObject wrappers once its query completes. Each row action is a command
 * created on first read; its handler receives the row's SelectableEntityObject and then opens a
 * child window, runs an entity manager or sends a notification. Adding and deleting keep the grid,
 * CurrentContext.CurrentRootObject.Accounts and other listeners in step through
 * AccountCollectionChanged messages, and viewing a synced account broadcasts
 * CurrentAccountChanged. BeginAnimation and EndAnimation bracket the queries run by the delete,
 * edit and query managers used here.
 */
using System;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Implements INotifyProvider so it can publish NotifyMessage instances through whatever
    /// NotifyManager has been assigned to it.
    /// </summary>
    public class AccountManagementViewModel : BaseViewModel, INotifyProvider<NotifyMessage>
    {
        /// <summary>
        /// Created at field initialisation, so it already exists when the constructor's
        /// LoadDetailData attaches a handler that writes into its ItemsSource.
        /// </summary>
        private DataGridItemsSourceViewModel _dataGridItemsSourceViewModel = new DataGridItemsSourceViewModel();
        private VisualCommand _addAccountCommand;
        private VisualCommand _closeCommand;
        private AccountManagementDataGridColumnsViewModel _dataGridColumnsViewModel;
        private SelectableEntityObject _selectedAccount;

        public AccountManagementViewModel()
        {
            // Registers this instance with the shared notify manager. Notify below forwards
            // messages only once the NotifyManager property holds a value.
            CurrentContext.NotifyManager.RegisterNotifyProvider(this);
            DataGridColumnsViewModel = new AccountManagementDataGridColumnsViewModel();
            // Only starts the account query; the grid rows are filled later, in the query's
            // completion handler.
            LoadDetailData();
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the assigned value differs from the current
        /// one, the same guard every settable property here uses.
        /// </summary>
        public AccountManagementDataGridColumnsViewModel DataGridColumnsViewModel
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
        /// Holds the grid's current selection. The row commands take their account as a command
        /// parameter and do not read this property.
        /// </summary>
        public SelectableEntityObject SelectedAccount
        {
            get { return _selectedAccount; }
            set
            {
                if (_selectedAccount != value)
                {
                    _selectedAccount = value;
                    OnPropertyChanged("SelectedAccount");
                }
            }
        }

        /// <summary>
        /// Created on first read and bound to OnAddAccount. Assigning a different command replaces
        /// it and raises PropertyChanged.
        /// </summary>
        public VisualCommand AddAccountCommand
        {
            get
            {
                if (_addAccountCommand == null)
                {
                    _addAccountCommand = new VisualCommand(OnAddAccount);
                }
                return _addAccountCommand;
            }
            set
            {
                if (_addAccountCommand != value)
                {
                    _addAccountCommand = value;
                    OnPropertyChanged("AddAccountCommand");
                }
            }
        }

        public VisualCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new VisualCommand(OnClose);
                }
                return _closeCommand;
            }
            set
            {
                if (_closeCommand != value)
                {
                    _closeCommand = value;
                    OnPropertyChanged("CloseCommand");
                }
            }
        }

        /// <summary>
        /// Each row command below is generic over SelectableEntityObject, so its handler receives
        /// the row passed as the command parameter.
        /// </summary>
        private VisualCommand<SelectableEntityObject> _deleteCommand;

        public VisualCommand<SelectableEntityObject> DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new VisualCommand<SelectableEntityObject>(OnDeleteRow);
                }
                return _deleteCommand;
            }
            set
            {
                if (_deleteCommand != value)
                {
                    _deleteCommand = value;
                    OnPropertyChanged("DeleteCommand");
                }
            }
        }

        private VisualCommand<SelectableEntityObject> _clearPasswordCommand;

        public VisualCommand<SelectableEntityObject> ClearPasswordCommand
        {
            get
            {
                if (_clearPasswordCommand == null)
                {
                    _clearPasswordCommand = new VisualCommand<SelectableEntityObject>(OnClearPassword);
                }
                return _clearPasswordCommand;
            }
            set
            {
                if (_clearPasswordCommand != value)
                {
                    _clearPasswordCommand = value;
                    OnPropertyChanged("ClearPasswordCommand");
                }
            }
        }

        private VisualCommand<SelectableEntityObject> _authorizationCommand;

        public VisualCommand<SelectableEntityObject> AuthorizationCommand
        {
            get
            {
                if (_authorizationCommand == null)
                {
                    _authorizationCommand = new VisualCommand<SelectableEntityObject>(OnAuthorization);
                }
                return _authorizationCommand;
            }
            set
            {
                if (_authorizationCommand != value)
                {
                    _authorizationCommand = value;
                    OnPropertyChanged("AuthorizationCommand");
                }
            }
        }

        private VisualCommand<SelectableEntityObject> _editCommand;

        public VisualCommand<SelectableEntityObject> EditCommand
        {
            get
            {
                if (_editCommand == null)
                {
                    _editCommand = new VisualCommand<SelectableEntityObject>(OnEdit);
                }
                return _editCommand;
            }
            set
            {
                if (_editCommand != value)
                {
                    _editCommand = value;
                    OnPropertyChanged("EditCommand");
                }
            }
        }

        private VisualCommand<SelectableEntityObject> _viewAccountCommand;

        public VisualCommand<SelectableEntityObject> ViewAccountCommand
        {
            get
            {
                if (_viewAccountCommand == null)
                {
                    _viewAccountCommand = new VisualCommand<SelectableEntityObject>(OnViewAccount);
                }
                return _viewAccountCommand;
            }
            set
            {
                if (_viewAccountCommand != value)
                {
                    _viewAccountCommand = value;
                    OnPropertyChanged("ViewAccountCommand");
                }
            }
        }

        private VisualCommand<SelectableEntityObject> _unAuthorizationCommand;

        public VisualCommand<SelectableEntityObject> UnAuthorizationCommand
        {
            get
            {
                if (_unAuthorizationCommand == null)
                {
                    _unAuthorizationCommand = new VisualCommand<SelectableEntityObject>(OnUnAuthorization);
                }
                return _unAuthorizationCommand;
            }
            set
            {
                if (_unAuthorizationCommand != value)
                {
                    _unAuthorizationCommand = value;
                    OnPropertyChanged("UnAuthorizationCommand");
                }
            }
        }

        /// <summary>
        /// When the add-account window provider invokes the callback, other listeners are told the
        /// collection changed. The whole account list is then queried again; no single row is
        /// inserted.
        /// </summary>
        private void OnAddAccount()
        {
            ManageAccountWindowProvider.ShowAddAccountWindow(param =>
            {
                this.Notify(new NotifyMessage(NotifyMessageType.AccountCollectionChanged));
                this.LoadDetailData();
            });
        }

        /// <summary>
        /// Deletion needs a confirmed captcha first: DoDelete runs only from the Confirmed handler,
        /// so leaving the modal captcha window any other way leaves the account untouched.
        /// </summary>
        private void DeleteAccount(SelectableEntityObject selectedAccount)
        {
            if (selectedAccount != null)
            {
                var commonChildWindow = new CommonChildWindow("验证码");
                var childWindowContent = new CaptchaView() { Height = 250 };
                var childWindowViewModel = new CaptchaViewModel();
                // Deletes first, then sets DialogResult to true on the captcha window.
                childWindowViewModel.Confirmed += (sender, e) =>
                {
                    DoDelete(selectedAccount);
                    commonChildWindow.DialogResult = true;
                };
                childWindowContent.DataContext = childWindowViewModel;
                commonChildWindow.Content = childWindowContent;
                commonChildWindow.ShowDialog();
            }
            else
            {
                // A null row shows a message box instead of opening the captcha window.
                System.Windows.MessageBox.Show("请选择要删除的账户!");
            }
        }

        /// <summary>
        /// Runs the delete through EntityDeleteManager and changes local state only in
        /// OperationCompleted. A delete that never completes therefore leaves the grid and the root
        /// object's accounts as they were.
        /// </summary>
        private void DoDelete(SelectableEntityObject selectedAccount)
        {
            if (selectedAccount != null)
            {
                var queryManager = new EntityDeleteManager();
                queryManager.ProcessNotifier.PreQuery += (sender, e) => BeginAnimation();
                queryManager.ProcessNotifier.QueryFinished += (sender, e) => EndAnimation();
                queryManager.OperationCompleted += (sender, e) =>
                {
                    // Listeners are notified, then the row leaves the grid. The matching entry in
                    // CurrentRootObject.Accounts is found by comparing entity keys, not by
                    // reference to the row.
                    this.Notify(new NotifyMessage(NotifyMessageType.AccountCollectionChanged));
                    DataGridItemsSourceViewModel.ItemsSource.Remove(selectedAccount);
                    var account =
                        CurrentContext.CurrentRootObject.Accounts.FirstOrDefault(
                                        p => p.Entity.Key == selectedAccount.EntityObject.Key);
                    // If the root collection has no entry with that key, nothing more happens; the
                    // grid row is already gone.
                    if(account != null)
                    CurrentContext.CurrentRootObject.Accounts.Remove(account);
                };
                // All handlers are attached before the operation starts, so a completion raised
                // during this call is still handled.
                queryManager.OperateAccount(selectedAccount.EntityObject as AccountObject);
            }
        }

        private void OnDeleteRow(SelectableEntityObject selectedAccount)
        {
            DeleteAccount(selectedAccount);
        }

        /// <summary>
        /// Clears the stored password through the provider and sets IsSavePassword to false on the
        /// in-memory AccountEntity, so the row reflects the change without a reload. A dialog with
        /// no cancel button then confirms it.
        /// </summary>
        private void OnClearPassword(SelectableEntityObject selectedAccount)
        {
            var investProvider = new AccontEntityGlobalProvider();
            // A CancellationToken created with new CancellationToken() can never be cancelled, so
            // this call cannot be stopped through it.
            investProvider.SetPassword(selectedAccount.EntityObject.Entity.Key, false, new CancellationToken(), null);
            // Only an AccountObject has an AccountEntity to update; any other entity type skips
            // this step.
            var sdo = selectedAccount.EntityObject as AccountObject;
            if (sdo != null)
            {
                sdo.AccountEntity.IsSavePassword = false;
            }
            var messageWindow = new ShowMessageViewWindow("", "密码已清空!") { IsShowCancelButton = false };
            messageWindow.ShowDialog();
        }

        /// <summary>
        /// Raised by OnClose, which both CloseCommand and the synced-account branch of
        /// OnViewAccount call.
        /// </summary>
        public event EventHandler Closed;

        private void OnClose()
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens the authorization view in a modal window. When its view model raises Closed, the
        /// account is sent to EntityEditManager, with the loading animation around the query, and
        /// the window's DialogResult is set to true.
        /// </summary>
        private void OnAuthorization(SelectableEntityObject selectedAccount)
        {
            var commonChildWindow = new CommonChildWindow("账户授权");
            var childWindowContent = new AccountAuthorizationView();
            var childWindowViewModel = new AccountAuthorizationViewModel(selectedAccount.EntityObject as AccountObject);
            childWindowViewModel.Closed += (sender, e) =>
            {
                var queryManager = new EntityEditManager();
                queryManager.ProcessNotifier.PreQuery += (param0, param1) => BeginAnimation();
                queryManager.ProcessNotifier.QueryFinished += (param0, param1) => EndAnimation();
                // Sends the same AccountObject the authorization view model was given, so whatever
                // state it holds once that view model closes is what gets submitted.
                queryManager.OperateAccount(selectedAccount.EntityObject as AccountObject);
                commonChildWindow.DialogResult = true;
            };
            childWindowContent.DataContext = childWindowViewModel;
            commonChildWindow.Content = childWindowContent;
            commonChildWindow.ShowDialog();
        }

        /// <summary>
        /// Editing passes no callback to the provider, so this method itself does not reload the
        /// grid afterwards.
        /// </summary>
        private void OnEdit(SelectableEntityObject selectedAccount)
        {
            ManageAccountWindowProvider.ShowEditAccountWindow(selectedAccount.EntityObject as AccountObject);
        }

        /// <summary>
        /// Accounts whose SyncStatus is LocalNew go through the full-info download window and the
        /// list is queried again. Any other account closes this screen and broadcasts
        /// CurrentAccountChanged carrying the account's key.
        /// </summary>
        private void OnViewAccount(SelectableEntityObject selectedAccount)
        {
            var accountObject = selectedAccount.EntityObject as AccountObject;
            if (accountObject.AccountEntity.SyncStatus == SyncStatusType.LocalNew)
            {
                AccountFullInfoDownloadWindowProvider.ShowWindow(accountObject);
                LoadDetailData();
            }
            else
            {
                // Closes first, then sends through CurrentContext.NotifyManager directly rather
                // than this instance's Notify, so the message goes out even while the
                // NotifyManager property is null.
                OnClose();
                CurrentContext.NotifyManager.Nofity(new CurrentAccountChangedNotifyMessage(NotifyMessageType.CurrentAccountChanged)
                {
                    NewAccountKey = accountObject.Key
                });
            }
        }

        /// <summary>
        /// Shows the un-authorization view in a modal window; the view model's Close event sets
        /// DialogResult to true.
        /// </summary>
        private void OnUnAuthorization(SelectableEntityObject selectedAccount)
        {
            var commonChildWindow = new CommonChildWindow("取消账户授权");
            var childWindowContent = new AccountUnAuthorizationView() { Width = 300 };
            var childWindowViewModel = new AccountUnAuthorizationViewModel();
            childWindowViewModel.Close += (sender, e) => commonChildWindow.DialogResult = true;
            childWindowContent.DataContext = childWindowViewModel;
            commonChildWindow.Content = childWindowContent;
            commonChildWindow.ShowDialog();
        }

        /// <summary>
        /// Queries every account under CurrentContext.CurrentRootObject with a distributed query
        /// and replaces the grid contents when results arrive. Each call creates a new query
        /// manager with its own handlers.
        /// </summary>
        public void LoadDetailData()
        {
            var queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Account);
            queryManager.ProcessNotifier.PreQuery += (sender, e) => BeginAnimation();
            queryManager.ProcessNotifier.QueryFinished += (sender, e) => EndAnimation();
            queryManager.QueryCompleted += (sender, e) =>
            {
                // Clearing before adding makes each completed query replace the grid rows rather
                // than append to them.
                this.DataGridItemsSourceViewModel.ItemsSource.Clear();
                foreach (var item in e.Result.EntityObjects)
                {
                    // Each entity object is wrapped so the grid row can be passed as the parameter
                    // of the row commands.
                    var selectableItem = new SelectableEntityObject(item);
                    this.DataGridItemsSourceViewModel.ItemsSource.Add(selectableItem);
                }
            };
            EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(EntityType.Account,
                                                                            CurrentContext.CurrentRootObject);
            // Handlers are attached before Query is called, so a result delivered during the call
            // is still handled.
            queryManager.Query(query, true);
        }

        #region INotifyProvider<NotifyMessage> 成员

        /// <summary>
        /// Assigned from outside this class. While it is null, Notify drops messages without error.
        /// </summary>
        public INotifyManager<NotifyMessage> NotifyManager { get; set; }

        public void Notify(NotifyMessage message)
        {
            if (NotifyManager != null)
            {
                NotifyManager.Nofity(message);
            }
        }

        #endregion
    }
}
