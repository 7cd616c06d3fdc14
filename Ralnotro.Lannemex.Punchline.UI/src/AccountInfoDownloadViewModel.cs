/*
 * Drives the first step of an account download dialog. The user picks campaigns in an embedded
 * AccountRangeSelectorViewModel and chooses whether server data or local edits win. Confirming the
 * selector switches the view to its progress state and hands the selector and the chosen option to
 * the process model a subclass supplies; choosing TakeServer first requires a warning dialog.
 * Cancelling the selector is reported through Canceled, and subclasses report the end of the
 * process through Closed. The account set here is kept in step with the selector's own
 * AccountObject.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class AccountInfoDownloadViewModel : BaseViewModel, IViewSwitchable, ICanRefreshAccessToken
    {
        #region Fields

        private IViewSwitcher _viewSwitcher;
        /// <summary>
        /// The selector is created with locally created new campaigns excluded, and the constructor
        /// also turns on its newest-campaign list.
        /// </summary>
        private readonly AccountRangeSelectorViewModel _accountRangeSelectorViewModel = new AccountRangeSelectorViewModel(){IsIncludeLocalNewCampaigns = false};
        private AccountObject _accountObject;
        /// <summary>
        /// KeepLocal is the default, so the overwrite warning in OnConfirm appears only once the
        /// user switches to TakeServer.
        /// </summary>
        private EntitySynchronization.DownloadOption _downloadOption = EntitySynchronization.DownloadOption.KeepLocal;
        private bool _isAccessTokenCached;

        #endregion

        #region Properties

        public abstract AccountInfoDownloadProcessViewModel AccountInfoDownloadProcessViewModel { get; }

        #endregion

        #region Constructors

        public AccountInfoDownloadViewModel(AccountObject currentAccount)
        {
            // Setting AccountObject first also pushes the account into the selector, before the
            // selector's events are wired.
            AccountObject = currentAccount;
            _accountRangeSelectorViewModel.IsNewestListAvailable = true;

            _accountRangeSelectorViewModel.Confirmed += this._accountRangeSelectorViewModel_Confirmed;
            _accountRangeSelectorViewModel.Canceled += this._accountRangeSelectorViewModel_Canceled;

            // The token refresh runs once, at construction, for the account given here.
            AccessTokenUtility.TryRefreshAccessToken(this, currentAccount);
        }

        #endregion

        public AccountInfoDownloadView.AccountInfoDownloadViewSwitcher AccountInfoDownloadViewSwitcher
        {
            // Returns null when no switcher is set or when the switcher is of another type;
            // OnConfirm checks for this before it changes the visual state.
            get { return this.ViewSwitcher as AccountInfoDownloadView.AccountInfoDownloadViewSwitcher; }
        }

        #region Implementation of IViewSwitchable

        public IViewSwitcher ViewSwitcher
        {
            get { return _viewSwitcher; }
            set
            {
                if (_viewSwitcher == value)
                {
                    return;
                }
                _viewSwitcher = value;
                OnPropertyChanged("ViewSwitcher");
            }
        }

        #endregion

        public AccountRangeSelectorViewModel AccountRangeSelectorViewModel
        {
            get { return _accountRangeSelectorViewModel; }
        }

        public AccountObject AccountObject
        {
            get { return _accountObject; }
            set
            {
                if (_accountObject == value)
                {
                    return;
                }
                _accountObject = value;
                OnPropertyChanged("AccountObject");
                // This keeps the range selector holding the same account as this model. An
                // unchanged value returns early and forwards nothing.
                _accountRangeSelectorViewModel.AccountObject = _accountObject;
            }
        }

        /// <summary>
        /// 下载选项
        /// </summary>
        public EntitySynchronization.DownloadOption DownloadOption
        {
            get { return _downloadOption; }
            set
            {
                if (_downloadOption == value)
                {
                    return;
                }
                _downloadOption = value;
                OnPropertyChanged("DownloadOption");
                // IsTakeServer and IsKeepLocal are computed from DownloadOption, so bindings to
                // them must be notified here too.
                OnPropertyChanged("IsTakeServer");
                OnPropertyChanged("IsKeepLocal");
            }
        }

        public bool IsTakeServer
        {
            get { return DownloadOption == EntitySynchronization.DownloadOption.TakeServer; }
            set
            {
                // Setting false is ignored; the option changes only when the other flag is set
                // true, so the pair behaves like radio buttons. For example, setting IsKeepLocal
                // to true makes IsTakeServer read false.
                if (value)
                {
                    DownloadOption = EntitySynchronization.DownloadOption.TakeServer;
                }
            }
        }

        public bool IsKeepLocal
        {
            get { return DownloadOption == EntitySynchronization.DownloadOption.KeepLocal; }
            set
            {
                if (value)
                {
                    DownloadOption = EntitySynchronization.DownloadOption.KeepLocal;
                }
            }
        }

        /// <summary>
        /// 除结构下载需要执行一次刷新令牌
        /// </summary>
        public bool IsAccessTokenCached
        {
            get { return _isAccessTokenCached; }
            set
            {
                if (_isAccessTokenCached == value)
                {
                    return;
                }
                _isAccessTokenCached = value;
                OnPropertyChanged("IsAccessTokenCached");
            }
        }

        #region Events

        public event EventHandler Canceled;

        /// <summary>
        /// Raised when the user backs out of the range selector.
        /// </summary>
        protected void RaiseCanceledEvent()
        {
            if (null != Canceled)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        public event EventHandler Closed;

        /// <summary>
        /// Subclasses call this when their process model closes.
        /// </summary>
        protected void RaiseClosedEvent()
        {
            if (null != Closed)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Handlers

        private void _accountRangeSelectorViewModel_Canceled(object sender, EventArgs e)
        {
            RaiseCanceledEvent();
        }

        private void _accountRangeSelectorViewModel_Confirmed(object sender, EventArgs e)
        {
            OnConfirm();
        }

        #endregion

        private void OnConfirm()
        {
            // Taking server data overwrites local edits, so the download waits for the user to
            // accept a warning dialog. If the dialog ends without Confirm, no download starts.
            if (DownloadOption == EntitySynchronization.DownloadOption.TakeServer)
            {
                ShowMessageViewWindow window = new ShowMessageViewWindow("警告", "本次下载将覆盖本地所有修改，确定下载？");

                window.Confirm += (o, args) =>
                                  {
                                      // The view switcher may be missing, so the visual state
                                      // changes only when a switcher of the expected type is set.
                                      // The download starts either way.
                                      if (AccountInfoDownloadViewSwitcher != null)
                                      {
                                          this.AccountInfoDownloadViewSwitcher.GoToDownloadProgressVisualState();
                                      }
                                      this.AccountInfoDownloadProcessViewModel.Download(
                                          _accountRangeSelectorViewModel, DownloadOption);
                                  };

                window.ShowDialog();
            }
            else
            {
                if (AccountInfoDownloadViewSwitcher != null)
                {
                    this.AccountInfoDownloadViewSwitcher.GoToDownloadProgressVisualState();
                }
                this.AccountInfoDownloadProcessViewModel.Download(_accountRangeSelectorViewModel, DownloadOption);
            }
        }
    }
}
