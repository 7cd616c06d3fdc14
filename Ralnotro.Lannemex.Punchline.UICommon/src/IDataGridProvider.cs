/*
 * View provider that also exposes a WPF DataGrid alongside its resources.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IDataGridProvider : IViewProvider
    {
        DataGrid DataGrid { get; }
    }
}
