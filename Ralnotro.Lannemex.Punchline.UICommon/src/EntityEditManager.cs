/*
 * Sends edits for a batch of entities to the entity provider for their type, on the worker thread
 * passed in. The provider's Edit result becomes the worker result, and its edit progress events
 * are relayed through RaiseProcessingEvent; completion is handled entirely by the base class.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Entities;

using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// EditQueryManage
    /// </summary>
    public class EntityEditManager : EntityOperationManager
    {
        /// <summary>
        /// 执行编辑操作
        /// </summary>
        /// <param name="entityBases"></param>
        /// <param name="entityType"></param>
        /// <param name="asyncWorker"></param>
        /// <param name="args"></param>
        protected override void DoOperate(IEnumerable<EntityBase> entityBases, EntityType entityType, AsyncWorker asyncWorker, DoWorkEventArgs args)
        {
            IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(entityType);
            // Progress events from the provider reach this manager's listeners through the handler
            // below.
            entityProvider.EditProcessing += new EventHandler<EntityProcessingEventArgs>(this.entityProvider_EditProcessing);

            // The worker's cancellation token lets a cancelled worker stop the edit, and the
            // return value becomes the worker result.
            args.Result = entityProvider.Edit(entityBases, asyncWorker.CancellationTokenSource.Token);
        }

        private void entityProvider_EditProcessing(object sender, EntityProcessingEventArgs e)
        {
            this.RaiseProcessingEvent(e);
        }
    }
}
