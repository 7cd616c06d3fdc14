using AvalonDock.Layout;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 实体标签页的文档
    /// </summary>
    public class CustomLayoutDocument : LayoutDocument
    {
    }
}
