/*
 * Code-behind for the account tab, which builds its XAML layout and, unlike the ad and ad group
 * tabs, hands the base view no grid.
 */
using System.Windows;
using System.Windows.Controls;
using DataGrid = System.Windows.Controls.DataGrid;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AccountTabView : EntityTabBaseView
    {
        public AccountTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 账户视图目前不能离开账户页面选择键，后台代码会使账户选择模块获取不到键值，所以不进行过滤，此代码块不可用
        /// </summary>
        public override DataGrid DataGrid
        {
            get { return null; }
        }
    }
}
