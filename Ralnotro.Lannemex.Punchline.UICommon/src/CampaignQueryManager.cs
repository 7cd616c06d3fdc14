/*
 * Turns a distributed query result for campaigns into campaign objects and links each one to its
 * owning account. Some results use the entity perspective with the standard field set. For those,
 * campaigns come through EntityObjectCache, and a cached account is linked both ways at once.
 * Campaigns whose account is not cached are grouped by account key and linked when a single
 * follow-up account query completes. All other results are built by EntityObjectGenerater without
 * links.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CampaignQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Campaign; }
        }

        /// <summary>
        /// A null input returns an empty list and a zero TotalCount. Otherwise the list holds one
        /// object for each entry that converted to non-null.
        /// </summary>
        protected override DistributeQueryResult DealResult(EntityQuery.DistributeResultSet result)
        {
            DistributeQueryResult dqResult = new DistributeQueryResult();
            List<BaseEntityObject> cacheResult = new List<BaseEntityObject>();
            dqResult.EntityObjects = cacheResult;
            if (result == null)
            {
                return dqResult;
            }

            bool isMainPerspective = (result.QueryInfo != null
                && result.QueryInfo.PerspectiveType == PerspectiveType.Entity
                && result.QueryInfo.ReturnFieldNames != null
                && result.QueryInfo.ReturnFieldNames.DetailsEqual(QueryInfoProvider.GetEntityQueryProperties(result.QueryInfo.TargetType)));
            dqResult.TotalCount = result.TotalCount;

            // Each account key maps to every campaign in this result that waits on that account,
            // so the follow-up query asks for each missing account only once.
            Dictionary<int, List<CampaignObject>> uninitedAccountKeys = new Dictionary<int, List<CampaignObject>>();

            foreach (var entry in result.Entries)
            {
                Campaign campaign = entry.Entity as Campaign;

                if (isMainPerspective)
                {
                    CampaignObject campObj = EntityObjectCache.ConvertFrom(campaign);
                    if (campObj != null)
                    {
                        campObj.RefreshEntityStatisticMetrics(entry.EntityStatisticMetrics);

                        //尝试从缓存中获取关联结构信息
                        var account = EntityObjectCache.GetAccountObject(campaign.BelongedAccountKey);
                        if (account != null)
                        {
                            // Attaching to ChildEntityObjects and setting BelongedAccount together
                            // keep the link in both directions.
                            account.ChildEntityObjects.Attach(campObj);
                            campObj.BelongedAccount = account;
                        }
                        else
                        {
                            List<CampaignObject> campObjs;
                            if (!uninitedAccountKeys.TryGetValue(campaign.BelongedAccountKey, out campObjs))
                            {
                                campObjs = new List<CampaignObject>();
                                uninitedAccountKeys[campaign.BelongedAccountKey] = campObjs;
                            }
                            campObjs.Add(campObj);
                        }
                        cacheResult.Add(campObj);
                    }
                }
                else
                {
                    var obj = EntityObjectGenerater.Generate(campaign);
                    if (obj != null)
                    {
                        cacheResult.Add(obj);
                        obj.RefreshEntityStatisticMetrics(entry.EntityStatisticMetrics);
                    }
                }
            }


            if (uninitedAccountKeys.Count > 0)
            {
                //需要关联account
                var manager = EntityQueryManagerFactory.GetQueryManager(EntityType.Account);

                // The handler is added before Query runs, so an early completion is still handled.
                // For each returned account whose key was queued, it links that account's
                // campaigns inside one BeginDefer scope.
                manager.QueryCompleted += (sender, e) =>
                {
                    var entities = e.Result.EntityObjects;

                    foreach (var entity in entities)
                    {
                        var account = entity as AccountObject;
                        if (account != null)
                        {
                            List<CampaignObject> campObjs;
                            if (uninitedAccountKeys.TryGetValue(account.Key, out campObjs))
                            {
                                using (account.ChildEntityObjects.BeginDefer())
                                {
                                    foreach (var campObj in campObjs)
                                    {
                                        account.ChildEntityObjects.Attach(campObj);
                                        campObj.BelongedAccount = account;
                                    }
                                }
                            }
                        }
                    }
                };

                //构建query
                var query = DistributeQueryBuilder.BuildQuery(EntityType.Account, EntityType.Account, uninitedAccountKeys.Keys);
                manager.Query(query, true);
            }

            return dqResult;
        }
    }
}
