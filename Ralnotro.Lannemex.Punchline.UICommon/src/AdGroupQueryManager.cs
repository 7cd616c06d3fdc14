/*
 * Turns a distributed query result for ad groups into ad group objects and links each one to its
 * owning account and campaign. Some results use the entity perspective with the standard field
 * set. For those, objects come through EntityObjectCache and the parents are looked up in the same
 * cache. An ad group whose parent is not cached is queued under that parent's key. After the loop,
 * one follow-up query per missing parent type goes through a fresh manager from
 * EntityQueryManagerFactory, and its QueryCompleted handler fills in the parent links for the
 * queued ad groups. All other results are built with EntityObjectGenerater and get no parent
 * links.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdGroupQueryManager : DistributeQueryManager
    {
        public override EntityType TargetType
        {
            get { return EntityType.AdGroup; }
        }

        /// <summary>
        /// The returned EntityObjects list is never null. A null input gives an empty list, with
        /// TotalCount left at its default of zero. Parent links for uncached accounts and campaigns
        /// are not set by the loop; the follow-up query handlers set them.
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

            // True only when QueryInfo is present, the perspective is Entity, and the returned
            // field names match, by DetailsEqual, the list QueryInfoProvider gives for the target
            // type. Any other case takes the generator path below.
            bool isMainPerspective = (result.QueryInfo != null
                && result.QueryInfo.PerspectiveType == PerspectiveType.Entity
                && result.QueryInfo.ReturnFieldNames != null
                && result.QueryInfo.ReturnFieldNames.DetailsEqual(QueryInfoProvider.GetEntityQueryProperties(result.QueryInfo.TargetType)));
            dqResult.TotalCount = result.TotalCount;

            // Each parent key maps to every ad group in this result that waits on that parent. For
            // example, three ad groups under an uncached campaign 7 give one key 7 with three
            // entries, so campaign 7 is requested only once.
            Dictionary<int, List<AdGroupObject>> uninitedCampaignKeys = new Dictionary<int, List<AdGroupObject>>();
            Dictionary<int, List<AdGroupObject>> uninitedAccountKeys = new Dictionary<int, List<AdGroupObject>>();

            foreach (var entry in result.Entries)
            {
                AdGroup group = entry.Entity as AdGroup;

                if (isMainPerspective)
                {
                    AdGroupObject groupObject = EntityObjectCache.ConvertFrom(group);
                    if (groupObject != null)
                    {
                        groupObject.RefreshEntityStatisticMetrics(entry.EntityStatisticMetrics);

                        //尝试从缓存中获取关联结构信息
                        var account = EntityObjectCache.GetAccountObject(group.BelongedAccountKey);
                        if (account != null)
                        {
                            groupObject.BelongedAccount = account;
                        }
                        else
                        {
                            List<AdGroupObject> adGroups;
                            if (!uninitedAccountKeys.TryGetValue(group.BelongedAccountKey, out adGroups))
                            {
                                adGroups = new List<AdGroupObject>();
                                uninitedAccountKeys[group.BelongedAccountKey] = adGroups;
                            }
                            adGroups.Add(groupObject);
                        }

                        // The campaign link is two-way: the ad group is attached to the campaign's
                        // ChildEntityObjects and also points back through BelongedCampaign. The
                        // account link above is set only on the ad group.
                        var campaign = EntityObjectCache.GetCampaignObject(group.BelongedCampaignKey);
                        if (campaign != null)
                        {
                            campaign.ChildEntityObjects.Attach(groupObject);
                            groupObject.BelongedCampaign = campaign;
                        }
                        else
                        {
                            List<AdGroupObject> adGrougs;
                            if (!uninitedCampaignKeys.TryGetValue(group.BelongedCampaignKey, out adGrougs))
                            {
                                adGrougs = new List<AdGroupObject>();
                                uninitedCampaignKeys[group.BelongedCampaignKey] = adGrougs;
                            }
                            adGrougs.Add(groupObject);
                        }

                        // Only objects that ConvertFrom returned as non-null are added. The list
                        // can therefore be shorter than result.Entries, while TotalCount is copied
                        // unchanged from the result.
                        cacheResult.Add(groupObject);
                    }
                }
                else
                {
                    var obj = EntityObjectGenerater.Generate(group);
                    if (obj != null)
                    {
                        cacheResult.Add(obj);
                        obj.RefreshEntityStatisticMetrics(entry.EntityStatisticMetrics);
                    }
                }
            }


            // Runs only when at least one account was missing from the cache. All of those keys
            // become the filter of a single account query.
            if (uninitedAccountKeys.Count > 0)
            {
                //需要关联account
                var manager = EntityQueryManagerFactory.GetQueryManager(EntityType.Account);
                // The handler is subscribed before Query is called, so a completion raised during
                // that call is still seen. It captures uninitedAccountKeys, and any returned
                // account whose key was not queued finds no list and is skipped.
                manager.QueryCompleted += (sender, e) =>
                {
                    var entities = e.Result.EntityObjects;

                    foreach (var entity in entities)
                    {
                        var account = entity as AccountObject;
                        if (account != null)
                        {
                            List<AdGroupObject> adgroups;
                            if (uninitedAccountKeys.TryGetValue(account.Key, out adgroups))
                            {
                                foreach (var adgroup in adgroups)
                                {
                                    adgroup.BelongedAccount = account;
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
                            List<AdGroupObject> adgroups;
                            if (uninitedCampaignKeys.TryGetValue(campaign.Key, out adgroups))
                            {
                                // One BeginDefer scope covers all attaches to a campaign. The
                                // using block disposes it once every queued ad group for that
                                // campaign has been attached.
                                using (campaign.ChildEntityObjects.BeginDefer())
                                {
                                    foreach (var adgroup in adgroups)
                                    {
                                        campaign.ChildEntityObjects.Attach(adgroup);
                                        adgroup.BelongedCampaign = campaign;
                                    }
                                }
                            }
                        }
                    }
                };

                //build query
                var query = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, EntityType.Campaign, uninitedCampaignKeys.Keys);
                // The campaign query follows the account query, and each uses its own manager
                // instance and its own handler.
                manager.Query(query, true);
            }


            return dqResult;
        }
    }
}
