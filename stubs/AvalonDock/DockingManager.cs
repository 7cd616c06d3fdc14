// Stand-in for AvalonDock's DockingManager (not served by NuGet), written from this project's callers.
using System.Windows.Controls;
using System.Windows.Markup;
using AvalonDock.Layout;

namespace AvalonDock
{
    /// <summary>
    /// Shows a layout: the root panel's document panes side by side, each as a tab control.
    /// </summary>
    [ContentProperty("Layout")]
    public class DockingManager : Decorator
    {
        private LayoutRoot layout;

        public LayoutRoot Layout
        {
            get { return this.layout; }
            set
            {
                this.layout = value;
                this.Child = value == null ? null : value.CreateView();
            }
        }
    }
}
