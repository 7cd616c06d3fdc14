/*
 * Holds one KeywordObject wrapping a new, empty Keyword entity. It is created in the constructor
 * and exposed both under its own type as KeywordShadow and as the base-typed EntityObject.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class KeywordValidationMonitorViewModel : SingleValidationMonitorViewModel
    {
        private KeywordObject _keywordShadow;

        public KeywordValidationMonitorViewModel()
        {
            KeywordObject obj2 = new KeywordObject();
            obj2.Entity = new Keyword();
            this._keywordShadow = obj2;
        }

        public KeywordObject KeywordShadow
        {
            get
            {
                return this._keywordShadow;
            }
        }

        /// <summary>
        /// Returns the same instance as KeywordShadow, so base-class callers and bindings work on
        /// one object.
        /// </summary>
        public override Ralnotro.Lannemex.Punchline.UICommon.BaseEntityObject EntityObject
        {
            get
            {
                return this._keywordShadow;
            }
        }
    }
}
