/*
 * Code-behind for a user control that passes tree and combo box events to commands on an
 * EntityReportViewModel taken from the DataContext. It also exposes its named inner controls
 * through IEntityReportViewProvider. When the DataContext is not that view model, the handlers do
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;
using AvalonDock.Layout;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for EntityReportView.xaml
    /// </summary>
    public partial class EntityReportView : UserControl, IEntityReportViewProvider
    {
        public EntityReportView()
        {
            this.InitializeComponent();
            // FindResource throws if no resource is keyed by the Control type, so that style must
            // be reachable from this control.
            this.Style = (Style)this.FindResource(typeof(Control));
            // 再次选择当前账户：回到账户节点
            this.AccountSelector.ReSelected += (sender, e) =>
            {
                // The `as` cast yields null while the DataContext is unset or of another type, and
                // then the reselection is ignored.
                var viewModel = this.DataContext as EntityReportViewModel;
                if (viewModel != null)
                {
                    viewModel.AccountSelectorReSelectedCommand.Execute(e.SelectedValue);
                }
            };
        }

        /// <summary>
        /// 选中筛选模板即应用
        /// </summary>
        private void FilterTemplateTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var viewModel = this.DataContext as EntityReportViewModel;
            if (viewModel != null)
            {
                // The new tree item is passed as is, so it may be null when the selection is
                // cleared.
                viewModel.FilterTemplateTreeViewSelectionChangeCommand.Execute(e.NewValue);
            }
        }

        /// <summary>
        /// 删除选中的自定义筛选模板（只有 IsCanRemove 的模板可删除）
        /// </summary>
        private void DeleteFilterTemplate_Click(object sender, RoutedEventArgs e)
        {
            var filterTemplateObject = this.FilterTemplateTreeView.SelectedItem as FilterTemplateObject;
            // Items that are not FilterTemplateObject, or whose IsCanRemove is false, are skipped
            // without any message.
            if (filterTemplateObject != null && filterTemplateObject.IsCanRemove)
            {
                FilterTemplateWindowProvider.DeleteFilterTemplate(filterTemplateObject);
            }
        }

        /// <summary>
        /// These properties expose named elements from the XAML so callers can use the pane, tree
        /// and selector directly.
        /// </summary>
        public LayoutDocumentPane LayoutDocumentPane
        {
            get { return this.EntityTabContainerProvider; }
        }

        public TreeView TreeView
        {
            get { return this.AccountTreeView; }
        }

        public ComboBox ComboBox
        {
            get { return this.AccountSelector; }
        }

        /// <summary>
        /// This explicit implementation hands out the control's own ResourceDictionary.
        /// </summary>
        ResourceDictionary IViewProvider.Resources { get => this.Resources; }
    }
}
