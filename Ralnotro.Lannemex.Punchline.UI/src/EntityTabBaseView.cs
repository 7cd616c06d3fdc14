/*
 * Abstract base for entity tab views that sends the grid's row selection and row clipboard copying
 * to the EntityTabViewModel commands and pages its rows through an IPagedCollectionView. The
 * constructor applies the style keyed by the Control type. It hooks the grid only on Loaded, so
 * the DataGrid supplied by the subclass is read once the view has loaded. Handlers look up
 * DataContext each time an event fires, so a view model set or replaced later is still used.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class EntityTabBaseView : UserControl, IDataGridProvider, IViewProvider
    {
        protected EntityTabBaseView()
        {
            // FindResource throws if no style keyed by the Control type is found along the
            // resource lookup path.
            this.Style = (System.Windows.Style)this.FindResource(typeof(Control));
            this.Loaded += (sender, e) => AttachDataGridEvents();
        }

        /// <summary>
        /// Stops handlers being attached twice when Loaded fires more than once. It stays false
        /// while DataGrid is null, so a later Loaded can try again.
        /// </summary>
        private bool _isDataGridEventsAttached;

        /// <summary>
        /// 表格的选择和复制交给标签页视图模型的命令。
        /// </summary>
        private void AttachDataGridEvents()
        {
            if (_isDataGridEventsAttached || DataGrid == null)
            {
                return;
            }
            _isDataGridEventsAttached = true;
            DataGrid.SelectionChanged += (sender, e) =>
            {
                var viewModel = DataContext as EntityTabViewModel;
                // 单元格中的下拉框等的选择变化也会冒泡到这里
                if (viewModel != null && e.OriginalSource == DataGrid)
                {
                    viewModel.SelectionChangedCommand.Execute(DataGrid.SelectedItems);
                }
            };
            DataGrid.CopyingRowClipboardContent += (sender, e) =>
            {
                var viewModel = DataContext as EntityTabViewModel;
                if (viewModel != null)
                {
                    viewModel.CopyingRowClipboardContentCommand.Execute(e);
                }
            };
        }


        /// <summary>
        /// Each concrete tab supplies this. It may be null, and the methods here allow for that.
        /// </summary>
        public abstract DataGrid DataGrid { get;}

        /// <summary>
        /// 翻页：表格的数据源是服务器分页的集合视图
        /// </summary>
        protected void PreviousPage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Paging does nothing when there is no grid or its ItemsSource is not a paged view.
            var pagedCollectionView = DataGrid == null ? null : DataGrid.ItemsSource as IPagedCollectionView;
            if (pagedCollectionView != null)
            {
                pagedCollectionView.MoveToPreviousPage();
            }
        }

        protected void NextPage_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var pagedCollectionView = DataGrid == null ? null : DataGrid.ItemsSource as IPagedCollectionView;
            if (pagedCollectionView != null)
            {
                pagedCollectionView.MoveToNextPage();
            }
        }

        /// <summary>
        /// Explicit implementation that exposes this control's own resource dictionary through
        /// IViewProvider.
        /// </summary>
        System.Windows.ResourceDictionary IViewProvider.Resources
        {
            get
            {
                return this.Resources;
            }
        }
    }
}
