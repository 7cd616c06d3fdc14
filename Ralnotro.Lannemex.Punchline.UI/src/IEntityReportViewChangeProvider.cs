/*
 * Raises the main view's current-node changes as ViewChanged events, which RaiseViewChangedEvent
 * triggers.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 发出主界面当前节点变化的对象
    /// </summary>
    public interface IEntityReportViewChangeProvider
    {
        event EventHandler<ChangeEventArgs> ViewChanged;

        void RaiseViewChangedEvent(object sender, object obj);
    }
}
