/*
 * Download stores the query and starts the inherited AsyncWorker. DoDownload reads the stored
 * query and passes its entity type, account key, entity keys and option to EntityDownloadCenter in
 * HTTP mode, with the worker's cancellation token. The query must be stored before the run because
 * DoDownload reads only the field.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     按实体类型与本地主键下载（如选中的推广计划）
    /// </summary>
    public class CommonDownloadManager : BaseDownloadManager
    {
        private DownloadQuery _downloadQuery;

        public void Download(DownloadQuery downloadQuery)
        {
            _downloadQuery = downloadQuery;
            AsyncWorker.Run();
        }

        protected override void DoDownload()
        {
            var cancelToken = AsyncWorker.CancellationTokenSource.Token;
            // When the password is not saved, it is read from AccountPassword.Passwords by account
            // key, so an entry for that key must already exist.
            if (IsSavePassword)
            {
                EntityDownloadCenter.Download(_downloadQuery.EntityType, _downloadQuery.AccountKey, _downloadQuery.EntityKeys,
                                              _downloadQuery.Option, DownloadMode.Http, cancelToken);
            }
            else
            {
                EntityDownloadCenter.Download(_downloadQuery.EntityType, _downloadQuery.AccountKey,
                                              AccountPassword.Passwords[_downloadQuery.AccountKey],
                                              _downloadQuery.EntityKeys, _downloadQuery.Option, DownloadMode.Http, cancelToken);
            }
        }
    }
}
