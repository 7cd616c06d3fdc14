/*
 * Code-behind for the ad tab; InitializeComponent creates the XAML-named ReportDataGrid, which the
 * DataGrid override then exposes to the base view.
 */
using DataGrid = System.Windows.Controls.DataGrid;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AdTabView : EntityTabBaseView
    {
        public AdTabView()
        {
            InitializeComponent();
        }

        public override DataGrid DataGrid
        {
            get { return ReportDataGrid; }
        }
    }
}
