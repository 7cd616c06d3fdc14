/*
 * Raises PreQuery through RaiseProQueryEvent and QueryFinished through RaiseQueryFinishedEvent,
 * each synchronously on the calling thread and doing nothing with no handler;
 * BaseConflictQueryManager calls them from Query and from its completion handler.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 数据请求进度通知者：请求开始时发出 PreQuery，结束时发出 QueryFinished。
    /// </summary>
    public class ProcessNotifier
    {
        public event EventHandler PreQuery;

        public event EventHandler QueryFinished;

        public void RaiseProQueryEvent()
        {
            EventHandler handler = PreQuery;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void RaiseQueryFinishedEvent()
        {
            EventHandler handler = QueryFinished;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
