/*
 * Maps an entity type to a batch operation view, building a fresh instance on each call for
 * Campaign, AdGroup, Keyword or Ad.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;
using EntityType = Ralnotro.Lannemex.Punchline.Entities.EntityType;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class BatchOperationViewFactory
    {
        public static BatchOperationView GetBatchOperationView(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return new BatchCampaignOperationView();
                case EntityType.AdGroup:
                    return new BatchAdGroupOperationView();
                case EntityType.Keyword:
                    return new BatchKeywordOperationView();
                case EntityType.Ad:
                    return new BatchAdOperationView();
                default:
                    // Any other EntityType value fails here with InvalidOperationException, so
                    // callers never receive a null view.
                    throw new InvalidOperationException("不支持的类型!");
            }
        }

    }
}
