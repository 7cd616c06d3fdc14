/*
 * Holds one AdGroupObject wrapping a new, empty AdGroup entity. It is created in the constructor
 * and exposed both under its own type as AdGroupShadow and as the base-typed EntityObject.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class AdGroupValidationMonitorViewModel : SingleValidationMonitorViewModel
    {
        private AdGroupObject _adGroupShadow;

        public AdGroupValidationMonitorViewModel()
        {
            AdGroupObject obj2 = new AdGroupObject();
            obj2.Entity = new AdGroup();
            this._adGroupShadow = obj2;
        }

        public AdGroupObject AdGroupShadow
        {
            get
            {
                return this._adGroupShadow;
            }
        }

        /// <summary>
        /// Returns the same instance as AdGroupShadow, so base-class callers and bindings work on
        /// one object.
        /// </summary>
        public override Ralnotro.Lannemex.Punchline.UICommon.BaseEntityObject EntityObject
        {
            get
            {
                return this._adGroupShadow;
            }
        }
    }
}
