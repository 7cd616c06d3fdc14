/*
 * Shared view-model logic for account dialogs: it holds the AccountObject being edited, the error
 * text, the captcha state and the Confirm, Cancel, captcha and authorization commands. Subclasses
 * supply Validate, OnConfirm, ManageAccount and OnPasswordChanged. The login-name and captcha
 * setters call RefreshConfirmCommandStatus, which enables Confirm from Validate's result. When the
 * authorization check fails, DoAuth shows a browser login, passes the returned code to
 * CompleteAuth, and then runs OnConfirm again. The virtual SetPassword hook runs at construction
 * and whenever Account or ViewProvider changes, so a subclass can refill the password box.
 */
using System;
using System.Linq;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Web;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using System.Windows.Media;
using Ralnotro.Lannemex.Punchline.EntityProvider;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class BaseManageAccountViewModel : BaseViewModel, IViewAquirer 
    {
        #region Manage target object

        /// <summary>
        /// Starts with an empty Account wrapped in an AccountObject. SetPassword runs here before
        /// any ViewProvider is set, so an override must tolerate a null view provider.
        /// GetCaptchaSource begins loading the first captcha image at once.
        /// </summary>
        public BaseManageAccountViewModel()
        {
            _account = new AccountObject { Entity = new Account() };
            _isAuthButtonVisible = false;
            _captcha = string.Empty;
            SetPassword();
            GetCaptchaSource();
        }

        private AccountObject _account;
        public AccountObject Account
        {
            get
            {
                return _account;
            }
            set
            {
                // A new account triggers SetPassword so the password box shows the stored or
                // cached password of the newly assigned account.
                if (this._account != value)
                {
                    this._account = value;
                    OnPropertyChanged("Account");
                    SetPassword();
                }
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Reads and writes straight through to the entity's LoginName. Any edit hides the
        /// authorization button again and re-runs Validate to enable or disable Confirm.
        /// </summary>
        public string AccountLoginName
        {
            get
            {
                return _account.AccountEntity.LoginName;
            }
            set
            {
                if (_account.AccountEntity.LoginName != value)
                {
                    _account.AccountEntity.LoginName = value;
                    OnPropertyChanged("AccountLoginName");
                    RefreshConfirmCommandStatus();
                    IsAuthButtonVisible = false;
                }
            }
        }

        /// <summary>
        /// Stored on the entity. SavePassword uses it to choose between persisting the password and
        /// keeping it only in AccountPassword.Passwords. Unlike the login name, changing it does
        /// not re-evaluate Confirm.
        /// </summary>
        public bool IsSavePassword
        {
            get
            {
                return _account.AccountEntity.IsSavePassword;
            }
            set
            {
                if (_account.AccountEntity.IsSavePassword != value)
                {
                    _account.AccountEntity.IsSavePassword = value;
                    OnPropertyChanged("IsSavePassword");
                }
            }
        }

        /// <summary>
        /// Called after a successful save. When IsSavePassword is true, the provider stores the
        /// password with the flag set. Otherwise the provider is told false with a null password,
        /// and the password goes into AccountPassword.Passwords under the account Key. SetPassword
        /// can then refill the box from that entry later.
        /// </summary>
        protected void SavePassword()
        {
            AccontEntityGlobalProvider entityGlobalPropvider = new AccontEntityGlobalProvider();
            if (this.IsSavePassword)
            {
                entityGlobalPropvider.SetPassword(this._account.AccountEntity.Key, true,System.Threading.CancellationToken.None, this._account.AccountEntity.Password);
            }
            else
            {
                entityGlobalPropvider.SetPassword(this._account.AccountEntity.Key, false, System.Threading.CancellationToken.None, null);
                // The session cache gets a new entry for this key, or an existing entry is updated
                // to the current password.
                if (!AccountPassword.Passwords.ContainsKey(this._account.AccountEntity.Key))
                {
                    AccountPassword.Passwords.Add(this._account.AccountEntity.Key, this._account.AccountEntity.Password);
                }
                else
                {
                    AccountPassword.Passwords[this._account.AccountEntity.Key] = this._account.AccountEntity.Password;
                }
            }
        }

        private bool _isAuthButtonVisible;
        /// <summary>
        /// Subclasses show it after a failed authorization check and hide it when the inputs
        /// change. The setter is protected, so only view models toggle it.
        /// </summary>
        public bool IsAuthButtonVisible
        {
            get
            {
                return _isAuthButtonVisible;
            }
            protected set
            {
                if (_isAuthButtonVisible != value)
                {
                    _isAuthButtonVisible = value;
                    OnPropertyChanged("IsAuthButtonVisible");
                }
            }
        }

        #endregion

        #region UI relative

        /// <summary>
        /// Created lazily. Executing it runs OnDoAuth, which opens the browser authorization
        /// window.
        /// </summary>
        private VisualCommand _doAuthCommand;
        public VisualCommand DoAuthCommand
        {
            get 
            {
                if (_doAuthCommand == null)
                {
                    _doAuthCommand = new VisualCommand(OnDoAuth);    
                }
                return _doAuthCommand; 
            }
        }

        private ImageSource _captchaSource;
        public ImageSource CaptchaSource
        {
            get
            {
                return _captchaSource;
            }
            set
            {
                if (_captchaSource != value)
                {
                    _captchaSource = value;
                    OnPropertyChanged("CaptchaSource");
                }
            }
        }

        private string _captcha;
        /// <summary>
        /// Besides storing the text, the setter copies it into Security.Captcha before notifying,
        /// then re-evaluates Confirm.
        /// </summary>
        public string Captcha
        {
            get
            {
                return _captcha;
            }
            set
            {
                if (_captcha != value)
                {
                    _captcha = value;
                    Security.Captcha = _captcha;
                    OnPropertyChanged("Captcha");
                    RefreshConfirmCommandStatus();
                }
            }
        }

        /// <summary>
        /// Nesting counter for the captcha loading animation. BeginCaptchaAnimation adds one,
        /// EndCaptchaAnimation subtracts one but never below zero, and EndAllCaptchaAnimation
        /// resets it to zero.
        /// </summary>
        private int _captchaAnimationLevel;
        public int CaptchaAnimationLevel
        {
            get
            {
                return _captchaAnimationLevel;
            }
            set
            {
                if (_captchaAnimationLevel != value)
                {
                     _captchaAnimationLevel = value;
                     OnPropertyChanged("CaptchaAnimationLevel");
                }
            }
        }

        /// <summary>
        /// Constant true, so the subclass Validate always requires captcha text.
        /// </summary>
        public bool IsCaptchaEnabled
        {
            get
            {
                return true;
            }
        }

        #endregion
       

        #region commands

        private VisualCommand _confirmCommand;
        public VisualCommand ConfirmCommand
        {
            get 
            {
                if (_confirmCommand == null)
                {
                    // Created disabled (second argument false); the next call then sets its real
                    // state from Validate.
                    _confirmCommand = new VisualCommand(OnConfirm, false);
                    // _confirmCommand is already assigned, so the getter call inside
                    // RefreshConfirmCommandStatus returns this instance instead of recursing.
                    RefreshConfirmCommandStatus();
                }
                return _confirmCommand; 
            }
            set
            {
                if (_confirmCommand != value)
                {
                    _confirmCommand = value;
                    OnPropertyChanged("ConfirmCommand");
                }
            }
        }

        private VisualCommand _cancelCommand;
        public VisualCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new VisualCommand(OnCancel);
                    
                }
                return _cancelCommand;
            }
            set
            {
                if (_cancelCommand != value)
                {
                    _cancelCommand = value;
                    OnPropertyChanged("CancelCommand");
                }
            }
        }

        private VisualCommand _passwordChangedCommand;
        public VisualCommand PasswordChangedCommand
        {
            get
            {
                if (_passwordChangedCommand == null)
                {
                    // The generic form passes the view's PasswordBox as the command parameter,
                    // which lets OnPasswordChanged read its Password directly.
                    _passwordChangedCommand = new VisualCommand<PasswordBox>(OnPasswordChanged);
                }
                return _passwordChangedCommand;
            }
            set
            {
                _passwordChangedCommand = value;
            }
        }

        private VisualCommand _changeCaptchaCommand;

        public VisualCommand ChangeCaptchaCommand
        {
            get
            {
                if (_changeCaptchaCommand == null)
                {
                    // Executing it fetches a fresh captcha image through GetCaptchaSource.
                    _changeCaptchaCommand = new VisualCommand(OnChangeCaptcha);
                }
                return _changeCaptchaCommand;
            }
            set
            {
                if (_changeCaptchaCommand != value)
                {
                    _changeCaptchaCommand = value;
                    OnPropertyChanged("ChangeCaptchaCommand");
                }
            }
        }
        
        #endregion

        #region commands event handles

        private void OnCancel()
        {
            RaiseCancelEvent();
        }

        /// <summary>
        /// Validate also sets ErrorMessage in the subclass, so each refresh updates the message
        /// shown as well as the command state.
        /// </summary>
        protected void RefreshConfirmCommandStatus()
        {
            ConfirmCommand.RaiseCanExecute(Validate());
        }

        #endregion

        /// <summary>
        /// Identifies which operation the dialog performs; the edit-password subclass returns
        /// ManagementAction.Edit.
        /// </summary>
        public abstract ManagementAction ManagementAction { get; }

        protected abstract void OnConfirm();

        private void OnChangeCaptcha()
        {
            GetCaptchaSource();
        }

        protected abstract void OnPasswordChanged(PasswordBox password);

        protected abstract bool Validate();

      

        #region RaiseEvent

        /// <summary>
        /// Raised by subclasses once the account operation has finished; the arguments carry the
        /// current Account.
        /// </summary>
        public event EventHandler<AccountObjectEventArgs> ManageCompleted;

        protected abstract void ManageAccount();

        protected void RaiseManageCompletedEvent()
        {
            if (ManageCompleted != null)
            {
                ManageCompleted(this, new AccountObjectEventArgs { Account = this.Account });
            }
        }

        /// <summary>
        /// Raised when CancelCommand executes, through OnCancel and RaiseCancelEvent.
        /// </summary>
        public event EventHandler Cancel;

        private void RaiseCancelEvent()
        {
            if (Cancel != null)
            {
                Cancel(this, EventArgs.Empty);
            }   
        }


        #endregion

        #region auth

        public void OnDoAuth()
        {
            DoAuth();
        }

        /// <summary>
        /// Builds a fixed-size window that hosts a WebBrowser pointed at the URL from
        /// AccessTokenManager.GetAuthUrl, then shows it modally.
        /// </summary>
        void DoAuth()
        {
            var url = AccessTokenManager.GetAuthUrl();
            var newWindow = new System.Windows.Window();
            newWindow.Width = 497;
            newWindow.Height = 386;
            newWindow.Title = "账户授权";
            using (var browser = new System.Windows.Controls.WebBrowser())
            {
                newWindow.Content = browser;
                browser.Navigated += (sender, e) =>
                    {
                        // Each navigation is checked for AUTH_SUCCEED_URL in the address. On a
                        // match the query string is parsed and its "code" value is taken; for
                        // example "?code=abc&state=1" yields "abc". The window closes on a match
                        // even when no code is present.
                        if (e.Uri.AbsoluteUri.Contains(AccessTokenManager.AUTH_SUCCEED_URL))
                        {
                            var query = e.Uri.Query;
                            var mQuey = System.Web.HttpUtility.ParseQueryString(query);
                            var mCode = mQuey["code"];
                            if (mCode != null)
                            {
                                CompleteAuth(mCode);
                            }
                            newWindow.Close();
                        }
                    };
                // The Navigated handler is attached before Source is set, so the first navigation
                // is already observed.
                browser.Source = new Uri(url, UriKind.RelativeOrAbsolute);
                newWindow.WindowState = System.Windows.WindowState.Normal;
                // ShowDialog blocks until the window closes, which keeps the browser inside the
                // using block for as long as it is shown.
                newWindow.ShowDialog();
            }
            
        }

        /// <summary>
        /// Exchanges the code through CompleteAuthManager and drives the busy animation from its
        /// query events. On completion it sets ErrorMessage, then calls OnConfirm so the pending
        /// action is retried with the same inputs.
        /// </summary>
        void CompleteAuth(string authToken)
        {
            CompleteAuthManager man = new CompleteAuthManager();
            man.ProcessNotifier.PreQuery += (s, e) => this.BeginAnimation();
            man.ProcessNotifier.QueryFinished += (s, e) => this.EndAnimation();
            man.Completed += (sender, e) =>
                                 {
                                     ErrorMessage = "授权成功，请重试!";
                                     this.OnConfirm();
                                 };
            man.CompleteAuth(authToken);
        }

        #endregion

        #region captcho

        /// <summary>
        /// DoWork raises the captcha animation level and fetches the image URL from
        /// Security.GetCaptchaUrl. The local captchaUrl is shared between the two lambdas: DoWork
        /// writes it and the completion handler reads it. Completion goes through
        /// Application.Current.Dispatcher.Invoke, so the BitmapImage is built and CaptchaSource is
        /// set on the UI thread.
        /// </summary>
        protected void GetCaptchaSource()
        {
            var worker = new AsyncWorker(true);
            string captchaUrl = string.Empty;
            worker.RunWorkerCompleted +=
                (o, eventArgs) => System.Windows.Application.Current.Dispatcher.Invoke(new Action(()=> 
                {
                CaptchaSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(captchaUrl, UriKind.RelativeOrAbsolute));
                // Resets the level to zero instead of decrementing it, so the animation stops at
                // the first completed load even if several loads were started.
                EndAllCaptchaAnimation();
                }
                ));
            worker.DoWork += (o, cancelEventArgs) =>
                                 {
                                     this.BeginCaptchaAnimation();
                                     captchaUrl = Security.GetCaptchaUrl();
                                 };
            worker.Run();
        }

        #endregion
        

        private IViewProvider _viewProvider;
        /// <summary>
        /// The view assigns itself here. Setting it calls SetPassword, because the password box
        /// only becomes reachable through this provider.
        /// </summary>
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
                    OnPropertyChanged("ViewProvider");
                    SetPassword();
                }
            }
        }

        /// <summary>
        /// Empty hook. It is called from the constructor and from the Account and ViewProvider
        /// setters.
        /// </summary>
        protected virtual void SetPassword()
        {
            
        }

        /// <summary>
        /// Null when no view provider is set or when the view does not implement
        /// IPasswordBoxViewProvider.
        /// </summary>
        public IPasswordBoxViewProvider PasswordBoxViewProvider
        {
            get
            {
                return ViewProvider as IPasswordBoxViewProvider;
            }
        }

        protected virtual void OnAccountChanged()
        {

        }

        public void BeginCaptchaAnimation()
        {
            CaptchaAnimationLevel += 1;
        }

        /// <summary>
        /// For example, two BeginCaptchaAnimation calls followed by one EndCaptchaAnimation call
        /// leave the level at 1. A further call at 0 leaves it at 0.
        /// </summary>
        public void EndCaptchaAnimation()
        {
            if (CaptchaAnimationLevel >= 1)
            {
                CaptchaAnimationLevel -= 1;
            }
        }

        public void EndAllCaptchaAnimation()
        {
            CaptchaAnimationLevel = 0;
        }
    }
}
