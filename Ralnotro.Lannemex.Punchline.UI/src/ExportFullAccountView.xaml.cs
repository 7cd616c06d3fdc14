/*
 * Code-behind for the full-account export view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     导出账户信息视图，DataContext 为 ExportFullAccountViewModel
    /// </summary>
    public partial class ExportFullAccountView : UserControl
    {
        public ExportFullAccountView()
        {
            InitializeComponent();
        }
    }
}
