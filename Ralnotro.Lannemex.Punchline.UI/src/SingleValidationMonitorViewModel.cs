/*
 * Base view model whose subclasses each expose their single monitored entity object through
 * EntityObject.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.UICommon;

    public abstract class SingleValidationMonitorViewModel : BaseViewModel
    {
        public abstract Ralnotro.Lannemex.Punchline.UICommon.BaseEntityObject EntityObject { get; }
    }
}
