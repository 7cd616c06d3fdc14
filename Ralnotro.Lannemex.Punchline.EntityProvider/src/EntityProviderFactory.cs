/*
 * Maps an EntityType to a newly created provider for that type and throws ArgumentException naming
 * the value for any other type. Initialize is separate and runs Initialize on a new
 * EntityDataAccessCache.
 */
using System;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    public static class EntityProviderFactory
    {
        public static IEntityProvider GetEntityProvider(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    // Each call returns a new instance; no provider is cached or shared.
                    return new AccountEntityProvider();
                case EntityType.Campaign:
                    return new CampaignEntityProvider();
                case EntityType.AdGroup:
                    return new AdGroupEntityProvider();
                case EntityType.Ad:
                    return new AdEntityProvider();
                case EntityType.Keyword:
                    return new KeywordEntityProvider();
                // Any EntityType outside these five cases ends up here.
                default:
                    throw new ArgumentException(string.Format("{0} is invalid EntityType", entityType));
            }
        }

        public static void Initialize()
        {
            new EntityDataAccessCache().Initialize();
        }
    }
}
