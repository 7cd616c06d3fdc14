/*
 * Code-behind for the filter template edit view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     过滤模板编辑视图，DataContext 为 FilterTemplateEditViewModel
    /// </summary>
    public partial class FilterTemplateEditView : UserControl
    {
        public FilterTemplateEditView()
        {
            InitializeComponent();
        }
    }
}
