/*
 * Holds the shadow keyword collection used for validation. It is created with the instance, never
 * reassigned here, and returned by both KeywordsShadow and EntityObjectCollection, so both reach
 * one object.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class KeywordCollectionValidationMonitorViewModel : CollectionValidationMonitorViewModel
    {
        KeywordObjectCollection _keywordsShadow = new KeywordObjectCollection();
        /// <summary>
        /// Gets the keywords shadow.
        /// </summary>
        /// <value>The keywords shadow.</value>
        public KeywordObjectCollection KeywordsShadow
        {
            get { return _keywordsShadow; }
        }

        public override EntityObjectCollection EntityObjectCollection
        {
            get { return _keywordsShadow; }
        }
    }
}
