/*
 * Answers an entity query with ad groups from the in-memory list, filtered by the query's source
 * type. Root returns all groups; the other types keep groups whose owning account, owning campaign
 * or own key is among the query's entity keys. Each branch records TotalCount from the filtered
 * set before taking the page. Each paged group becomes an entry with empty metric dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public class AdGroupQueryAgent : BaseQueryAgent
    {
        public override IEntityResultSet Query(EntityQuery query)
        {
            var result = new DistributeResultSet();
            result.QueryInfo = query;
            result.Entries = new List<IDistributeEntry>();

            var adgroups = EntityListProvider.GetAdGroups();
            var adgroupsToQuery = new List<AdGroup>();
            var start = query.PageInfo == null ? 0 : query.PageInfo.Start;
            // The defaults match the account agent: with no PageInfo, the page starts at the
            // beginning and has no upper limit.
            var count = query.PageInfo == null ? int.MaxValue : query.PageInfo.Count;

            switch (query.SourceType)
            {
                case EntityType.Root:
                    adgroupsToQuery = adgroups;
                    result.TotalCount = adgroupsToQuery.Count();
                    adgroups = adgroupsToQuery.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Account:
                    // Account keys run from 1 to 3 in the mock data, so EntityKeys {1} matches the
                    // 200 groups under the ten campaigns of Account 1.
                    adgroupsToQuery = adgroups.Where(p => query.EntityKeys.Contains(p.BelongedAccountKey)).ToList();
                    result.TotalCount = adgroupsToQuery.Count();
                    adgroups = adgroupsToQuery.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Campaign:
                    // Campaign keys start at 0, so key 0 matches ad groups 0 to 19.
                    adgroupsToQuery = adgroups.Where(p => query.EntityKeys.Contains(p.BelongedCampaignKey)).ToList();
                    result.TotalCount = adgroupsToQuery.Count();
                    adgroups = adgroupsToQuery.Skip(start).Take(count).ToList();
                    break;
                case EntityType.AdGroup:
                    adgroupsToQuery = adgroups.Where(p => query.EntityKeys.Contains(p.Key)).ToList();
                    result.TotalCount = adgroupsToQuery.Count();
                    adgroups = adgroupsToQuery.Skip(start).Take(count).ToList();
                    break;
                default:
                    // Any other source type ends the query with an exception rather than an empty
                    // result.
                    throw new InvalidOperationException("不支持的类型!");
            }

            foreach (var adgroup in adgroups)
            {
                var entry = new DistributeEntry();
                entry.Entity = adgroup;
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
