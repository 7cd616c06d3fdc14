/*
 * View provider that also exposes a WPF TreeView alongside its resources.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface ITreeViewProvider : IViewProvider
    {
        TreeView TreeView { get; }
    }
}
