/*
 * Code-behind for a tab view built on EntityTabBaseView that loads its XAML and hands the base its
 * ReportDataGrid grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class KeywordTabView : EntityTabBaseView
    {
        public KeywordTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes this view's own XAML grid through the base class's DataGrid property.
        /// </summary>
        public override DataGrid DataGrid { get { return ReportDataGrid; } }
    }
}
