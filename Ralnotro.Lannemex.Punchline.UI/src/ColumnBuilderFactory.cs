/*
 * Maps each of the five supported entity types to the Instance of its column builder, and throws
 * InvalidOperationException for any other EntityType value.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class ColumnBuilderFactory
    {
        public static BaseColumnBuilder GetColumnBuider(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return AccountColumnBuilder.Instance;
                case EntityType.Campaign:
                    return CampaignColumnBuilder.Instance;
                case EntityType.AdGroup:
                    return AdGroupColumnBuilder.Instance;
                case EntityType.Keyword:
                    return KeywordColumnBuilder.Instance;
                case EntityType.Ad:
                    return AdColumnBuilder.Instance;
                // Unlisted types throw rather than return null, so callers never get a builder
                // without an entity type.
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }
        }
    }
}
