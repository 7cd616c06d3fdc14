/*
 * Answers an entity query for campaigns from EntityListProvider.GetCampaigns, filtering by the
 * query's source level and paging the result. User returns every campaign. Account keeps campaigns
 * whose BelongedAccountKey is in query.EntityKeys. Campaign matches each campaign's own Key. Every
 * other level throws. Each paged campaign becomes a DistributeEntry with empty metric
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public class CampaignQueryAgent : BaseQueryAgent
    {
        public override IEntityResultSet Query(EntityQuery query)
        {
            var result = new DistributeResultSet(); //测试数据统一用DistributeResultSet
            result.QueryInfo = query;
            result.Entries = new List<IDistributeEntry>();


            var list = EntityListProvider.GetCampaigns();

            var filteredItems = new List<Campaign>();

            int start = query.PageInfo == null ? 0 : query.PageInfo.Start;

            int count = query.PageInfo == null ? int.MaxValue : query.PageInfo.Count;

            switch (query.SourceType)
            {
                case EntityType.User:
                    var accountEntities = list;
                    result.TotalCount = accountEntities.Count();
                    // Paging reads from list, which is the same sequence that was just counted, so
                    // TotalCount and the page agree.
                    filteredItems = list.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Account:
                    var campaignEntities = list;
                    var campaigns = campaignEntities.Where(p => query.EntityKeys.Contains(p.BelongedAccountKey)).ToList();
                    // TotalCount counts matches before paging: with 25 matches, start 20 and count
                    // 10, TotalCount is 25 and five entries are returned.
                    result.TotalCount = campaigns.Count();
                    filteredItems = campaigns.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Campaign:
                    var metricEntities = list;
                    var keywrods = metricEntities.Where(p => query.EntityKeys.Contains(p.Key)).ToList();
                    result.TotalCount = keywrods.Count();
                    filteredItems = keywrods.Skip(start).Take(count).ToList();
                    break;
                // Any SourceType other than User, Account or Campaign, AdGroup included, ends here
                // with an InvalidOperationException.
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }

            foreach (var x in filteredItems)
            {
                var entry = new DistributeEntry();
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
