/*
 * Holds the shadow campaign collection used for validation. It is created with the instance and
 * never reassigned here. Both CampaignsShadow and EntityObjectCollection return it, so both views
 * reach the same object.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CampaignCollectionValidationMonitorViewModel : CollectionValidationMonitorViewModel
    {
        CampaignObjectCollection _campaignsShadow = new CampaignObjectCollection();
        /// <summary>
        /// Gets the campaigns shadow.
        /// </summary>
        /// <value>The campaigns shadow.</value>
        public CampaignObjectCollection CampaignsShadow
        {
            get { return _campaignsShadow; }
        }

        public override EntityObjectCollection EntityObjectCollection
        {
            get { return _campaignsShadow; }
        }
    }
}
