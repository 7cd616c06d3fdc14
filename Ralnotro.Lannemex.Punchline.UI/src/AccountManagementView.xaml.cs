/*
 * Hosts the account management screen: the constructor loads the XAML and binds a new
 * AccountManagementViewModel as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for AccountManagementView.xaml
    /// </summary>
    public partial class AccountManagementView : UserControl,IDataGridProvider, IViewProvider
    {
        public AccountManagementView()
        {
            InitializeComponent();
            this.DataContext = new AccountManagementViewModel();
        }

        /// <summary>
        /// Gives IDataGridProvider callers the report grid that the XAML declares.
        /// </summary>
        public DataGrid DataGrid
        {
            get { return ReportDataGrid; }
        }

       
    }
}
