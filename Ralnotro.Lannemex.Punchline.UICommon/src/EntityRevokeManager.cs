/*
 * Sends the keys of a batch of entities to the entity provider's Revoke call on the worker thread
 * and relays its progress events. After completion, entities still marked LocalNew are evicted
 * from EntityObjectCache and AccountStructureChanged is broadcast; unlike the delete manager, the
 * query cache is left as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 复核解复核操作
    /// </summary>
    public class EntityRevokeManager : EntityOperationManager
    {
        /// <summary>
        /// Keeps the latest batch so OperateCompleted can inspect it; each DoOperate call replaces
        /// it.
        /// </summary>
        private IEnumerable<EntityBase> _entityBasesToBeRevoke;
        /// <summary>
        /// 执行撤销操作
        /// </summary>
        /// <param name="entityBases"></param>
        /// <param name="entityType"></param>
        /// <param name="asyncWorker"></param>
        /// <param name="args"></param>
        protected override void DoOperate(IEnumerable<EntityBase> entityBases, EntityType entityType, AsyncWorker asyncWorker, DoWorkEventArgs args)
        {
            this._entityBasesToBeRevoke = entityBases;
            IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(entityType);
            entityProvider.RevokeProcessing += new EventHandler<ProcessingEventArgs>(this.entityProvider_RevokeProcessing);

            // Only the keys are sent to the provider, and no value is assigned to args.Result
            // here.
            entityProvider.Revoke(entityBases.Select(p => p.Key).ToList(), asyncWorker.CancellationTokenSource.Token, false);
        }

        private void entityProvider_RevokeProcessing(object sender, ProcessingEventArgs e)
        {
            this.RaiseProcessingEvent(e);
        }

        /// <summary>
        /// 复核/解复核后将成功的实体从缓存表中删除
        /// </summary>
        protected override void OperateCompleted(ResultEventArgs args)
        {
            // The base completion runs first; the eviction loop then runs whether or not the
            // operation failed.
            base.OperateCompleted(args);
            if (this._entityBasesToBeRevoke != null)
            {
                foreach (var entityBase in this._entityBasesToBeRevoke)
                {
                    if (entityBase.SyncStatus == SyncStatusType.LocalNew)   //删除未发布实体
                    {
                        EntityObjectCache.Remove(entityBase.EntityType, entityBase.Key);
                    }
                }
            }
            // The structure-change message is sent after every completion, including when the
            // batch was null.
            CurrentContext.NotifyProvider.Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
        }
    }
}
