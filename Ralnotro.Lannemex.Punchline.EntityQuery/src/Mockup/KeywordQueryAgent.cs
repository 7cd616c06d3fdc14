/*
 * Answers an entity query for keywords from EntityListProvider.GetKeywords, keeping only keywords
 * that belong to the requested source entities and returning one page of them. The switch on
 * SourceType decides which key on each keyword is tested against query.EntityKeys, ranging from no
 * key for User down to the keyword's own Key. Ad and any other level throw. Counting happens on
 * the filtered list before Skip and Take, so TotalCount reports all matches while Entries holds
 * just the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public class KeywordQueryAgent : BaseQueryAgent
    {
        public override IEntityResultSet Query(EntityQuery query)
        {
            var result = new DistributeResultSet(); //测试数据统一用DistributeResultSet
            result.QueryInfo = query;
            result.Entries = new List<IDistributeEntry>();

            var list = EntityListProvider.GetKeywords();

            var filteredItems = new List<Keyword>();

            // A start past the end of the list, or a count of zero or less, leaves Entries empty
            // while TotalCount still reports every match.
            int start = query.PageInfo == null ? 0 : query.PageInfo.Start;

            int count = query.PageInfo == null ? int.MaxValue : query.PageInfo.Count;

            switch (query.SourceType)
            {

                case EntityType.User:
                    var accountEntities = list;
                    result.TotalCount = accountEntities.Count();
                    filteredItems = accountEntities.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Account:
                    var campaignEntities = list;
                    var campaigns = campaignEntities.Where(p => query.EntityKeys.Contains(p.BelongedAccountKey)).ToList();
                    result.TotalCount = campaigns.Count();
                    filteredItems = campaigns.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Campaign:
                    var adgroupEntities = list;
                    var adgroups = adgroupEntities.Where(p => query.EntityKeys.Contains(p.BelongedCampaignKey)).ToList();
                    result.TotalCount = adgroups.Count();
                    filteredItems = adgroups.Skip(start).Take(count).ToList();
                    break;
                case EntityType.AdGroup:
                    var metricEntities = list;
                    // This case matches on BelongedAdGroupKey. Keys for ad groups A and B return
                    // the keywords of both groups, each listed once, in the provider's order.
                    var adItems = metricEntities.Where(p => query.EntityKeys.Contains(p.BelongedAdGroupKey)).ToList();
                    result.TotalCount = adItems.Count();
                    filteredItems = adItems.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Keyword:
                    var keywrodEntities = list;
                    var keywords = keywrodEntities.Where(p => query.EntityKeys.Contains(p.Key)).ToList();
                    result.TotalCount = keywords.Count();
                    filteredItems = keywords.Skip(start).Take(count).ToList();
                    break;
                default:
                    // Ad is not a supported source here and throws like any unknown level.
                    throw new InvalidOperationException("不支持的类型!");
            }

            foreach (var x in filteredItems)
            {
                var entry = new DistributeEntry();
                // No metrics are computed here. Every entry gets new, empty dictionaries, so
                // readers find no values rather than null.
                entry.Entity = x;
                entry.EntityStatisticMetrics = new Dictionary<string, double>();
                entry.EntityCostStatisticMetrics = new Dictionary<int, double>();
                entry.EntityConvertionStatisticMetrics = new Dictionary<int, double>();
                entry.EntityKPIStatisticMetrics = new Dictionary<int, double>();
                result.Entries.Add(entry);
            }
            return result;
        }
    }
}
