/*
 * Holds the choices of a close-confirmation prompt and reports the user's answer through the
 * Confirmed and Canceled events. Both commands are created lazily on first get. Confirming first
 * saves the chosen close behavior to application settings when NoMoreNotify is set, then raises
 * Confirmed. Canceling only raises Canceled and saves nothing.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CloseActionViewModel:BaseViewModel
    {
        /// <summary>
        /// Defaults to true, so a confirmation left untouched saves CloseToSystemTray.
        /// </summary>
        private bool _isCloseToSystemTray=true;
        private VisualCommand _cancelCommand;
        private VisualCommand _confirmCommand;
        public event System.EventHandler Confirmed;
        public event System.EventHandler Canceled;
		public bool IsCloseToSystemTray
		{
			get
			{
				return _isCloseToSystemTray;
			}

			set
			{
				if (_isCloseToSystemTray != value)
				{
					_isCloseToSystemTray = value;
					this.OnPropertyChanged("IsCloseToSystemTray");
				}
			}
		}
        private bool _isExit;

        public bool IsExit
        {
            get
            {
                return _isExit;
            }

            set
            {
                if (_isExit != value)
                {
                    _isExit = value;
                    this.OnPropertyChanged("IsExit");
                }
            }
        }

        private bool _noMoreNotify;

        public bool NoMoreNotify
        {
            get
            {
                return _noMoreNotify;
            }

            set
            {
                if (_noMoreNotify != value)
                {
                    _noMoreNotify = value;
                    this.OnPropertyChanged("NoMoreNotify");
                }
            }
        }
        private void RaiseConfirmedEvnet()
        {
            // The handler list is checked for null, so raising with no subscribers does nothing.
            if (this.Confirmed != null)
            {
                this.Confirmed(this, System.EventArgs.Empty);
            }
        }
        private void RaiseCanceledEvent()
        {
            if (this.Canceled != null)
            {
                this.Canceled(this, System.EventArgs.Empty);
            }
        }
		public VisualCommand ConfirmCommand
		{
			get
			{
				return _confirmCommand ?? (_confirmCommand = new VisualCommand(OnConfirm));
			}
			set
			{
				if (_confirmCommand != value)
				{
					_confirmCommand = value;
					this.OnPropertyChanged("ConfirmCommand");
				}
			}
		}
        /// <summary>
        /// When NoMoreNotify is set, IsNotifyExit is cleared and CloseActionType is chosen from
        /// IsCloseToSystemTray alone. IsExit is not read here, so IsCloseToSystemTray false maps to
        /// Exit. Settings are saved before Confirmed is raised, so handlers see the stored values.
        /// </summary>
        private void OnConfirm()
        {
            if (NoMoreNotify)
            {
                Properties.Settings.Default.IsNotifyExit = false;
                Properties.Settings.Default.CloseActionType = this.IsCloseToSystemTray ? CloseActionType.CloseToSystemTray : CloseActionType.Exit;
                Properties.Settings.Default.Save();
            }
            this.RaiseConfirmedEvnet();
        }
		public VisualCommand CancelCommand
		{
			get
			{
				return _cancelCommand ?? (_cancelCommand = new VisualCommand(OnCancel));
			}
			set
			{
				if (_cancelCommand != value)
				{
					_cancelCommand = value;
					this.OnPropertyChanged("CancelCommand");
				}
			}
		}

        private void OnCancel()
        {
            this.RaiseCanceledEvent();
        }
    }
}
