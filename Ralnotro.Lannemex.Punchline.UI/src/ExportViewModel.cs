/*
 * Abstract base for export dialogs that holds an embedded account range selector, two flags
 * choosing which properties to include, and lazily created Confirm and Cancel commands. Confirm
 * calls the subclass's Export and then raises Confirmed. Cancel raises Canceled through
 * RaiseCancelEvent, which subclasses may also call when their own work ends.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class ExportViewModel : BaseViewModel
    {
        /// <summary>
        /// The selector's own confirm and cancel buttons are turned off, and this class's
        /// ConfirmCommand and CancelCommand act for the whole dialog.
        /// </summary>
        private readonly AccountRangeSelectorViewModel _accountRangeSelectorViewModel =
            new AccountRangeSelectorViewModel() { IsConfirmCancelButtonNeeded = false };

        public AccountRangeSelectorViewModel AccountRangeSelectorViewModel
        {
            get { return _accountRangeSelectorViewModel; }
        }

        private bool _isComplexPropertiesNeeded = true;
        private bool _isPropertiesNeeded = true;

        public bool IsPropertiesNeeded
        {
            get { return _isPropertiesNeeded; }
            set
            {
                // Change notice is raised only on a real change, so setting the same value again
                // does not refresh bindings; both flags start as true.
                if (_isPropertiesNeeded != value)
                {
                    _isPropertiesNeeded = value;
                    OnPropertyChanged("IsPropertiesNeeded");
                }
            }
        }

        public bool IsComplexPropertiesNeeded
        {
            get { return _isComplexPropertiesNeeded; }
            set
            {
                if (_isComplexPropertiesNeeded != value)
                {
                    _isComplexPropertiesNeeded = value;
                    OnPropertyChanged("IsComplexPropertiesNeeded");
                }
            }
        }

        public event EventHandler Confirmed;

        private VisualCommand _confirmCommand;

        public VisualCommand ConfirmCommand
        {
            get
            {
                // The command is created on first read, and assigning a different command through
                // the setter raises change notice so bound controls pick up the new one.
                if (_confirmCommand == null)
                {
                    _confirmCommand = new VisualCommand(OnConfirm);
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

        private void OnConfirm()
        {
            // Export runs before Confirmed fires, but the backup subclass only starts background
            // work there, so Confirmed can fire before the file is written. It also fires when the
            // user dismissed the file dialog.
            Export();
            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }



        protected abstract void Export();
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

        public event EventHandler Canceled;

        private void OnCancel()
        {
            this.RaiseCancelEvent();
        }

        /// <summary>
        /// The null check skips the call when nothing is subscribed; OnCancel and subclasses both
        /// raise Canceled through this method.
        /// </summary>
        protected void RaiseCancelEvent()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }
    }
}
