/*
 * A campaign edit view model that reports its action as Edit and enables Confirm only for a
 * changed campaign that passes validation.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;
    using System.Diagnostics;

    public class CampaignEditViewModel : CampaignOperateViewModel
    {
        protected override void RefreshConfirmCommandStatus()
        {
            Debug.Assert(base.ChangesMonitorViewModel != null);
            // Debug.Assert fires only in debug builds. This check keeps release builds from using
            // a null monitor, and it skips the refresh until ConfirmCommand exists.
            if ((base.ChangesMonitorViewModel != null) && (ConfirmCommand != null))
            {
                // The && chain stops at the first false, so Validate runs only when there are
                // changes and the shadow and its entity are present.
                ConfirmCommand.RaiseCanExecute(((base.ChangesMonitorViewModel.HasChanges && (base.CampaignValidationMonitorViewModel.CampaignShadow != null)) && (base.CampaignValidationMonitorViewModel.CampaignShadow.CampaignEntity != null)) && base.CampaignValidationMonitorViewModel.CampaignShadow.CampaignEntity.Validate(null, null));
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
