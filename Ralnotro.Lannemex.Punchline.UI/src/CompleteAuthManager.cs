/*
 * Completes authorization with the given code on a background worker and reports through
 * ProcessNotifier and the Completed event. The pre-query event is raised before the run. The
 * query-finished event is raised when the worker completes, whatever the outcome. Errors are
 * logged, and Completed is raised only when the work neither failed nor was cancelled.
 */
using System;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     在后台用授权页返回的 code 完成授权（AccessTokenManager.CompleteAuthorization），成功后在界面线程报告
    /// </summary>
    public class CompleteAuthManager
    {
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        public event EventHandler Completed;

        private void RaiseCompletedEvent()
        {
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }

        public void CompleteAuth(string authCode)
        {
            var asyncWorker = new AsyncWorker(true);
            asyncWorker.DoWork += (sender, e) =>
            {
                AccessTokenManager.CompleteAuthorization(authCode, asyncWorker.CancellationTokenSource.Token);
            };
            asyncWorker.RunWorkerCompleted += (sender, e) =>
            {
                // This is raised before the outcome is checked, so listeners are told the work
                // ended even after an error or a cancel.
                ProcessNotifier.RaiseQueryFinishedEvent();
                if (e.Error != null)
                {
                    CustomLogManager.Log(e.Error);
                }
                else if (!e.Cancelled)
                {
                    RaiseCompletedEvent();
                }
            };
            ProcessNotifier.RaiseProQueryEvent();
            asyncWorker.Run();
        }
    }
}
