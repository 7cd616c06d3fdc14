/*
 * Base view contract exposing only a ResourceDictionary; the grid, tree view and data grid
 * providers extend it.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IViewProvider
    {

        ResourceDictionary Resources { get; }
    }
}
