/*
 * Download stores a whole-account query and starts the inherited AsyncWorker. DoDownload calls
 * EntityDownloadCenter.DownloadAll in HTTP mode with the account key, option and the worker's
 * cancellation token. The query must be stored before the run.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     下载账户全部数据
    /// </summary>
    public class DownloadAllManager : BaseDownloadManager
    {
        private DownloadAllQuery _downloadQuery;

        public void Download(DownloadAllQuery downloadQuery)
        {
            _downloadQuery = downloadQuery;
            AsyncWorker.Run();
        }

        protected override void DoDownload()
        {
            var cancelToken = AsyncWorker.CancellationTokenSource.Token;
            // Without a saved password, the one held in AccountPassword.Passwords for this account
            // key is passed, so that entry must exist.
            if (IsSavePassword)
            {
                EntityDownloadCenter.DownloadAll(_downloadQuery.AccountKey, _downloadQuery.Option, DownloadMode.Http, cancelToken);
            }
            else
            {
                EntityDownloadCenter.DownloadAll(_downloadQuery.AccountKey,
                                                 AccountPassword.Passwords[_downloadQuery.AccountKey],
                                                 _downloadQuery.Option, DownloadMode.Http, cancelToken);
            }
        }
    }
}
