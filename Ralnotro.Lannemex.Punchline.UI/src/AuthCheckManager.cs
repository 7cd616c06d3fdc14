/*
 * Runs the credential check on an AsyncWorker and reports one yes/no answer through AuthCompleted.
 * The notifier's start event is raised before the worker runs, and its finished event is raised
 * when the worker completes.
 */
using System;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     在后台检查账户的登录名与密码能否取得访问令牌（AccessTokenManager.CheckAuth），完成后在界面线程报告
    /// </summary>
    public class AuthCheckManager
    {
        private readonly ProcessNotifier _processNotifier = new ProcessNotifier();

        public ProcessNotifier ProcessNotifier
        {
            get { return _processNotifier; }
        }

        public event EventHandler<AuthCompletedEventArgs> AuthCompleted;

        private void RaiseAuthCompletedEvent(bool isAuth)
        {
            if (AuthCompleted != null)
            {
                AuthCompleted(this, new AuthCompletedEventArgs { IsAuth = isAuth });
            }
        }

        public void CheckAuth(string loginName, string password)
        {
            var asyncWorker = new AsyncWorker(true);
            asyncWorker.DoWork += (sender, e) =>
            {
                e.Result = AccessTokenManager.CheckAuth(loginName, password, asyncWorker.CancellationTokenSource.Token);
            };
            asyncWorker.RunWorkerCompleted += (sender, e) =>
            {
                // Finished is raised first, so busy indicators stop before AuthCompleted handlers
                // run.
                ProcessNotifier.RaiseQueryFinishedEvent();
                // A failed request (network, server) is logged and reported as not authorized.
                if (e.Error != null)
                {
                    CustomLogManager.Log(e.Error);
                }
                // The result is true only when the run was not cancelled, had no error and
                // returned true; short-circuiting means e.Result is read only after a clean run,
                // and a cancelled check reports false.
                RaiseAuthCompletedEvent(!e.Cancelled && e.Error == null && (bool)e.Result);
            };
            ProcessNotifier.RaiseProQueryEvent();
            asyncWorker.Run();
        }
    }
}
