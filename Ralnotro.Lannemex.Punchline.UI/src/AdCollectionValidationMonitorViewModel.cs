/*
 * Holds the shadow ad collection used for validation, URL repair and campaign-change
 * notifications. It is created with the instance and returned by both AdsShadow and
 * EntityObjectCollection.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdCollectionValidationMonitorViewModel : CollectionValidationMonitorViewModel
    {
        AdObjectCollection _adsShadow = new AdObjectCollection();
        /// <summary>
        /// Gets the ads shadow.
        /// </summary>
        /// <value>The ads shadow.</value>
        public AdObjectCollection AdsShadow
        {
            get { return _adsShadow; }
        }

        public override EntityObjectCollection EntityObjectCollection
        {
            get { return _adsShadow; }
        }
    }
}
