// Stand-in for AvalonDock's LayoutDocumentPane (not served by NuGet), written from this project's callers.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    /// <summary>
    /// A pane of documents, shown as a tab control: one tab per document, its header the document's icon,
    /// title and (while it can close) a close button.
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutDocumentPane
    {
        /// <summary>
        /// AvalonDock's LayoutDocumentPane is a layout model whose tabs DockingManager draws from
        /// its templates; this stub builds and caches a TabControl of its own.
        /// </summary>
        private readonly ObservableCollection<LayoutDocument> children = new ObservableCollection<LayoutDocument>();
        private TabControl view;

        public LayoutDocumentPane()
        {
            this.children.CollectionChanged += this.OnChildrenChanged;
        }

        public ObservableCollection<LayoutDocument> Children
        {
            get { return this.children; }
        }

        internal UIElement CreateView()
        {
            if (this.view == null)
            {
                this.view = new TabControl();
                this.view.SelectionChanged += this.OnSelectionChanged;
                for (int i = 0; i < this.children.Count; i++)
                {
                    this.AddTab(this.children[i], i);
                }
            }
            return this.view;
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.view == null)
            {
                if (e.OldItems != null)
                {
                    foreach (LayoutDocument document in e.OldItems)
                    {
                        document.RemoveFrom(this);
                    }
                }
                foreach (LayoutDocument document in this.children)
                {
                    document.Parent = this;
                }
                return;
            }
            // Tabs of removed documents go; documents without a tab get one, at their place in Children.
            foreach (TabItem tab in this.view.Items.Cast<TabItem>().ToList())
            {
                LayoutDocument document = (LayoutDocument)tab.Tag;
                if (!this.children.Contains(document))
                {
                    this.view.Items.Remove(tab);
                    document.RemoveFrom(this);
                }
            }
            int index = 0;
            foreach (LayoutDocument document in this.children)
            {
                if (document.Tab == null)
                {
                    this.AddTab(document, index);
                }
                index++;
            }
        }

        private void AddTab(LayoutDocument document, int index)
        {
            Image icon = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) };
            icon.SetBinding(Image.SourceProperty, new Binding("IconSource") { Source = document });
            TextBlock title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = document });
            Button close = new Button { Content = "\u00D7", Margin = new Thickness(4, 0, 0, 0), Padding = new Thickness(2, 0, 2, 0) };
            close.SetBinding(UIElement.VisibilityProperty, new Binding("CanClose") { Source = document, Converter = new BooleanToVisibilityConverter() });
            close.Click += (sender, e) => document.Close();
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(icon);
            header.Children.Add(title);
            header.Children.Add(close);

            TabItem tab = new TabItem { Header = header, Tag = document };
            this.view.Items.Insert(index, tab);
            document.Parent = this;
            document.Tab = tab;
            document.ShowContent();
            if (document.IsSelected)
            {
                tab.IsSelected = true;
            }
        }

        /// <summary>
        /// AvalonDock's pane also tracks its selected document in SelectedContentIndex; this stub
        /// keeps selection only in each document's IsSelected, copied from the tabs.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of lists inside the documents bubble up to here too.
            if (e.OriginalSource != this.view)
            {
                return;
            }
            foreach (TabItem tab in this.view.Items)
            {
                ((LayoutDocument)tab.Tag).IsSelected = tab.IsSelected;
            }
        }
    }
}
