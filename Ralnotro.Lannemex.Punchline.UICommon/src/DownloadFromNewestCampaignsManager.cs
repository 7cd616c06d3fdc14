/*
 * Downloads the chosen campaigns of one account with DownloadMode.Http on the base manager's
 * worker, with no result list. Completion is reported through the base DownloadCompleted event.
 */
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Downloads the chosen campaigns of one account with the query's option, in normal mode.
    /// </summary>
    public class DownloadFromNewestCampaignsManager : BaseDownloadManager
    {
        private DownloadFromNewestCampaignsQuery _downloadQuery;

        public void Download(DownloadFromNewestCampaignsQuery downloadQuery)
        {
            // The query is held in a field so that DoDownload can read it on the worker after Run.
            _downloadQuery = downloadQuery;
            AsyncWorker.Run();
        }

        protected override void DoDownload()
        {
            var cancelToken = AsyncWorker.CancellationTokenSource.Token;
            if (IsSavePassword)
            {
                // With IsSavePassword set, the center is called without a password. Otherwise the
                // account's entry in AccountPassword.Passwords is passed between the key and the
                // campaign IDs.
                EntityDownloadCenter.Download(_downloadQuery.AccountKey,
                                              _downloadQuery.CampaignIDs,
                                              _downloadQuery.Option,
                                              DownloadMode.Http,
                                              cancelToken);
            }
            else
            {
                EntityDownloadCenter.Download(_downloadQuery.AccountKey,
                                              AccountPassword.Passwords[_downloadQuery.AccountKey],
                                              _downloadQuery.CampaignIDs,
                                              _downloadQuery.Option,
                                              DownloadMode.Http,
                                              cancelToken);
            }
        }
    }
}
