/*
 * Abstract base that requires each validation monitor to expose the entity collection it
 * validates.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class CollectionValidationMonitorViewModel : ValidationMonitorViewModel
    {
        protected CollectionValidationMonitorViewModel()
        {
        }

        public abstract EntityObjectCollection EntityObjectCollection { get; }
    }
}
