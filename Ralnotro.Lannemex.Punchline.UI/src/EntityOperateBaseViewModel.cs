using System;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Windows;
using Ralnotro.Lannemex.Punchline.SearchEngine;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 编辑操作视图模型基类
    /// </summary>
    public abstract class EntityOperateBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Lazily created by the CancelCommand getter; a command assigned through the setter
        /// replaces it.
        /// </summary>
        VisualCommand _cancelCommand;

        /// <summary>
        /// confirm command
        /// </summary>
        VisualCommand _confirmCommand;

        #region events

        /// <summary>
        /// 新建或编辑确认后
        /// </summary>
        public event EventHandler Confirmed;

        /// <summary>
        /// 取消编辑后
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// 确认前
        /// </summary>
        public event EventHandler BeforeConfirmed;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityOperateBaseViewModel"/> class.
        /// </summary>
        public EntityOperateBaseViewModel()
        {
            // Runs from the base constructor, before derived field initializers of subclasses run
            // in order... derived field initializers run before the base constructor in C#, so
            // overrides here can already see subclass fields initialized inline.
            InitEntityChangeInfo();
        }


        #region commands

        /// <summary>
        /// Gets or sets the confirm command.
        /// </summary>
        public VisualCommand ConfirmCommand
        {
            get
            {
                // Created disabled and then refreshed at once, so the first binding sees the real
                // enabled state instead of a default.
                if (_confirmCommand == null)
                {
                    _confirmCommand = new VisualCommand(OnConfirm, false);
                    // Re-enters this getter from RefreshConfirmCommandStatus; the field is already
                    // set, so the getter returns it and does not recurse.
                    RefreshConfirmCommandStatus();
                }

                return _confirmCommand;
            }
            set
            {
                // Reference equality skips redundant change notifications.
                if (_confirmCommand == value)
                {
                    return;
                }

                _confirmCommand = value;
                this.OnPropertyChanged("ConfirmCommand");
            }
        }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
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
                if (_cancelCommand == value)
                {
                    return;
                }

                _cancelCommand = value;
                this.OnPropertyChanged("CancelCommand");
            }
        }

        /// <summary>
        /// Raises the before confirm event
        /// </summary>
        protected virtual void OnBeforeConfirmed()
        {
            // Virtual so a subclass can adjust data before listeners run, calling the base last to
            // raise the event.
            if (BeforeConfirmed != null)
            {
                BeforeConfirmed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the confirm event
        /// </summary>
        protected void RaiseConfirmedEvent()
        {
            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the cancel event
        /// </summary>
        protected void RaiseCanceledEvent()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Drives which operation type InitEntityChangeInfo stamps on every entity.
        /// </summary>
        public abstract ManagementAction ManagementAction { get; }

        /// <summary>
        /// Initialize the entity change info
        /// </summary>
        protected abstract void InitEntityChangeInfo();

        /// <summary>
        /// Action when [confirm].
        /// </summary>
        protected abstract void OnConfirm();

        /// <summary>
        /// Action when [cancel].
        /// </summary>
        protected abstract void OnCancel();

        /// <summary>
        /// Refresh confirm command status
        /// </summary>
        protected abstract void RefreshConfirmCommandStatus();

        /// <summary>
        /// Must be non-null by the time the MultipleEntityOperateBaseViewModel constructor runs,
        /// because it subscribes to it immediately.
        /// </summary>
        public abstract ChangesMonitorViewModel ChangesMonitorViewModel { get; }
    }


}
