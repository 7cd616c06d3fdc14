/*
 * Starts a new campaign from a blank entity and enables Confirm whenever the shadow's campaign
 * entity exists and validates, whether or not any field has changed.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 新建推广计划：编辑一个新的实体，整个实体通过校验后才能确认。
    /// </summary>
    public class CampaignAddViewModel : CampaignOperateViewModel
    {
        public CampaignAddViewModel()
        {
            // The blank Campaign is wrapped before assignment, so the Campaign property receives a
            // complete object.
            CampaignObject campaignObject = new CampaignObject();
            campaignObject.Entity = new Campaign();
            this.Campaign = campaignObject;
        }

        protected override void RefreshConfirmCommandStatus()
        {
            if (ConfirmCommand != null)
            {
                ConfirmCommand.RaiseCanExecute(this.CampaignValidationMonitorViewModel.CampaignShadow.CampaignEntity != null
                    && this.CampaignValidationMonitorViewModel.CampaignShadow.CampaignEntity.Validate(null, null));
            }
        }

        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.New; }
        }
    }
}
