/*
 * Code-behind for the CSV import view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     导入账户结构视图，DataContext 为 ImportFromCsvViewModel
    /// </summary>
    public partial class ImportFromCsvView : UserControl
    {
        public ImportFromCsvView()
        {
            InitializeComponent();
        }
    }
}
