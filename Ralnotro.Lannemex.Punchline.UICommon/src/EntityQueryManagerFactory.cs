/*
 * Maps an entity type to a new query manager, either the regular or the conflict variant, for five
 * supported types.
 */
using System;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class EntityQueryManagerFactory
    {
        /// <summary>
        /// Each call creates a new manager, so a handler a caller subscribes to QueryCompleted
        /// stays on that one instance and never piles up on a shared object.
        /// </summary>
        public static DistributeQueryManager GetQueryManager(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountQueryManager();
                case EntityType.Campaign:
                    return new CampaignQueryManager();
                case EntityType.AdGroup:
                    return new AdGroupQueryManager();
                case EntityType.Keyword:
                    return new KeywordQueryManager();
                case EntityType.Ad:
                    return new AdQueryManager();
            }
            // Any entity type outside these five cases throws InvalidOperationException instead of
            // returning null.
            throw new InvalidOperationException("不支持的类型!");
        }

        public static DistributeQueryManager GetConflictQueryManager(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountConflictQueryManager();
                case EntityType.Campaign:
                    return new CampaignConflictQueryManager();
                case EntityType.AdGroup:
                    return new AdGroupConflictQueryManager();
                case EntityType.Keyword:
                    return new KeywordConflictQueryManager();
                case EntityType.Ad:
                    return new AdConflictQueryManager();
            }
            throw new InvalidOperationException("不支持的类型!");
        }
    }
}
