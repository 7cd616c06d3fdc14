using System;
using System.Collections.Generic;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Json.JsonObjectSerializer;
using Ralnotro.Lannemex.Punchline.SearchEngine;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// File mode: asks the server to generate the account file (account/getAllObjects), polls its
    /// state (account/getFileState) until it is generated and downloads it; the campaign, group,
    /// keyword and creative file downloaders then read that file. The account itself still comes
    /// from account/getInfo, since the file holds no account row.
    /// </summary>
    class AccountFileDownloader : AccountDownloader, IEntityDownloader
    {
        /// <summary>
        /// 文件状态轮询间隔（毫秒）
        /// </summary>
        private const int POLL_INTERVAL = 1000;

        private string fileName;

        public AccountFileDownloader(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// 下载账户文件；campaignIDs 为 null 或空时下载整个账户
        /// </summary>
        public void Download(int accountKey, List<long> campaignIDs, string fileName, CancellationToken cancelToken)
        {
            AccessTokenInfo tokenInfo = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            AccountService accountService = (AccountService)this.service;
            string fileId = accountService.GetAllObjects(tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken, campaignIDs).GetString("fileId");

            FileStateInfo fileState = accountService.TryDownloadFile(tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken, fileId, fileName);
            while (fileState.GenerationState == GenerationStateType.Pending || fileState.GenerationState == GenerationStateType.Processing)
            {
                cancelToken.WaitHandle.WaitOne(POLL_INTERVAL);
                cancelToken.ThrowIfCancellationRequested();
                fileState = accountService.TryDownloadFile(tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken, fileId, fileName);
            }
            if (fileState.GenerationState != GenerationStateType.Success)
            {
                throw new InvalidOperationException(string.Format("Account file {0} was not generated", fileId));
            }
        }
    }
}
