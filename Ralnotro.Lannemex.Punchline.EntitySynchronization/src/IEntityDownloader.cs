using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// 实体从服务器下载数据底层接口
    /// </summary>
    public interface IEntityDownloader
    {
        /// <summary>
        /// 根据父ID获取子ID
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="parentID"></param>
        /// <param name="cancelToken"></param>
        /// <param name="fromTime"></param>
        /// <returns></returns>
        List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null);

        /// <summary>
        /// 下载服务器实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entityIDs"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken);

        /// <summary>
        /// 获取可编辑字段
        /// </summary>
        /// <returns></returns>
        List<string> GetEditFileds();

        /// <summary>
        /// 检查是否有下级本地变化
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="sourceKeys"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        Dictionary<int, bool> CheckSubLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken);

        /// <summary>
        /// 读取本地未修改的实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entityIDs"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<IEntity> GetLocalEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken);

        /// <summary>
        /// 根据修改标志读取同步本地实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entityNames"></param>
        /// <param name="status"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<IEntity> GetLocalEntities(int accountKey, IEnumerable<string> entityNames, SyncStatusType status, CancellationToken cancelToken);

        /// <summary>
        /// 读取本地修改过的实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entityIDs"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<IEntity> GetLocalChangedEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken);

        /// <summary>
        /// 读取备份表的实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entityIDs"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<IEntity> GetLocalBackupEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken);

        /// <summary>
        /// 计算下载场景的数据版本
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="parentIDs"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken);

        /// <summary>
        /// 根据SyncStatus读取实体ID
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="cancelToken"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        List<long> GetEntityIDsBySyncStatus(int accountKey, CancellationToken cancelToken, SyncStatusType status);

        /// <summary>
        /// Nullable because the server may not report a remaining quota; null means unknown, not
        /// zero.
        /// </summary>
        long? RemainedQuota { get; }
    }
}
