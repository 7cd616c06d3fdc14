using Ralnotro.Lannemex.Punchline.Entities;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// 实体从本地上传到服务器底层接口
    /// </summary>
    public interface IEntityUploader
    {

        /// <summary>
        /// Names of fields that upload validation skips; the spelling of the member name is part of
        /// the contract, so implementers must match it exactly.
        /// </summary>
        List<string> IgnoreValidateFileds { get; }

        /// <summary>
        /// 批量读取需要同步的实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entityType"></param>
        /// <param name="entityKeys"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<IEntity> GetEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, CancellationToken cancelToken);

        /// <summary>
        /// 根据父ID读取需要同步的实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="sourceType"></param>
        /// <param name="entityKeys"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<IEntity> GetUploadEntitiesByParent(int accountKey, EntityType sourceType, IEnumerable<int> entityKeys, CancellationToken cancelToken);

        /// <summary>
        /// 批量添加实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entities"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<long> Add(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken);

        /// <summary>
        /// 批量编辑实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entities"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<long> Edit(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken);

        /// <summary>
        /// 批量删除实体
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="ids"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        List<long> Remove(int accountKey, IEnumerable<long> ids, CancellationToken cancelToken);

        /// <summary>
        /// Checks that each entity's parent reference is usable before Add or Edit sends it, so
        /// children are not uploaded under a parent the server does not know.
        /// </summary>
        void ValidateParentID(IEnumerable<IEntity> entities);

        /// <summary>
        /// Same meaning as on the downloader: null when the server gave no quota figure after the
        /// last call.
        /// </summary>
        long? RemainedQuota { get; }
    }
}
