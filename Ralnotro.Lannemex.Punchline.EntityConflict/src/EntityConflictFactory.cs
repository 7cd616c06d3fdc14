/*
 * Maps an EntityType to a new conflict handler for that level, from Account down to Keyword.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityConflict
{
    public static class EntityConflictFactory
    {
        public static IEntityConflict GetEntityConflict(EntityType entityType)
        {
            switch (entityType)
            {
                // A new instance is returned on every call, and nothing is cached.
                case EntityType.Account:return new AccountEntityConflict();
                case EntityType.Campaign:return new CampaignEntityConflict();
                case EntityType.AdGroup:return new AdGroupEntityConflict();
                case EntityType.Ad:return new AdEntityConflict();
                case EntityType.Keyword:return new KeywordEntityConflict();
                // Any other value, including an undefined cast integer, throws ArgumentException
                // naming the value.
                default:
                    throw new ArgumentException(string.Format("{0} is invalid EntityType",entityType));
                    
            }
        }

    }
}
