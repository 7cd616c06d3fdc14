/*
 * Maps a target EntityType to a new query agent on each call, with no caching or shared instance.
 * User, and any value without a case, throws InvalidOperationException, so callers must pick one
 * of the five listed entity types.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public static class QueryAgentFactory
    {
        public static BaseQueryAgent GetQueryAgent(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountQueryAgent();
                case EntityType.Campaign:
                    return new CampaignQueryAgent();
                case EntityType.AdGroup:
                    return new AdGroupQueryAgent();
                case EntityType.Keyword:
                    return new KeywordQueryAgent();
                case EntityType.Ad:
                    return new AdQueryAgent();
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }
        }
    }
}
