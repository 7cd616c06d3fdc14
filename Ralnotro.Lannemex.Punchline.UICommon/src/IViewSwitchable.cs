/*
 * Holds a settable IViewSwitcher, so the object can be given its switcher.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IViewSwitchable
    {
        IViewSwitcher ViewSwitcher { get; set; }
    }
}
