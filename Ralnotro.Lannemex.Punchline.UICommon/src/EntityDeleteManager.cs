/*
 * Deletes entities through the entity provider on a background worker, forwarding its progress
 * events and storing its Remove result as the worker result. Once the operation completes,
 * entities that were only local (SyncStatus LocalNew) are evicted from EntityObjectCache, the
 * query cache is cleared, and AccountStructureChanged is broadcast.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Entities;

using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 实体删除基类
    /// </summary>
    public class EntityDeleteManager : EntityOperationManager
    {
        /// <summary>
        /// Holds the batch from the latest DoOperate so OperateCompleted can inspect it later; each
        /// new run overwrites it.
        /// </summary>
        private IEnumerable<EntityBase> _entityBasesToBeDeleted;

        /// <summary>
        /// 执行删除操作
        /// </summary>
        /// <param name="entityBases"></param>
        /// <param name="entityType"></param>
        /// <param name="asyncWorker"></param>
        /// <param name="args"></param>
        protected override void DoOperate(IEnumerable<EntityBase> entityBases, EntityType entityType, AsyncWorker asyncWorker, DoWorkEventArgs args)
        {
            // Stored before calling the provider, so the batch is still available for cleanup if
            // Remove throws.
            this._entityBasesToBeDeleted = entityBases;
            IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(entityType);
            entityProvider.RemoveProcessing += new EventHandler<EntityProcessingEventArgs>(this.entityProvider_RemoveProcessing);

            // The provider's return value becomes the worker result reported to OperateCompleted.
            args.Result = entityProvider.Remove(entityBases, asyncWorker.CancellationTokenSource.Token);
        }

        /// <summary>
        /// 删除后将未发布的实体从缓存表中删除
        /// </summary>
        protected override void OperateCompleted(ResultEventArgs args)
        {
            // The base completion runs first, and the local cleanup follows whether or not the
            // operation reported an error.
            base.OperateCompleted(args);
            // Null if completion runs before any DoOperate call.
            if (this._entityBasesToBeDeleted != null)
            {
                foreach (var entityBase in this._entityBasesToBeDeleted)
                {
                    if (entityBase.SyncStatus == SyncStatusType.LocalNew)   //删除未发布实体
                    {
                        EntityObjectCache.Remove(entityBase.EntityType, entityBase.Key);
                    }
                }
            }

            // Clears the query cache and broadcasts the structure change after every completion,
            // even when nothing was evicted.
            DistributeQueryCache.Clear();
            CurrentContext.NotifyProvider.Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
        }

        private void entityProvider_RemoveProcessing(object sender, EntityProcessingEventArgs e)
        {
            this.RaiseProcessingEvent(e);
        }
    }
}
