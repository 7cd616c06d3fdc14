/*
 * Starts an ad group from a blank entity and enables Confirm as soon as the shadow entity
 * validates, without requiring any changed field.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 新建推广组：编辑一个新的实体，整个实体通过校验后才能确认。
    /// </summary>
    public class AdGroupAddViewModel : AdGroupEditViewModel
    {
        public AdGroupAddViewModel()
        {
            // Wrapping the new AdGroup first means the inherited AdGroup setter initializes
            // editing on a complete object.
            AdGroupObject adGroupObject = new AdGroupObject();
            adGroupObject.Entity = new AdGroup();
            this.AdGroup = adGroupObject;
        }

        protected override void RefreshConfirmCommandStatus()
        {
            if (ConfirmCommand != null)
            {
                // Each null test short-circuits, so a missing shadow or entity disables Confirm
                // instead of throwing.
                ConfirmCommand.RaiseCanExecute(this.AdGroupValidationMonitorViewModel.AdGroupShadow != null
                    && this.AdGroupValidationMonitorViewModel.AdGroupShadow.AdGroupEntity != null
                    && this.AdGroupValidationMonitorViewModel.AdGroupShadow.AdGroupEntity.Validate(null, null));
            }
        }

        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.New; }
        }
    }
}
