using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// 同步实体到服务器
    /// </summary>
    public interface IEntityUploadCenter
    {

        /// <summary>
        /// 根据本地拥有父ID，上传账户单元/关键词/创意
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="sourceType"></param>
        /// <param name="sourceKeys"></param>
        /// <param name="cancelToken"></param>
        void Upload(int accountKey, EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken);

        /// <summary>
        /// 按类型上传账户实体数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="entityType"></param>
        /// <param name="cancelToken"></param>
        void Upload(int accountKey, EntityType entityType, CancellationToken cancelToken);

        /// <summary>
        /// 上传所有账户实体数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="cancelToken"></param>
        void Upload(int accountKey, CancellationToken cancelToken);

        /// <summary>
        ///  带密码的，根据本地拥有父ID，上传账户单元/关键词/创意
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="password"></param>
        /// <param name="sourceType"></param>
        /// <param name="sourceKeys"></param>
        /// <param name="cancelToken"></param>
        void Upload(int accountKey, string password, EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken);

        /// <summary>
        /// 带密码的，按类型上传账户实体数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="password"></param>
        /// <param name="entityType"></param>
        /// <param name="cancelToken"></param>
        void Upload(int accountKey, string password, EntityType entityType, CancellationToken cancelToken);

        /// <summary>
        /// 带密码的，上传所有账户实体数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="password"></param>
        /// <param name="cancelToken"></param>
        void Upload(int accountKey, string password, CancellationToken cancelToken);

        /// <summary>
        /// 当前程序上传过程的消息处理
        /// </summary>
        event EventHandler<UploadProcessingEventArgs> Uploading;
    }
}
