/*
 * Answers an entity query for ads from the list EntityListProvider.GetAds returns, narrowing that
 * list by the query's source level and then paging it. SourceType picks which key on each ad is
 * compared with query.EntityKeys. User applies no key. Account, Campaign and AdGroup use the ad's
 * owning account, campaign or ad group. Ad uses the ad's own Key. TotalCount is taken from the
 * filtered list before paging. Each paged ad is wrapped in a DistributeEntry whose metric
 * dictionaries start empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public class AdQueryAgent : BaseQueryAgent
    {
        public override IEntityResultSet Query(EntityQuery query)
        {
            var result = new DistributeResultSet(); //测试数据统一用DistributeResultSet
            result.QueryInfo = query;
            result.Entries = new List<IDistributeEntry>();


            var list = EntityListProvider.GetAds();

            var filteredItems = new List<Ad>();

            // Without PageInfo the whole filtered list is returned, because a start of 0 and a
            // count of int.MaxValue let Skip and Take pass everything through.
            int start = query.PageInfo == null ? 0 : query.PageInfo.Start;

            int count = query.PageInfo == null ? int.MaxValue : query.PageInfo.Count;

            switch (query.SourceType)
            {
                // User applies no key filter, so TotalCount is the size of the full ad list.
                case EntityType.User:
                    var accountEntities = list;
                    result.TotalCount = accountEntities.Count();
                    filteredItems = accountEntities.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Account:
                    var campaignEntities = list;
                    // An ad appears at most once however often its key is repeated in EntityKeys.
                    // A null EntityKeys makes this filter throw as soon as the list has any item.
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
                    var adItems = metricEntities.Where(p => query.EntityKeys.Contains(p.BelongedAdGroupKey)).ToList();
                    result.TotalCount = adItems.Count();
                    filteredItems = adItems.Skip(start).Take(count).ToList();
                    break;
                case EntityType.Ad:
                    var keywordEntities = list;
                    var keywords = keywordEntities.Where(p => query.EntityKeys.Contains(p.Key)).ToList();
                    result.TotalCount = keywords.Count();
                    filteredItems = keywords.Skip(start).Take(count).ToList();
                    break;
                default:
                    // Any other SourceType, Keyword included, is rejected here.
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
