/*
 * Builds the display objects for one page of keyword query results and links them to their ad
 * groups. When the query asked for the entity perspective with exactly the standard keyword
 * fields, each keyword comes from EntityObjectCache and is attached to its cached ad group.
 * Keywords whose group is not cached are collected by ad group key, and a second, asynchronous
 * AdGroup query fills in those links when it completes. Any other query shape produces unlinked
 * objects from EntityObjectGenerater. The result list is returned at once, before that ad group
 * query finishes.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Turns keyword query results into display objects, linking each keyword to its cached ad
    /// group or querying for the group (as AdQueryManager does for ads).
    /// </summary>
    public class KeywordQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Keyword; }
        }

        protected override DistributeQueryResult DealResult(EntityQuery.DistributeResultSet result)
        {
            DistributeQueryResult dqResult = new DistributeQueryResult();
            List<BaseEntityObject> cacheResult = new List<BaseEntityObject>();
            dqResult.EntityObjects = cacheResult;
            if (result == null)
            {
                return dqResult;
            }

            // Only results that carry exactly the standard entity fields go through the cache. A
            // different perspective or field list makes every entry a separately generated object.
            bool isMainPerspective = (result.QueryInfo != null
                && result.QueryInfo.PerspectiveType == PerspectiveType.Entity
                && result.QueryInfo.ReturnFieldNames != null
                && result.QueryInfo.ReturnFieldNames.DetailsEqual(QueryInfoProvider.GetEntityQueryProperties(result.QueryInfo.TargetType)));
            dqResult.TotalCount = result.TotalCount;

            // Maps an ad group key to the cached keywords whose group was missing from the cache;
            // the completion handler below keeps using it after this method returns.
            Dictionary<int, List<KeywordObject>> uninitedAdGroupKeys = new Dictionary<int, List<KeywordObject>>();

            foreach (var entry in result.Entries)
            {
                Keyword keyword = entry.Entity as Keyword;

                if (isMainPerspective)
                {
                    KeywordObject keywordObject = EntityObjectCache.ConvertFrom(keyword);
                    if (keywordObject != null)
                    {
                        // The metrics come from this result entry, so a cached object shows the
                        // latest query's numbers.
                        keywordObject.RefreshEntityStatisticMetrics(entry.EntityStatisticMetrics);

                        //尝试从缓存中获取关联结构信息
                        var group = EntityObjectCache.GetAdGroupObject(keyword.BelongedAdGroupKey);
                        if (group != null)
                        {
                            group.ChildKeywordObjects.Attach(keywordObject);
                            keywordObject.BelongedAdGroup = group;
                        }
                        else
                        {
                            List<KeywordObject> keywordObjects;
                            if (!uninitedAdGroupKeys.TryGetValue(keyword.BelongedAdGroupKey, out keywordObjects))
                            {
                                keywordObjects = new List<KeywordObject>();
                                uninitedAdGroupKeys[keyword.BelongedAdGroupKey] = keywordObjects;
                            }
                            // For example, keywords in uncached groups 7, 7 and 9 leave {7: [k1,
                            // k2], 9: [k3]}, so group 7 is requested only once.
                            keywordObjects.Add(keywordObject);
                        }

                        // Added whether or not its group is known yet, so the caller may see
                        // keywords whose BelongedAdGroup is still unset.
                        cacheResult.Add(keywordObject);
                    }
                }
                else
                {
                    // A new object not tied to the cache, so no ad group link is made for it.
                    var obj = EntityObjectGenerater.Generate(keyword);
                    if (obj != null)
                    {
                        cacheResult.Add(obj);
                        obj.RefreshEntityStatisticMetrics(entry.EntityStatisticMetrics);
                    }
                }
            }

            if (uninitedAdGroupKeys.Count > 0)
            {
                //需要关联adgroup
                var manager = EntityQueryManagerFactory.GetQueryManager(EntityType.AdGroup);
                // Runs when the ad group query completes, after DealResult has already returned.
                // Groups missing from that result leave their keywords unlinked.
                manager.QueryCompleted += (sender, e) =>
                {
                    foreach (var entity in e.Result.EntityObjects)
                    {
                        var adgroup = entity as AdGroupObject;
                        if (adgroup != null)
                        {
                            List<KeywordObject> keywordObjs;
                            if (uninitedAdGroupKeys.TryGetValue(adgroup.Key, out keywordObjs))
                            {
                                // All keywords of one group are attached inside a single
                                // BeginDefer scope, which ends when the using block is left.
                                using (adgroup.ChildKeywordObjects.BeginDefer())
                                {
                                    foreach (var keywordObj in keywordObjs)
                                    {
                                        keywordObj.BelongedAdGroup = adgroup;
                                        adgroup.ChildKeywordObjects.Attach(keywordObj);
                                    }
                                }
                            }
                        }
                    }
                };

                //build query
                var query = DistributeQueryBuilder.BuildQuery(EntityType.AdGroup, EntityType.AdGroup, uninitedAdGroupKeys.Keys);
                manager.Query(query, true);
            }
            return dqResult;
        }
    }
}
