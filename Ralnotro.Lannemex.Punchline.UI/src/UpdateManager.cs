using System;
using System.Linq;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     更新检查管理：在后台用已取得访问令牌的账户向服务器查询最新版本
    /// </summary>
    public class UpdateManager
    {
        #region Events

        /// <summary>
        /// Raised through the context of the thread that called CheckAccountUpdateInfo.
        /// UpdateCheckResult is null on cancel, on error, or when no account answered.
        /// </summary>
        public event EventHandler<AccountUpdateCompletedEventArgs> AccountUpdateCompleted;

        private void RaiseAccountUpdateCompletedEvent(AccountUpdateCompletedEventArgs args)
        {
            if (AccountUpdateCompleted != null)
            {
                AccountUpdateCompleted(this, args);
            }
        }

        #endregion Events

        #region Methods

        /// <summary>
        ///     检查更新；服务器只回答持有访问令牌的账户，所以用已缓存令牌或保存了密码的账户（无令牌时先登录取得），第一个回答的为准
        /// </summary>
        public void CheckAccountUpdateInfo()
        {
            var asyncWorker = new AsyncWorker(true);
            asyncWorker.DoWork += (sender, e) =>
            {
                // Accounts with neither a cached token nor a saved password cannot get a token
                // without user input, so they are left out.
                var accounts = new AccontEntityGlobalProvider().GetAllAccount()
                    .Where(p => Security.HasCachedAccessToken(p.LoginName) || p.IsSavePassword);
                foreach (var account in accounts)
                {
                    try
                    {
                        // An account without a cached token logs in first. A failed login moves on
                        // to the next account instead of querying without a token.
                        if (!Security.HasCachedAccessToken(account.LoginName) && !AccessTokenManager.CheckAuth(account, asyncWorker.CancellationTokenSource.Token))
                        {
                            continue;
                        }
                        e.Result = AutoUpdateManager.GetUpdateInfo(account.Key, asyncWorker.CancellationTokenSource.Token);
                        // The first account that answers decides the result, and later accounts
                        // are never queried.
                        return;
                    }
                    catch (Exception exception)
                    {
                        // A failing account is logged and the loop tries the next one, so one bad
                        // account does not fail the whole check.
                        CustomLogManager.Log(exception);
                    }
                }
            };
            asyncWorker.RunWorkerCompleted += (sender, e) =>
            {
                // A cancelled or failed run reports null rather than a partial result.
                var appInfo = !e.Cancelled && e.Error == null ? e.Result as AppInfo : null;
                RaiseAccountUpdateCompletedEvent(new AccountUpdateCompletedEventArgs { UpdateCheckResult = appInfo });
            };
            asyncWorker.Run();
        }

        #endregion Methods
    }
}
