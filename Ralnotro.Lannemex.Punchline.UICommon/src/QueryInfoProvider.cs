/*
 * Maps an entity type to the name lists from FieldMetadata that queries are built with: full query
 * properties, conflict query properties and full query statistics. Each lookup supports Account,
 * Campaign, AdGroup, Keyword and Ad, and throws InvalidCastException for any other type, such as
 * ApplicationContext.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class QueryInfoProvider
    {
        /// <summary>
        /// Supplies ReturnFieldNames in DistributeQueryBuilder. AccountQueryManager compares a
        /// result's return fields against this list to decide whether cached account objects can be
        /// reused, so changing a list here also changes that decision.
        /// </summary>
        public static List<string> GetEntityQueryProperties(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return FieldMetadata.AccountFullQueryProperties.ToList();
                case EntityType.Campaign:
                    return FieldMetadata.CampaignFullQueryProperties.ToList();
                case EntityType.AdGroup:
                    return FieldMetadata.AdGroupFullQueryProperties.ToList();
                case EntityType.Keyword:
                    return FieldMetadata.KeywordFullQueryProperties.ToList();
                case EntityType.Ad:
                    return FieldMetadata.AdFullQueryProperties.ToList();
                default:
                    // An unsupported type fails here instead of producing a query with no fields,
                    // so with DistributeQueryBuilder the error surfaces when the query is built.
                    throw new System.InvalidCastException("不支持的类型!");
            }
        }

        /// <summary>
        /// Same type switch as GetEntityQueryProperties, over the conflict property lists of
        /// FieldMetadata.
        /// </summary>
        public static List<string> GetEntityConflictQueryProperties(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return FieldMetadata.AccountConflictQueryProperties.ToList();
                case EntityType.Campaign:
                    return FieldMetadata.CampaignConflictQueryProperties.ToList();
                case EntityType.AdGroup:
                    return FieldMetadata.AdGroupConflictQueryProperties.ToList();
                case EntityType.Keyword:
                    return FieldMetadata.KeywordConflictQueryProperties.ToList();
                case EntityType.Ad:
                    // Like the other cases this returns a copy, so callers that modify the
                    // result leave the metadata untouched.
                    return FieldMetadata.AdConflictQueryProperties.ToList();
                default:
                    throw new System.InvalidCastException("不支持的类型!");
            }
        }

        /// <summary>
        /// Supplies StatisticNames for every query DistributeQueryBuilder builds, so a target type
        /// missing from this switch cannot be queried through that builder.
        /// </summary>
        public static List<string> GetEntityQueryStatistics(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return FieldMetadata.AccountFullQueryStatistics.ToList();
                case EntityType.Campaign:
                    return FieldMetadata.CampaignFullQueryStatistics.ToList();
                case EntityType.AdGroup:
                    return FieldMetadata.AdGroupFullQueryStatistics.ToList();
                case EntityType.Keyword:
                    return FieldMetadata.KeywordFullQueryStatistics.ToList();
                case EntityType.Ad:
                    // Returned as a copy, as above; changes by a caller leave the shared Ad
                    // statistics list untouched.
                    return FieldMetadata.AdFullQueryStatistics.ToList();
                default:
                    throw new System.InvalidCastException("不支持的类型!");
            }
        }
    }
}
