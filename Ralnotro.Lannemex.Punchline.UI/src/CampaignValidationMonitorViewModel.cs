/*
 * Holds one CampaignObject wrapping a new, empty Campaign entity. It is created in the constructor
 * and exposed both under its own type as CampaignShadow and as the base-typed EntityObject.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class CampaignValidationMonitorViewModel : SingleValidationMonitorViewModel
    {
        private CampaignObject _campaignShadow;

        public CampaignValidationMonitorViewModel()
        {
            CampaignObject obj2 = new CampaignObject();
            obj2.Entity = new Campaign();
            this._campaignShadow = obj2;
        }

        public CampaignObject CampaignShadow
        {
            get
            {
                return this._campaignShadow;
            }
        }

        /// <summary>
        /// Returns the same instance as CampaignShadow, so base-class callers and bindings work on
        /// one object.
        /// </summary>
        public override Ralnotro.Lannemex.Punchline.UICommon.BaseEntityObject EntityObject
        {
            get
            {
                return this._campaignShadow;
            }
        }
    }
}
