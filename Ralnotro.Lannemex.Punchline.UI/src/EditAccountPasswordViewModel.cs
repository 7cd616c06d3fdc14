/*
 * Logic for the edit-password dialog. NewPassword mirrors the PasswordBox, and OnConfirm checks
 * the login name and new password with AuthCheckManager. If authorized, ManageAccount writes the
 * password onto the entity, marks it authorized and saves it through EntityEditManager. On save it
 * calls SavePassword and raises ManageCompleted. A failed check shows an error, reveals the
 * authorization button and reloads the captcha.
 */
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;


namespace Ralnotro.Lannemex.Punchline.UI
{
    public class EditAccountPasswordViewModel : BaseManageAccountViewModel
    {
        /// <summary>
        /// Starts empty, so Validate rejects Confirm until a password is entered or SetPassword
        /// fills one in.
        /// </summary>
        private string _newPassword = string.Empty;
        protected string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                if (_newPassword != value)
                {
                    _newPassword = value;
                    OnPropertyChanged("NewPassword");
                    RefreshConfirmCommandStatus();
                    IsAuthButtonVisible = false;
                }
            }
        }

        public override ManagementAction ManagementAction
        {
            get
            {
                return ManagementAction.Edit;
            }
        }

        

        /// <summary>
        /// Reached through PasswordChangedCommand with the view's PasswordBox.
        /// </summary>
        protected override void OnPasswordChanged(PasswordBox password)
        {
            NewPassword = password.Password;
            RefreshConfirmCommandStatus();
            IsAuthButtonVisible = false;
        }


        /// <summary>
        /// Checks the password first and then the captcha, and records the first failure in
        /// ErrorMessage. For example, with a password entered but no captcha text, it sets the
        /// captcha message and returns false. On success it clears the message and hides the
        /// authorization button.
        /// </summary>
        protected override bool Validate()
        {
            if (string.IsNullOrEmpty(NewPassword))
            {
                ErrorMessage = "请输入密码!";
                return false;
            }
            if (this.IsCaptchaEnabled)
            {
                if (string.IsNullOrEmpty(this.Captcha))
                {
                    this.ErrorMessage = "请输入验证码!";
                    return false;
                }
            }
            this.IsAuthButtonVisible = false;
            this.ErrorMessage = string.Empty;
            return true;
        }

        protected override void OnConfirm()
        {
            // Validation runs again here because CompleteAuth calls OnConfirm directly, not only
            // through the enabled command.
            if (Validate())
            {
                var man = new AuthCheckManager();
                man.ProcessNotifier.PreQuery += (s, e) => this.BeginAnimation();
                man.ProcessNotifier.QueryFinished += (s, e) => this.EndAnimation();
                man.AuthCompleted += (sender, e) =>
                   {
                       if (e.IsAuth)
                       {
                           IsAuthButtonVisible = false;
                           ErrorMessage = string.Empty;
                           this.ManageAccount();
                       }
                       else
                       {
                           ErrorMessage = "输入信息错误或者账户未授权!";
                           this.IsAuthButtonVisible = true;
                           GetCaptchaSource();
                       }

                   };
                man.CheckAuth(Account.AccountEntity.LoginName, NewPassword);
            }
        }

        protected override void ManageAccount()
        {
            // The entity is updated before OperateAccount is called. SavePassword and
            // ManageCompleted wait for OperationCompleted.
            this.Account.AccountEntity.Password = NewPassword;
            this.Account.AccountEntity.IsAuthorized = true;
            EntityEditManager man = new EntityEditManager();
            man.ProcessNotifier.PreQuery += (s, e) => this.BeginAnimation();
            man.ProcessNotifier.QueryFinished += (s, e) => this.EndAnimation();
            man.OperationCompleted += (sender, e) =>
                {
                    SavePassword();
                    this.RaiseManageCompletedEvent();
                };
            man.OperateAccount(this.Account);
        }

        protected override void SetPassword()
        {
            // Fills the box from the entity's saved password when IsSavePassword is set, otherwise
            // from the AccountPassword.Passwords entry for the Key, otherwise with empty text.
            // NewPassword is then copied from the box so that validation matches what is shown.
            // The null checks cover the call from the base constructor.
            if (this.PasswordBoxViewProvider != null && this.Account != null)
            {
                if (this.Account.AccountEntity.IsSavePassword)
                {
                    this.PasswordBoxViewProvider.PasswordInputBox.Password = this.Account.AccountEntity.Password;
                }
                else
                {
                    if (AccountPassword.Passwords.ContainsKey(this.Account.AccountEntity.Key))
                    {
                        PasswordBoxViewProvider.PasswordInputBox.Password = AccountPassword.Passwords[this.Account.AccountEntity.Key];
                    }
                    else
                    {
                        this.PasswordBoxViewProvider.PasswordInputBox.Password = string.Empty;
                    }
                    
                }
                this.NewPassword = this.PasswordBoxViewProvider.PasswordInputBox.Password;
            }
        }
    }
}
