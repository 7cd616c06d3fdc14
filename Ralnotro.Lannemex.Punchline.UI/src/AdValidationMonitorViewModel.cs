/*
 * Holds one AdObject wrapping a new, empty Ad entity. It is created in the constructor and exposed
 * both as AdShadow and as the base-typed EntityObject.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class AdValidationMonitorViewModel : SingleValidationMonitorViewModel
    {
        private AdObject _adShadow;

        public AdValidationMonitorViewModel()
        {
            AdObject obj2 = new AdObject();
            obj2.Entity = new Ad();
            this._adShadow = obj2;
        }

        public AdObject AdShadow
        {
            get
            {
                return this._adShadow;
            }
        }

        /// <summary>
        /// Returns the same instance as AdShadow, so base-class callers work on one object.
        /// </summary>
        public override Ralnotro.Lannemex.Punchline.UICommon.BaseEntityObject EntityObject
        {
            get
            {
                return this._adShadow;
            }
        }
    }
}
