// Stand-in for AvalonDock's LayoutPanel (not served by NuGet), written from this project's callers.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    /// <summary>
    /// A row of document panes of equal width.
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutPanel
    {
        private readonly ObservableCollection<LayoutDocumentPane> children = new ObservableCollection<LayoutDocumentPane>();
        private UniformGrid view;

        public LayoutPanel()
        {
            this.children.CollectionChanged += (sender, e) => this.ShowChildren();
        }

        public ObservableCollection<LayoutDocumentPane> Children
        {
            get { return this.children; }
        }

        internal UIElement CreateView()
        {
            if (this.view == null)
            {
                // Always one row of equal cells; AvalonDock's LayoutPanel also has an Orientation
                // and sizes per child, both absent here.
                this.view = new UniformGrid { Rows = 1 };
                this.ShowChildren();
            }
            return this.view;
        }

        private void ShowChildren()
        {
            if (this.view == null)
            {
                return;
            }
            this.view.Children.Clear();
            foreach (LayoutDocumentPane pane in this.children)
            {
                this.view.Children.Add(pane.CreateView());
            }
        }
    }
}
