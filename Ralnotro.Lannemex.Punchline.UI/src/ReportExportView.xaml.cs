/*
 * Code-behind for a WPF user control whose only behavior is loading its XAML content.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    public partial class ReportExportView : UserControl
    {
        public ReportExportView()
        {
            // Without this generated call, the elements declared in the markup are never created.
            InitializeComponent();
        }
    }
}
