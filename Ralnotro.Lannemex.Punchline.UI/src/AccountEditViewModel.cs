/*
 * Edit view model for one account. It plugs the account change monitor and validation monitor into
 * EntityEditBaseViewModel through the overridden properties, and its Account setter hands a new
 * object to the base to start editing. The confirm command is enabled only when the change monitor
 * reports changes and the validation monitor's shadow account entity validates.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 编辑单个账户
    /// </summary>
    public class AccountEditViewModel : EntityEditBaseViewModel
    {
        #region fields

        /// <summary>
        /// Created once per view model and exposed under its own type and the base
        /// ChangesMonitorViewModel type, so both properties return the same instance.
        /// </summary>
        readonly AccountChangesMonitorViewModel _accountChangesMonitorViewModel = new AccountChangesMonitorViewModel();

        readonly AccountValidationMonitorViewModel _accountValidationMonitorViewModel = new AccountValidationMonitorViewModel();

        AccountObject _account;

        #endregion

        #region property

        public AccountObject Account
        {
            get { return _account; }
            set
            {
                // Assigning the same reference again returns early, so an edit in progress is not
                // restarted and no change notice is raised.
                if (_account == value)
                {
                    return;
                }

                _account = value;
                OnPropertyChanged("Account");

                // 开始编辑并初始化影子对象和状态信息
                OnEntityObjectChanged();
            }
        }

        public AccountValidationMonitorViewModel AccountValidationMonitorViewModel
        {
            get { return _accountValidationMonitorViewModel; }
        }

        public AccountChangesMonitorViewModel AccountChangesMonitorViewModel
        {
            get { return _accountChangesMonitorViewModel; }
        }

        #endregion

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _accountChangesMonitorViewModel; }
        }

        public override SingleValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return _accountValidationMonitorViewModel; }
        }

        /// <summary>
        /// Gives the base class the current account object, which is null until Account is set.
        /// </summary>
        protected override BaseEntityObject EntityObject
        {
            get { return _account; }
        }

        /// <summary>
        /// 有修改并且影子对象通过校验时才能确认
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
            // If either the monitor or the command is missing, as before the command is created,
            // nothing is raised.
            if (this.ChangesMonitorViewModel != null && ConfirmCommand != null)
            {
                // The && chain stops at the first false term, so Validate runs only when there are
                // changes and the shadow and its entity both exist. For example, with no changes
                // the result is false and Validate is never called.
                ConfirmCommand.RaiseCanExecute(this.ChangesMonitorViewModel.HasChanges
                    && this.AccountValidationMonitorViewModel.AccountShadow != null
                    && this.AccountValidationMonitorViewModel.AccountShadow.AccountEntity != null
                    && this.AccountValidationMonitorViewModel.AccountShadow.AccountEntity.Validate(null, null));
            }
        }

        /// <summary>
        /// Tells the base class that this edits an existing account.
        /// </summary>
        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.Edit; }
        }
    }
}
