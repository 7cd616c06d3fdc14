/*
 * Reuses the ad edit view model for a new ad. The constructor wraps a new Ad in an AdObject and
 * assigns it through the Ad setter, which starts editing, and confirming depends only on
 * validation.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 新建创意：编辑一个新的实体，整个实体通过校验后才能确认。
    /// </summary>
    public class AdAddViewModel : AdEditViewModel
    {
        public AdAddViewModel()
        {
            AdObject adObject = new AdObject();
            adObject.Entity = new Ad();
            this.Ad = adObject;
        }

        /// <summary>
        /// Unlike the edit case, HasChanges is not checked, so an untouched new ad can be confirmed
        /// once its shadow entity validates.
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
            if (ConfirmCommand != null)
            {
                ConfirmCommand.RaiseCanExecute(this.AdValidationMonitorViewModel.AdShadow != null
                    && this.AdValidationMonitorViewModel.AdShadow.AdEntity != null
                    && this.AdValidationMonitorViewModel.AdShadow.AdEntity.Validate(null, null));
            }
        }

        /// <summary>
        /// Tells the base class that this creates a new ad.
        /// </summary>
        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.New; }
        }
    }
}
