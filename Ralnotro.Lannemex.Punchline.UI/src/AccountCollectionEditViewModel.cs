/*
 * Edits a batch of accounts as one collection. Assigning AccountObjectCollection starts an edit on
 * it, Confirm ends that edit and Cancel cancels it. The base class copies each edited value into
 * the validation monitor's shadow collection. A change reported by the shadow, or a
 * HasChangesChanged from the changes monitor, re-evaluates whether Confirm is enabled.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountCollectionEditViewModel : MultipleEntityOperateBaseViewModel
    {
        #region fields

        /// <summary>
        /// These three fields are set by initializers rather than in the constructor body.
        /// Initializers run before the base constructors, and those constructors already read the
        /// monitor and the collection through the overridden properties.
        /// </summary>
        readonly AccountChangesMonitorViewModel _accountChangesMonitorViewModel = new AccountChangesMonitorViewModel();

        AccountObjectCollection _accountObjectCollection = new AccountObjectCollection();

        AccountCollectionValidationMonitorViewModel _accountCollectionValidationMonitorViewModel = new AccountCollectionValidationMonitorViewModel();

        /// <summary>
        /// Initialize the instance of <see cref="AccountCollectionEditViewModel"/>
        /// </summary>
        public AccountCollectionEditViewModel()
        {
            // Any property change reported by the shadow re-evaluates the Confirm command.
            INotifyPropertyChanged notifyPropertyChanged = _accountCollectionValidationMonitorViewModel.AccountsShadow;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(notifyPropertyChanged_PropertyChanged);
            }
        }

        #endregion 

        #region property

        /// <summary>
        /// Gets or sets the account object collection.
        /// </summary>
        /// <value>The account object collection.</value>
        public AccountObjectCollection AccountObjectCollection
        {
            get { return _accountObjectCollection; }
            set
            {
                // Assigning the same reference returns early, so the current edit is neither
                // cancelled nor restarted.
                if ((_accountObjectCollection == value))
                {
                    return;
                }

                // The pending edit of the replaced collection is discarded, not committed.
                if (_accountObjectCollection != null)
                {
                    // 结束之前的编辑
                    _accountObjectCollection.CancelEdit();
                }

                _accountObjectCollection = value;

                // A null value skips BeginEdit, and InitEntityChangeInfo then skips its loop over
                // entities.
                if (_accountObjectCollection != null)
                {
                    // 初始化对象修改状态监视
                    _accountObjectCollection.BeginEdit();
                }

                // InitEntityChangeInfo runs after the assignment so that it re-subscribes to the
                // new collection. It also marks the new collection's entities and the shadow as
                // Update, because ManagementAction is Edit.
                OnPropertyChanged("AccountObjectCollection");

                // 初始化账户信息
                InitEntityChangeInfo();

            }
        }

        /// <summary>
        /// 账户校验管理视图模型
        /// </summary>
        /// <value>The account validation monitor view model.</value>
        public AccountCollectionValidationMonitorViewModel AccountCollectionValidationMonitorViewModel
        {
            get
            {
                return _accountCollectionValidationMonitorViewModel;
            }
        }

        /// <summary>
        /// 账户修改监视器
        /// </summary>
        /// <value>The account changes monitor view model.</value>
        public AccountChangesMonitorViewModel AccountChangesMonitorViewModel
        {
            get { return _accountChangesMonitorViewModel; }
        }

        #endregion

        #region action on command

        /// <summary>
        /// Action when [confirm].
        /// </summary>		
        protected override void OnConfirm()
        {
            // base.OnConfirm copies the changed field names into every entity and into the shadow.
            // This happens before BeforeConfirmed handlers run and before EndEdit commits the
            // edit.
            base.OnConfirm();

            //确认前通知
            OnBeforeConfirmed();

            //映射到数据模型
            this.AccountObjectCollection.EndEdit();

            // Confirmed is raised only after EndEdit, so listeners see the committed collection.
            RaiseConfirmedEvent();
        }

        /// <summary>
        /// Action when [cancel].
        /// </summary>		
        protected override void OnCancel()
        {
            //映射到数据模型
            this.AccountObjectCollection.CancelEdit();

            RaiseCanceledEvent();
        }
        #endregion

        #region action on property change
        /// <summary>
        /// Refresh confirm command status
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
            System.Diagnostics.Debug.Assert(this.ChangesMonitorViewModel != null);

            if (this.ChangesMonitorViewModel != null && this.ConfirmCommand != null)
            {
                // All three conditions must hold and are short-circuited: with no changes,
                // Validate is not called and the command is disabled. Reading ConfirmCommand
                // creates the command on first use, and that getter calls this method once more.
                ConfirmCommand.RaiseCanExecute(
                    this.ChangesMonitorViewModel.HasChanges
                    && this.AccountCollectionValidationMonitorViewModel.AccountsShadow != null
                    && this.AccountCollectionValidationMonitorViewModel.AccountsShadow.Validate());
            }
        }
        #endregion

        public override ManagementAction ManagementAction
        {
            get
            {
                return ManagementAction.Edit;
            }
        }

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            // Returns the same instance as AccountChangesMonitorViewModel, so base-class logic and
            // bindings share one change state.
            get { return _accountChangesMonitorViewModel; }
        }

        void notifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshConfirmCommandStatus();
        }

        /// <summary>
        /// Follows the field, so reassigning AccountObjectCollection redirects the base class's
        /// entity marking, field-name copying and change subscription.
        /// </summary>
        protected override EntityObjectCollection EntityObjectCollection
        {
            get { return _accountObjectCollection; }
        }

        public override CollectionValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return AccountCollectionValidationMonitorViewModel; }
        }
    }
}
