/*
 * Receives the main view's current-node changes through OnViewChanged.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 接收主界面当前节点变化的对象
    /// </summary>
    public interface IEntityReportViewChangeObserver
    {
        void OnViewChanged(object obj);
    }
}
