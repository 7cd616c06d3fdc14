/*
 * Backs the un-authorization dialog. NavigateCommand starts a process for NavigateUrl, and
 * CloseCommand raises Close, which AccountManagementViewModel uses to end the dialog.
 */
using System;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountUnAuthorizationViewModel : BaseViewModel
    {
        /// <summary>
        /// Read-only and fixed here; NavigateUrl exposes it for binding and OnNavigate opens it.
        /// </summary>
        private readonly string _navigateUrl = "http://account.example";

        public string NavigateUrl
        {
            get { return _navigateUrl; }
        }

        private VisualCommand _navigateCommand;

        /// <summary>
        /// Created on first read and bound to OnNavigate; no setter exists, so the command cannot
        /// be replaced.
        /// </summary>
        public VisualCommand NavigateCommand
        {
            get
            {
                if (_navigateCommand == null)
                {
                    _navigateCommand = new VisualCommand(OnNavigate);
                }
                return _navigateCommand;
            }
        }

        private void OnNavigate()
        {
            Process.Start(new ProcessStartInfo(this.NavigateUrl));
        }

        private VisualCommand _closeCommand;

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
        }

        private void OnClose()
        {
            RaiseCloseEvent();
        }

        public event EventHandler Close;

        private void RaiseCloseEvent()
        {
            // With no subscriber, closing does nothing.
            if (Close != null)
            {
                Close(this, EventArgs.Empty);
            }
        }
    }
}
