/*
 * Code-behind for the ad group tab; InitializeComponent creates the XAML-named ReportDataGrid,
 * which the DataGrid override then exposes to the base view.
 */
using DataGrid = System.Windows.Controls.DataGrid;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AdGroupTabView : EntityTabBaseView
    {
        public AdGroupTabView()
        {
            InitializeComponent();
        }

        public override DataGrid DataGrid
        {
            get { return ReportDataGrid; }
        }
    }
}
