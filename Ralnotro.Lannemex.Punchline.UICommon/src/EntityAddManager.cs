/*
 * Runs the add step for its base class: the batch's entity type picks a provider from the factory,
 * and the provider's Add, given the worker's cancellation token, supplies the worker result that
 * the base class reports.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class EntityAddManager : EntityOperationManager
    {
        protected override void DoOperate(IEnumerable<EntityBase> entityBases, EntityType entityType, AsyncWorker asyncWorker, DoWorkEventArgs args)
        {
            var provider = EntityProviderFactory.GetEntityProvider(entityType);
            // Subscribed before Add so that progress the provider raises while adding reaches this
            // manager's Processing subscribers.
            provider.AddProcessing += entityProvider_AddProcessing;
            args.Result = provider.Add(entityBases,asyncWorker.CancellationTokenSource.Token);
        }

        void entityProvider_AddProcessing(object sender, ProcessingEventArgs e)
        {
            RaiseProcessingEvent(e);
        }
    }
}
