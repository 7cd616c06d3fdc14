/*
 * Drives adding a new account. The constructor stamps the new entity with timestamps and a
 * local-new sync status. On confirm, Validate runs first, then an AuthCheckManager checks the
 * credentials. Success leads to ManageAccount, where an EntityAddManager adds the account, then
 * the password is saved and completion is raised. Failure sets an error, shows the auth button and
 * fetches a new captcha. Both managers start and stop the base busy animation through their
 * notifier events.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AddAccountViewModel : BaseManageAccountViewModel
    {
        public AddAccountViewModel()
        {
            Init();
        }

        void Init()
        {
            // Each timestamp reads DateTime.Now separately, so the two values can differ slightly.
            this.Account.AccountEntity.CreatedDate = DateTime.Now;
            this.Account.AccountEntity.ModifiedDate = DateTime.Now;
            this.Account.AccountEntity.SyncStatus =  Entities.SyncStatusType.LocalNew;
        }

        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.New; }
        }

        protected override void OnConfirm()
        {
            if (Validate())
            {
                AuthCheckManager authManager = new AuthCheckManager();
                // Every handler is attached before CheckAuth runs, so no notification is missed.
                authManager.ProcessNotifier.PreQuery += (param0, param1) => base.BeginAnimation();
                authManager.ProcessNotifier.QueryFinished += (param0, param1) => base.EndAnimation();
                authManager.AuthCompleted += (sender, e) =>
                {
                    if (e.IsAuth)
                    {
                        IsAuthButtonVisible = false;
                        ErrorMessage = string.Empty;
                        // Saving only proceeds once authorization succeeds.
                        ManageAccount();
                    }
                    else
                    {
                       
                        ErrorMessage = "输入信息错误或者账户未授权!";
                        IsAuthButtonVisible = true;
                        // A fresh captcha is requested so the user can retry.
                        GetCaptchaSource();
                    }
                    
                };
                authManager.CheckAuth(Account.AccountEntity.LoginName,Account.AccountEntity.Password);
            }
        }

        protected override void OnPasswordChanged(PasswordBox password)
        {
            Account.AccountEntity.Password = password.Password;
            // A new password invalidates the earlier failed result, so the auth button is hidden
            // again.
            RefreshConfirmCommandStatus();
            IsAuthButtonVisible = false;
        }

        protected override bool Validate()
        {
            if (string.IsNullOrEmpty(Account.AccountEntity.LoginName))
            {
                ErrorMessage = "请输入账户登录名!";
                return false;
            }

            // The == comparison is exact and case-sensitive, so two login names that differ only
            // in case both pass.
            if (CurrentContext.CurrentRootObject.Accounts.Any(p => p.Entity.EntityName == Account.AccountEntity.LoginName))
            {
                ErrorMessage = "已经存在相同的账户";
                return false;
            }
            if (string.IsNullOrEmpty(Account.AccountEntity.Password))
            {
                ErrorMessage = "请输入账户密码!";
                return false;
            }
            // A captcha is required only while captcha entry is enabled.
            if (this.IsCaptchaEnabled)
            {
                if (string.IsNullOrEmpty(Captcha))
                {
                    ErrorMessage = "请输入验证码!";
                    return false;
                }
            }
            IsAuthButtonVisible = false;
            ErrorMessage = string.Empty;
            return true;
        }

        protected override void ManageAccount()
        {
            Account.AccountEntity.DisplayName = Account.AccountEntity.LoginName;
            // In this class, ManageAccount is called only from the successful branch of the auth
            // check.
            Account.AccountEntity.IsAuthorized = true;
                EntityAddManager addAccountManager = new EntityAddManager();
                addAccountManager.ProcessNotifier.PreQuery += (param0, param1) => base.BeginAnimation();
                addAccountManager.ProcessNotifier.QueryFinished += (param0, param1) => base.EndAnimation();
            addAccountManager.OperationCompleted += (sender, e) =>
            {
                // The password is saved and completion is signalled only after the add operation
                // reports completion.
                SavePassword();
                RaiseManageCompletedEvent();
            };
                addAccountManager.OperateAccount(Account);
            
        }
    }
}
