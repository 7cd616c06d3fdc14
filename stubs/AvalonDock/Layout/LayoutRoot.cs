// Stand-in for AvalonDock's LayoutRoot (not served by NuGet), written from this project's callers.
using System.Windows;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    /// <summary>
    /// The top of a layout, holding its root panel.
    /// </summary>
    [ContentProperty("RootPanel")]
    public class LayoutRoot
    {
        public LayoutPanel RootPanel { get; set; }

        internal UIElement CreateView()
        {
            return this.RootPanel == null ? null : this.RootPanel.CreateView();
        }
    }
}
