/*
 * Creates, edits, removes and validates ads through a shared AdService, spreading add and edit
 * work across worker threads. Add and Edit each cut the input into equal chunks, one per thread,
 * and send each entity to the service while holding a lock on the service. Ads marked paused or
 * enabled are then switched in one batch status call, and the statuses the service reports are
 * written back onto the entities by ResolveStatus. Failures reported through the service's Failed
 * event are stored in each entity's Errors, and later batch steps skip entities that have errors.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class AdUploader : EntityUploader, IEntityUploader
    {
        /// <summary>
        /// The base service field is set to an AdService here; every later cast of service to
        /// AdService depends on this.
        /// </summary>
        public AdUploader()
        {
            service = new AdService();
        }
        public override List<IEntity> GetEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, System.Threading.CancellationToken cancelToken)
        {
            return base.GetEntities(accountKey, entityType, entityKeys, cancelToken);
        }
        /// <summary>
        /// Gets the ads to upload that belong to the given parent entities of sourceType, with the
        /// target type fixed to Ad.
        /// </summary>
        public List<IEntity> GetUploadEntitiesByParent(int accountKey, EntityType sourceType, IEnumerable<int> entityKeys, System.Threading.CancellationToken cancelToken)
        {
            return GetUploadEntities(accountKey, sourceType, EntityType.Ad, entityKeys, cancelToken);
        }

        /// <summary>
        /// Returns one ID per input entity, in input order; an ID stays 0 when the service returned
        /// 0 for that entity.
        /// </summary>
        public List<long> Add(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            int totalCount = entities.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);

            ThreadHelper.RunMultithreading(e =>
                {
                    ThreadHelperContext context = (ThreadHelperContext)e;
                    AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    List<IEntity> changeToPausedEntities = new List<IEntity>();
                    // Chunk size is ceil(total / threads), and each thread takes the chunk at its
                    // own index. For example, 10 entities on 3 threads gives a size of 4: thread 0
                    // takes items 0–3, thread 1 takes 4–7 and thread 2 takes 8–9.
                    List<IEntity> addEntities = entities.Skip(System.Convert.ToInt32(Math.Ceiling(1D * totalCount / threadCount)) * context.Index).Take(System.Convert.ToInt32(Math.Ceiling(1D * totalCount / threadCount))).ToList();
                    foreach (IEntity entity in addEntities)
                    {
                        // The handler captures this loop's entity, so any errors raised during the
                        // call are stored on that entity.
                        EventHandler<FailedEventArgs> failedAddHandler = null;
                        failedAddHandler = delegate(object sender, FailedEventArgs args)
                        {
                            entity.Errors.AddRange(args.Errors);
                        };
                        cancelToken.ThrowIfCancellationRequested();
                        long ID;
                        // All threads share the service and its Failed event. The lock keeps only
                        // this entity's handler attached while the call runs, so one thread's
                        // failure never lands on another thread's entity.
                        lock (service)
                        {
                        service.Failed += failedAddHandler;
                        ID = service.Add(EntityJsonConverter.ToJsonObject((IEntity)entity),
                            accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                        service.Failed -= failedAddHandler;
                        }
                        entity.ID = ID;
                        // Pausing happens after creation, in one batch call per chunk, and only
                        // for ads the service created (ID other than 0).
                        if (ID != 0 && ((Ad)entity).Status == AdStatus.Paused)
                        {
                            changeToPausedEntities.Add(entity);
                        }
                    }

                    if (changeToPausedEntities.Count > 0)
                    {
                        ((AdService)service).UpdateList(changeToPausedEntities.Where(p => !p.HasError).Select(p => p.ID), accessToken.ApiKey,
                                accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken, "pause", null,
                                null, null);
                    }

                    // The service is asked again for the status of every ad it created, and that
                    // status replaces the local Status value.
                    List<long> lstCreativeID = addEntities.Select(p => p.ID).Where(p => p != 0).ToList();
                    if (lstCreativeID.Count > 0)
                    {
                        JsonObject joResult = ((AdService)service).GetStatus(lstCreativeID, accessToken.ApiKey,
                            accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                        ResolveStatus(addEntities, joResult);
                    }
                    // Signals that this worker's chunk is done; it runs only after every step
                    // above has finished.
                    context.AutoResetEvent.Set();
                }, cancelToken, threadCount);
            // IDs in the order of the entities given, since the caller pairs them by position.
            return entities.Select(p => p.ID).ToList();
        }
        
        /// <summary>
        /// Only sends what changed compared with the stored backup copy. The returned IDs are
        /// collected from all threads, so they come back in no particular order.
        /// </summary>
        public List<long> Edit(int accountKey, IEnumerable<IEntity> entities, System.Threading.CancellationToken cancelToken)
        {
            List<long> result = new List<long>();

            int totalCount = entities.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            ThreadHelper.RunMultithreading(e =>
            {
                ThreadHelperContext context = (ThreadHelperContext)e;
                AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                List<IEntity> editEntities = entities.Skip(System.Convert.ToInt32(Math.Ceiling(1D * totalCount / threadCount)) * context.Index).Take(System.Convert.ToInt32(Math.Ceiling(1D * totalCount / threadCount))).ToList();
                // Backups are looked up by Key and then indexed by ID. Two backups with the same
                // ID make ToDictionary throw, and an edited entity with no backup throws
                // KeyNotFoundException at the lookup below.
                IEnumerable<IEntity> backupEntities = GetBackupEntities(accountKey, EntityType.Ad, editEntities.Select(p=>p.Key), new System.Threading.CancellationToken());
                Dictionary<long, IEntity> dicBackup = backupEntities.ToDictionary(p=>p.ID);

                List<IEntity> changeToEnabledEntities = new List<IEntity>();
                List<IEntity> changeToPausedEntities = new List<IEntity>();
                List<IEntity> changedEntities = new List<IEntity>();
                // An ad is sorted by the property names that differ. A status change to Enabled or
                // Paused goes to a batch list, and any other status value goes to neither list. A
                // full edit happens only when some other property also changed. For example, if
                // both Status and a second property differ, the ad goes into both a status list
                // and changedEntities.
                editEntities.Everyone(p =>
                {
                    Ad ad = p as Ad;
                    var propertyNames = p.CompareDifference(dicBackup[p.ID]);
                    if (propertyNames.Contains("Ad.Status"))
                    {
                        if (ad.Status == AdStatus.Enabled)
                        {
                            changeToEnabledEntities.Add(p);
                        }
                        else if (ad.Status == AdStatus.Paused)
                        {
                            changeToPausedEntities.Add(p);
                        }
                        if (propertyNames.Count > 1)
                        {
                            changedEntities.Add(p);
                        }
                    }
                    else
                    {
                        if (propertyNames.Count > 0)
                        {
                            changedEntities.Add(p);
                        }
                    }
                });

				// Same per-entity pattern as Add: the lock on service keeps the Failed handler
				// tied to this entity.
				foreach (IEntity entity in changedEntities)
				{
                    EventHandler<FailedEventArgs> failedEditHandler = null;
                    failedEditHandler = delegate(object sender, FailedEventArgs args)
                    {
                        entity.Errors.AddRange(args.Errors);
                    };
				    cancelToken.ThrowIfCancellationRequested();
				    long ID;
				    lock (service)
				    {
				    service.Failed += failedEditHandler;

					ID = service.Edit(EntityJsonConverter.ToJsonObject(entity),
                        accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                    service.Failed -= failedEditHandler;
				    }

					// result is shared by all threads, so each write to it is locked.
					lock (result) { result.Add(ID); }
				}
                if (changeToEnabledEntities.Count > 0)
                {
                    ((AdService)service).UpdateList(changeToEnabledEntities.Where(p => !p.HasError).Select(p => p.ID), accessToken.ApiKey,
                                accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken, "enable", null,
                                null, null);
                    // Every ID in the list is recorded, including ads skipped by the batch call
                    // because of errors. An ad that was also edited above appears twice in result.
                    lock (result) { result.AddRange(changeToEnabledEntities.Select(p => p.ID)); }
                }
                if (changeToPausedEntities.Count > 0)
                {
                    ((AdService)service).UpdateList(changeToPausedEntities.Where(p => !p.HasError).Select(p => p.ID), accessToken.ApiKey,
                                accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken, "pause", null,
                                null, null);
                    lock (result) { result.AddRange(changeToPausedEntities.Select(p => p.ID)); }
                }

                if (result.Count > 0)
                {
                    // result may also hold IDs added by other threads. ResolveStatus only updates
                    // the entities in this thread's editEntities, so extra IDs have no effect
                    // here.
                    List<long> lstCreativeID = result.Where(p => p != 0).ToList();
                    if (lstCreativeID.Count > 0)
                    {
                        JsonObject joResult = ((AdService)service).GetStatus(lstCreativeID, accessToken.ApiKey,
                            accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                        ResolveStatus(editEntities, joResult);
                    }
                }
                context.AutoResetEvent.Set();
            }, cancelToken, threadCount);
            return result;
        }

        /// <summary>
        /// All ids are removed in one batch call using the account's access token. No per-ID
        /// results are gathered into the returned list.
        /// </summary>
        public List<long> Remove(int accountKey, IEnumerable<long> ids, System.Threading.CancellationToken cancelToken)
        {
            List<long> result = new List<long>();
            AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);

			((AdService)service).RemoveList(ids,
                    accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);

            return result;
        }

        /// <summary>
        /// Adds warnings to ads that lack parent IDs. The ad group check runs only when the
        /// campaign ID is 0, so an ad that has a campaign but no ad group gets no warning.
        /// </summary>
        public void ValidateParentID(IEnumerable<IEntity> entities)
        {
            entities.Everyone(p =>
                {
                    Ad ad = p as Ad;
                    if (ad.BelongedCampaignID == 0)
                    {
                        ad.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.W30202]);
                        if (ad.BelongedAdGroupID == 0)
                        {
                            ad.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.W50201]);
                        }
                    }
                });
        }

        /// <summary>
        /// Reads the "creativeList" array of the GetStatus response, where each item has an "id"
        /// and a "status".
        /// </summary>
        private void ResolveStatus(List<IEntity> currentEntities, JsonObject joResult)
        {
            JsonArray jaStatusInformation = joResult.GetArray("creativeList");
            Dictionary<long, AdStatus> dicStatus = new Dictionary<long, AdStatus>();
            for (int i = 0; i < jaStatusInformation.Length; i++)
            {
                var creativeInfo = jaStatusInformation.GetObject(i);
                long creativeID = creativeInfo.GetInt("id");

                string statusString = creativeInfo.GetString("status");
                // Any status string not matched below is treated as Enabled.
                AdStatus status = AdStatus.Enabled;

                if (statusString == "enable")
                {
                    status = AdStatus.Enabled;
                }
                else if (statusString == "pause")
                {
                    status = AdStatus.Paused;
                }
                else if (statusString == "pending")
                {
                    status = AdStatus.Pending;
                }
                else if (statusString == "reject")
                {
                    status = AdStatus.Reject;
                }
                // When an ID appears more than once, the first status listed for it is kept.
                if (!dicStatus.ContainsKey(creativeID))
                {
                    dicStatus.Add(creativeID, status);
                }
            }

            // Entities whose ID is missing from the response keep their current Status.
            foreach (IEntity entity in currentEntities)
            {
                if (dicStatus.ContainsKey(entity.ID))
                {
                    ((Ad)entity).Status = dicStatus[entity.ID];
                }
            }
        }
    }
}
