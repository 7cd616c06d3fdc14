/*
 * Maps an entity type to a view model for the batch operation, building a fresh instance on each
 * call for the same four cases as the view factory.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;
using EntityType = Ralnotro.Lannemex.Punchline.Entities.EntityType;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class BatchOperationViewModelFactory
    {
        public static BatchOperationViewModel GetBatchOperationViewModel(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return new BatchCampaignOperationViewModel();
                case EntityType.AdGroup:
                    return new BatchAdGroupOperationViewModel();
                case EntityType.Keyword:
                    return new BatchKeywordOperationViewModel();
                case EntityType.Ad:
                    return new BatchAdOperationViewModel();
                default:
                    // Unlike the view factory, an unsupported value surfaces here as
                    // InvalidCastException, and that is the exception callers have to catch.
                    throw new InvalidCastException("不支持的类型!");
            }
        }
    }
}
