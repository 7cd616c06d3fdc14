/*
 * Holds the shadow ad group collection used for validation. It is created with the instance, never
 * reassigned here, and returned by both AdGroupsShadow and EntityObjectCollection, so both reach
 * one object.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupCollectionValidationMonitorViewModel : CollectionValidationMonitorViewModel
    {
        AdGroupObjectCollection _adGroupsShadow = new AdGroupObjectCollection();
        /// <summary>
        /// Gets the ad groups shadow.
        /// </summary>
        /// <value>The ad groups shadow.</value>
        public AdGroupObjectCollection AdGroupsShadow
        {
            get { return _adGroupsShadow; }
        }

        public override EntityObjectCollection EntityObjectCollection
        {
            get { return _adGroupsShadow; }
        }
    }
}
