/*
 * Holds a settable IViewProvider through which an object reaches its view.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IViewAquirer
    {
        IViewProvider ViewProvider { get; set; }

    }
}
