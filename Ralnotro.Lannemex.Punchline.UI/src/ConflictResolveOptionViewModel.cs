/*
 * Holds a two-way choice between keeping the local copy and taking the server copy, and exposes it
 * as a pair of mutually exclusive booleans suited to radio buttons. Confirm and cancel commands
 * are created lazily and raise plain events. A listener then reads the chosen option from the
 * sender.
 */
using System;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class ConflictResolveOptionViewModel : BaseViewModel
    {
        private ConflictResolveOption _conflictResolveOption = ConflictResolveOption.KeepLocal;
        /// <summary>
        /// Starts as KeepLocal, and the setter is protected. A real change raises notifications for
        /// the option and for both booleans, so the two radio buttons stay in step, while setting
        /// the current value again raises nothing.
        /// </summary>
        public ConflictResolveOption ConflictResolveOption
        {
            get { return this._conflictResolveOption; }
            protected set
            {
                if (this._conflictResolveOption != value)
                {
                    this._conflictResolveOption = value;
                    this.OnPropertyChanged("ConflictResolveOption");
                    this.OnPropertyChanged("IsTakeServer");
                    this.OnPropertyChanged("IsKeepLocal");
                }
            }
        }

        /// <summary>
        /// Only a true value does anything. When the paired radio button is checked and this one's
        /// binding writes false, that write is ignored instead of flipping the option back.
        /// </summary>
        public bool IsTakeServer
        {
            get { return this.ConflictResolveOption == ConflictResolveOption.TakeServer; }
            set
            {
                if (value)
                {
                    this.ConflictResolveOption = ConflictResolveOption.TakeServer;
                }
            }
        }

        public bool IsKeepLocal
        {
            get { return this.ConflictResolveOption == ConflictResolveOption.KeepLocal; }
            set
            {
                if (value)
                {
                    this.ConflictResolveOption = ConflictResolveOption.KeepLocal;
                }
            }
        }

        private VisualCommand _confirmCommand;
        /// <summary>
        /// Created on first read and then cached, so every binding gets the same command instance.
        /// </summary>
        public VisualCommand ConfirmCommand
        {
            get
            {
                if (this._confirmCommand == null)
                {
                    this._confirmCommand = new VisualCommand(OnConfirm);
                }
                return this._confirmCommand;
            }
        }

        private VisualCommand _cancelCommand;
        public VisualCommand CancelCommand
        {
            get
            {
                if (this._cancelCommand == null)
                {
                    this._cancelCommand = new VisualCommand(OnCancel);
                }
                return this._cancelCommand;
            }
        }

        private void OnConfirm()
        {
            this.RaiseConfirmEvent();
        }

        private void OnCancel()
        {
            this.RaiseCancelEvent();
        }

        public event EventHandler Confirm;

        public event EventHandler Cancel;

        /// <summary>
        /// The null check covers the case where nothing has subscribed. The handler receives this
        /// view model and empty arguments, so the choice must be read from ConflictResolveOption.
        /// </summary>
        private void RaiseConfirmEvent()
        {
            if (this.Confirm != null)
            {
                this.Confirm(this, EventArgs.Empty);
            }
        }

        private void RaiseCancelEvent()
        {
            if (this.Cancel != null)
            {
                this.Cancel(this, EventArgs.Empty);
            }
        }
    }
}
