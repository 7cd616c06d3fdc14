/*
 * A keyword edit view model that reports its action as Edit. It enables Confirm only when the
 * keyword has changes and passes validation against its owning account.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;
    using System.Diagnostics;

    public class KeywordEditViewModel : KeywordOperateViewModel
    {
        protected override void RefreshConfirmCommandStatus()
        {
            Debug.Assert(base.ChangesMonitorViewModel != null);
            if ((base.ChangesMonitorViewModel != null) && (ConfirmCommand != null))
            {
                // The owning account is looked up in EntityObjectCache by the keyword's
                // BelongedAccountKey. When it is not found, option stays null and the keyword is
                // validated without an account key or domain.
                AccountObject accountObject = EntityObjectCache.GetAccountObject(base.Keyword.KeywordEntity.BelongedAccountKey);
                KeywordValidationOption option = null;
                if (accountObject != null)
                {
                    option = new KeywordValidationOption();
                    option.AccountKey = base.Keyword.KeywordEntity.BelongedAccountKey;
                    option.AccountDomain = accountObject.AccountEntity.AllowDomain;
                }
                // The && chain stops at the first false, so Validate runs only for a changed
                // keyword whose shadow and entity are present.
                ConfirmCommand.RaiseCanExecute(((base.ChangesMonitorViewModel.HasChanges && (base.KeywordValidationMonitorViewModel.KeywordShadow != null)) && (base.KeywordValidationMonitorViewModel.KeywordShadow.KeywordEntity != null)) && base.KeywordValidationMonitorViewModel.KeywordShadow.KeywordEntity.Validate(null, option));
            }
        }

        public override Ralnotro.Lannemex.Punchline.UICommon.ManagementAction ManagementAction
        {
            get
            {
                return Ralnotro.Lannemex.Punchline.UICommon.ManagementAction.Edit;
            }
        }
    }
}
