/*
 * Turns a distributed query result for ads into ad objects and links each one to its ad group.
 * Some results use the entity perspective with the standard field set. For those, ads come through
 * EntityObjectCache and their ad group is looked up in the same cache. Ads whose group is not
 * cached are queued by ad group key. A single ad group query is then sent through a fresh manager,
 * and its completion handler links the queued ads. All other results are built with
 * EntityObjectGenerater and get no links.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.Ad; }
        }

        /// <summary>
        /// A null input returns an empty, non-null list and a TotalCount of zero. Otherwise the
        /// list holds one object for each entry that converted to non-null, in entry order.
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

            // Chooses the cached path only for an Entity perspective whose returned field names
            // equal, by DetailsEqual, the list QueryInfoProvider gives for the query's target
            // type. A missing QueryInfo or field list falls through to the generator path.
            bool isMainPerspective = (result.QueryInfo != null
                && result.QueryInfo.PerspectiveType == PerspectiveType.Entity
                && result.QueryInfo.ReturnFieldNames != null
                && result.QueryInfo.ReturnFieldNames.DetailsEqual(QueryInfoProvider.GetEntityQueryProperties(result.QueryInfo.TargetType)));
            dqResult.TotalCount = result.TotalCount;

            Dictionary<int, List<AdObject>> uninitedAccountKeys = new Dictionary<int, List<AdObject>>();
            Dictionary<int, List<AdObject>> uninitedCampaignKeys = new Dictionary<int, List<AdObject>>();
            // Keyed by ad group key. For example, five ads under an uncached group 12 become one
            // key with five entries, and group 12 is requested once.
            Dictionary<int, List<AdObject>> uninitedAdGroupKeys = new Dictionary<int, List<AdObject>>();

            foreach (var entry in result.Entries)
            {
                Ad ad = entry.Entity as Ad;

                if (isMainPerspective)
                {
                    AdObject adObject = EntityObjectCache.ConvertFrom(ad);
                    if (adObject != null)
                    {
                        adObject.RefreshEntityStatisticMetrics(entry.EntityStatisticMetrics);

                        //尝试从缓存中获取关联结构信息
                        var group = EntityObjectCache.GetAdGroupObject(ad.BelongedAdGroupKey);
                        // The group link is two-way: the ad is attached to the group's
                        // ChildAdObjects and also points back through BelongedAdGroup.
                        if (group != null)
                        {
                            group.ChildAdObjects.Attach(adObject);
                            adObject.BelongedAdGroup = group;
                        }
                        else
                        {
                            List<AdObject> adObjects;
                            if (!uninitedAdGroupKeys.TryGetValue(ad.BelongedAdGroupKey, out adObjects))
                            {
                                adObjects = new List<AdObject>();
                                uninitedAdGroupKeys[ad.BelongedAdGroupKey] = adObjects;
                            }
                            adObjects.Add(adObject);
                        }

                        // Entries that ConvertFrom turns into null are dropped here, while
                        // TotalCount still reflects the full result.
                        cacheResult.Add(adObject);
                    }
                }
                else
                {
                    // Off the main perspective, the generator builds the object and no parent
                    // lookup is done, so these ads are never queued for a follow-up query.
                    var obj = EntityObjectGenerater.Generate(ad);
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
                manager.QueryCompleted += (sender, e) =>
                {
                    var entities = e.Result.EntityObjects;

                    foreach (var entity in entities)
                    {
                        var account = entity as AccountObject;
                        if (account != null)
                        {
                            List<AdObject> adobjects;
                            if (uninitedAccountKeys.TryGetValue(account.Key, out adobjects))
                            {
                                foreach (var adobject in adobjects)
                                {
                                    adobject.BelongedAccount = account;
                                }
                            }
                        }
                    }
                };

                //build query
                var query = DistributeQueryBuilder.BuildQuery(EntityType.Account, EntityType.Account, uninitedAccountKeys.Keys);
                manager.Query(query, true);
            }

            if (uninitedCampaignKeys.Count > 0)
            {
                //需要关联campaign
                var manager = EntityQueryManagerFactory.GetQueryManager(EntityType.Campaign);
                manager.QueryCompleted += (sender, e) =>
                {
                    var entities = e.Result.EntityObjects;

                    foreach (var entity in entities)
                    {
                        var campaign = entity as CampaignObject;
                        if (campaign != null)
                        {
                            List<AdObject> adobjects;
                            if (uninitedCampaignKeys.TryGetValue(campaign.Key, out adobjects))
                            {
                                foreach (var adobject in adobjects)
                                {
                                    adobject.BelongedCampaign = campaign;
                                }
                            }
                        }
                    }
                };

                //build query
                var query = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, EntityType.Campaign, uninitedCampaignKeys.Keys);
                manager.Query(query, true);
            }


            // Runs only when some ad group was missing from the cache. All of the missing keys go
            // into one ad group query built by DistributeQueryBuilder.
            if (uninitedAdGroupKeys.Count > 0)
            {
                //需要关联adgroup
                var manager = EntityQueryManagerFactory.GetQueryManager(EntityType.AdGroup);
                // Subscribed before Query is called, so a completion raised during that call is
                // not missed. The closure keeps uninitedAdGroupKeys alive until the handler runs.
                manager.QueryCompleted += (sender, e) =>
                {
                    var entities = e.Result.EntityObjects;

                    foreach (var entity in entities)
                    {
                        var adgroup = entity as AdGroupObject;
                        if (adgroup != null)
                        {
                            List<AdObject> adObjs;
                            // An ad group in the reply whose key was not queued finds no list here
                            // and is left untouched.
                            if (uninitedAdGroupKeys.TryGetValue(adgroup.Key, out adObjs))
                            {
                                using (adgroup.ChildKeywordObjects.BeginDefer())
                                {
                                    foreach (var adObj in adObjs)
                                    {
                                        adObj.BelongedAdGroup = adgroup;
                                        adgroup.ChildAdObjects.Attach(adObj);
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
