/*
 * View provider that also exposes a WPF Grid alongside its resources.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IGridProvider : IViewProvider
    {
        Grid Grid { get; }
    }
}
