using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// 从服务器获取数据到本地
    /// </summary>
    public interface IEntityDownloadCenter
    {

        /// <summary>
        /// 获取最新计划数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<Campaign> GetLastetCampaigns(int accountKey, CancellationToken cancelToken);

        /// <summary>
        /// 下载计划ID列表数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="campaignIDs"></param>
        /// <param name="option"></param>
        /// <param name="mode"></param>
        /// <param name="cancelToken"></param>
        void Download(int accountKey, IEnumerable<long> campaignIDs, DownloadOption option, DownloadMode mode, CancellationToken cancelToken);

        /// <summary>
        /// 批量下载账户单元/关键词/创意/URL
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="accountKey"></param>
        /// <param name="entityKeys"></param>
        /// <param name="option"></param>
        /// <param name="mode"></param>
        /// <param name="cancelToken"></param>
        void Download(EntityType entityType, int accountKey, IEnumerable<int> entityKeys, DownloadOption option, DownloadMode mode, CancellationToken cancelToken);

        /// <summary>
        /// Downloads every campaign of the account rather than a chosen list; option decides
        /// whether server or local data wins where both changed, and mode picks how the data is
        /// fetched.
        /// </summary>
        void DownloadAll(int accountKey, DownloadOption option, DownloadMode mode, CancellationToken cancelToken);

        /// <summary>
        /// 带密码的获取最新计划数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="password"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<Campaign> GetLastetCampaigns(int accountKey, string password, CancellationToken cancelToken);

        /// <summary>
        /// 带密码的获取计划ID列表数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="password"></param>
        /// <param name="campaignIDs"></param>
        /// <param name="option"></param>
        /// <param name="mode"></param>
        /// <param name="cancelToken"></param>
        void Download(int accountKey, string password, IEnumerable<long> campaignIDs, DownloadOption option, DownloadMode mode, CancellationToken cancelToken);

        /// <summary>
        /// 带密码的批量下载账户单元/关键词/创意/URL
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="accountKey"></param>
        /// <param name="password"></param>
        /// <param name="entityKeys"></param>
        /// <param name="option"></param>
        /// <param name="mode"></param>
        /// <param name="cancelToken"></param>
        void Download(EntityType entityType, int accountKey, string password, IEnumerable<int> entityKeys, DownloadOption option, DownloadMode mode, CancellationToken cancelToken);

        /// <summary>
        /// 带密码的下载账户所有数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="password"></param>
        /// <param name="option"></param>
        /// <param name="mode"></param>
        /// <param name="cancelToken"></param>
        void DownloadAll(int accountKey, string password, DownloadOption option, DownloadMode mode, CancellationToken cancelToken);

        /// <summary>
        /// 当前程序下载过程的消息处理
        /// </summary>
        event EventHandler<DownloadProcessingEventArgs> Downloading;
    }
}
