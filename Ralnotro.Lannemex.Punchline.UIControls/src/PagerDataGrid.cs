using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 实体列表的表格；分页由其 ItemsSource（服务器分页的集合视图）完成。
    /// </summary>
    public class PagerDataGrid : DataGrid
    {
    }
}
