/*
 * Builds an empty Keyword entity for editing and reports New as its action. Confirm is enabled
 * only when the shadow entity validates, using the allowed domain of the account it belongs to.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 新建关键词：编辑一个新的实体，整个实体通过校验后才能确认。
    /// </summary>
    public class KeywordAddViewModel : KeywordOperateViewModel
    {
        public KeywordAddViewModel()
        {
            KeywordObject keywordObject = new KeywordObject();
            keywordObject.Entity = new Keyword();
            this.Keyword = keywordObject;
        }

        protected override void RefreshConfirmCommandStatus()
        {
            // Does nothing while the command does not exist yet.
            if (ConfirmCommand != null)
            {
                // 与KeywordEditViewModel相同，按所属账户的域名校验
                AccountObject accountObject = EntityObjectCache.GetAccountObject(this.KeywordValidationMonitorViewModel.KeywordShadow.KeywordEntity.BelongedAccountKey);
                // When the owning account is not in EntityObjectCache, the option stays null and
                // Validate runs without an account domain.
                KeywordValidationOption option = null;
                if (accountObject != null)
                {
                    option = new KeywordValidationOption();
                    option.AccountKey = accountObject.AccountEntity.Key;
                    option.AccountDomain = accountObject.AccountEntity.AllowDomain;
                }
                // A null shadow entity keeps Confirm disabled; otherwise Validate's result sets
                // it.
                ConfirmCommand.RaiseCanExecute(this.KeywordValidationMonitorViewModel.KeywordShadow.KeywordEntity != null
                    && this.KeywordValidationMonitorViewModel.KeywordShadow.KeywordEntity.Validate(null, option));
            }
        }

        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.New; }
        }
    }
}
