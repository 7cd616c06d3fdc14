/*
 * Empty abstract base for validation monitors, constructible only by subclasses.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class ValidationMonitorViewModel : BaseViewModel
    {
        protected ValidationMonitorViewModel()
        {
        }
    }
}
