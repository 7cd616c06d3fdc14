using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.UICommon;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Web;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Checks whether an account is authorized and, if not, runs a browser sign-in and stores the
    /// result on the account.
    /// </summary>
    public class AccountAuthorizationViewModel : BaseViewModel
    {
        private VisualCommand _closeCommand;
        private string _currentStepMessage;
        /// <summary>
        /// Starts true until CheckAuth reports the real state, so the view does not first show the
        /// unauthorized state.
        /// </summary>
        private bool _isAuth = true;
        private string _authUrl;
        private AccountObject _accountObject;
        private VisualCommand _doAuthCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountAuthorizationViewModel"/> class.
        /// </summary>
        /// <param name="accountObject">The account object.</param>
        public AccountAuthorizationViewModel(AccountObject accountObject)
        {
            _accountObject = accountObject;
            // AuthUrl is bound for display; DoAuth fetches its own URL again rather than reading
            // this property.
            AuthUrl = AccessTokenManager.GetAuthUrl();
            // Runs from the constructor, so handlers for BeginAnimation, EndAnimation and the step
            // message attach before the view is bound.
            CheckAuth();
        }

        /// <summary>
        /// Gets or sets the current step message.
        /// </summary>
        /// <value>
        /// The current step message.
        /// </value>
        public string CurrentStepMessage
        {
            get
            {
                return _currentStepMessage;
            }
            set
            {
                if (_currentStepMessage != value)
                {
                    _currentStepMessage = value;
                    OnPropertyChanged("CurrentStepMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is auth.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is auth; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuth
        {
            get
            {
                return _isAuth;
            }
            set
            {
                if (_isAuth != value)
                {
                    _isAuth = value;
                    OnPropertyChanged("IsAuth");
                }
            }
        }

        /// <summary>
        /// Gets or sets the authentication URL.
        /// </summary>
        /// <value>
        /// The authentication URL.
        /// </value>
        public string AuthUrl
        {
            get
            {
                return _authUrl;
            }
            set
            {
                if (_authUrl != value)
                {
                    _authUrl = value;
                    OnPropertyChanged("AuthUrl");
                }
            }
        }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>
        /// The close command.
        /// </value>
        public VisualCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new VisualCommand(OnClose));
            }
        }

        /// <summary>
        /// Gets the do authentication command.
        /// </summary>
        /// <value>
        /// The do authentication command.
        /// </value>
        public VisualCommand DoAuthCommand
        {
            get
            {
                return _doAuthCommand ?? (_doAuthCommand = new VisualCommand(OnDoAuth));
            }
        }

        /// <summary>
        /// Called when [close].
        /// </summary>
        private void OnClose()
        {
            RaiseClosedEvent();
        }

        /// <summary>
        /// Called when [do auth].
        /// </summary>
        private void OnDoAuth()
        {
            DoAuth();
        }

        /// <summary>
        /// Occurs when [closed].
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Raises the closed event.
        /// </summary>
        private void RaiseClosedEvent()
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Authorization
        /// </summary>
        private void DoAuth()
        {
            // Shows the sign-in page in a maximized modal window; the authorization code is read
            // from the browser's final address once the user closes it.
            var webUrl = AccessTokenManager.GetAuthUrl();
            var newWindow = new Window();
            newWindow.Title = "账户授权";
            // The browser is disposed only after ShowDialog returns, so the Closed handler can
            // still read its Source.
            using (var webBrowser = new WebBrowser())
            {
                newWindow.Content = webBrowser;
                webBrowser.Source = new Uri(webUrl, UriKind.RelativeOrAbsolute);
                newWindow.WindowState = WindowState.Maximized;
                newWindow.Closed += (param0, param1) =>
                    {
                        // Source.Query is the query string of the last page shown, for example
                        // "?code=abc&state=x" gives the code "abc".
                        string json = webBrowser.Source.Query;
                        NameValueCollection nvc = HttpUtility.ParseQueryString(json);
                        string authCode = nvc["code"];
                        // No code means the user closed the window before signing in, and nothing
                        // further happens.
                        if (authCode != null)
                        {
                            CompleteAuth(authCode);
                        }
                    };
                newWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Completes the auth.
        /// </summary>
        /// <param name="authToken">The authentication token.</param>
        private void CompleteAuth(string authToken)
        {
            var authManager = new CompleteAuthManager();
            authManager.ProcessNotifier.PreQuery += (param0, param1) => BeginAnimation();
            authManager.ProcessNotifier.QueryFinished += (param0, param1) => EndAnimation();
            authManager.Completed += (sender, e) =>
                {
                    CurrentStepMessage = "授权成功!";
                    IsAuth = true;
                    // This has to be set before OperateAccount so the saved account carries the
                    // authorized flag.
                    _accountObject.AccountEntity.IsAuthorized = true;
                    var editManager = new EntityEditManager();
                    editManager.OperateAccount(_accountObject);
                };
            authManager.CompleteAuth(authToken);
        }

        /// <summary>
        /// Checks the auth.
        /// </summary>
        private void CheckAuth()
        {
            CurrentStepMessage = "正在检查账户当前授权状态...";
            var authManager = new AuthCheckManager();
            authManager.ProcessNotifier.PreQuery += (param0, param1) => BeginAnimation();
            authManager.ProcessNotifier.QueryFinished += (param0, param1) => EndAnimation();
            authManager.AuthCompleted += (sender, e) => CheckAuthCompleted(e.IsAuth);
            authManager.CheckAuth(_accountObject.AccountEntity.LoginName, _accountObject.AccountEntity.Password);
        }

        /// <summary>
        /// Checks the authentication completed.
        /// </summary>
        /// <param name="isAuth">The is authentication.</param>
        private void CheckAuthCompleted(bool isAuth)
        {
            // Sets both the bound IsAuth and the flag on the account entity, but does not save the
            // entity here, unlike CompleteAuth.
            IsAuth = isAuth;
            //更改授权状态
            _accountObject.AccountEntity.IsAuthorized = IsAuth;
            if (isAuth)
            {
                CurrentStepMessage = "本账户已经授权成功，不需要再次授权!";
            }
            else
            {
                CurrentStepMessage = "请点击下方的链接进行授权";
            }
        }
    }
}
