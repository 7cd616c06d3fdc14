/*
 * Makes a TreeView's selected item bindable in both directions. When the user selects in the tree,
 * SelectedItem is written and the chosen node is expanded. When SelectedItem is set from outside,
 * the recursive ContainerFromItem extension finds the item's TreeViewItem and marks it selected; a
 * null value clears the current selection instead. If an item's container has not been generated,
 * setting it selects nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Ralnotro.Lannemex.Punchline.UICommon.DataStruct
{
    public class BindableSelectedItemBehavior : Behavior<TreeView>
    {
        public static readonly DependencyProperty SelectedItemProperty =
                DependencyProperty.Register("SelectedItem", typeof (object), typeof (BindableSelectedItemBehavior),
                                            new UIPropertyMetadata(null, OnSelectedItemChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            BindableSelectedItemBehavior behavior = (BindableSelectedItemBehavior) sender;
            // Null cannot be looked up as an item, so the container of the tree's current
            // selection is deselected instead.
            if (e.NewValue == null)
            {
                object current = behavior.AssociatedObject.SelectedItem;
                TreeViewItem selectedTvi = current != null ? behavior.AssociatedObject.ContainerFromItem(current) : null;
                if (selectedTvi != null)
                {
                    selectedTvi.SetValue(TreeViewItem.IsSelectedProperty, false);
                }
                return;
            }
            TreeViewItem tvi = behavior.AssociatedObject.ContainerFromItem(e.NewValue);

            if (tvi != null)
            {
                tvi.SetValue(TreeViewItem.IsSelectedProperty, true);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            // Unsubscribing keeps the tree from calling into a behavior that is no longer
            // attached.
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            }
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // This fires OnSelectedItemChanged, which sets IsSelected on a container that is
            // already selected. No second SelectedItemChanged follows, so the two handlers do not
            // loop.
            SelectedItem = e.NewValue;

            TreeView treeView = sender as TreeView;

            if (treeView != null && treeView.ItemContainerGenerator != null)
            {
                TreeViewItem tvi = treeView.ContainerFromItem(e.NewValue);

                if (tvi != null)
                {
                    tvi.IsExpanded = true;
                }
            }
        }
    }
}
