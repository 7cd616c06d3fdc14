/*
 * Maps each of the five exportable entity types to a new instance of its query class and throws
 * for any other value.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public static class ExportEntityQueryFactory
    {
        public static BaseExportEntityQuery GetExportEntityQuery(EntityType entityType)
        {
            // A new query object is returned on every call, so exports share no query state.
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountExportQuery();
                case EntityType.Campaign:
                    return new CampaignExportQuery();
                case EntityType.AdGroup:
                    return new AdGroupExportQuery();
                case EntityType.Keyword:
                    return new KeywordExportQuery();
                case EntityType.Ad:
                    return new AdExportQuery();
                // Any other value writes a debug message before throwing
                // InvalidOperationException.
                default:
                    System.Diagnostics.Debug.WriteLine("未处理的类型!");
                    throw new System.InvalidOperationException("未处理的类型!");
            }
        }
    }
}
