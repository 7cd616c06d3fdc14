/*
 * Uploads ad groups for an account through one AdGroupService, adding, editing and removing them
 * in parallel worker batches. Add, Edit and Remove each split their input into contiguous slices,
 * one per worker, fetch an access token for each item and call the service. Add and Edit lock the
 * service while a per-entity Failed handler is attached, so service errors land on the matching
 * entity. Add writes each returned ID back onto its entity and then sends the created groups that
 * are enabled through Edit. ValidateParentID flags groups that have no campaign ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class AdGroupUploader : EntityUploader, IEntityUploader
    {
        public AdGroupUploader()
        {
            // This single service instance is shared by every worker thread in Add, Edit and
            // Remove, which is why Add and Edit lock on it.
            this.service = new AdGroupService();
        }

        public override List<IEntity> GetEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            return base.GetEntities(accountKey, entityType, entityKeys, cancelToken);
        }

        public List<IEntity> GetUploadEntitiesByParent(int accountKey, EntityType sourceType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            // Fixes the target type to AdGroup; the keys identify entities of sourceType.
            return GetUploadEntities(accountKey, sourceType, EntityType.AdGroup, entityKeys, cancelToken);
        }

        /// <summary>
        /// 添加推广组
        /// </summary>
        /// <returns>添加推广组后返回的ID列表</returns>
        public List<long> Add(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            List<IEntity> changeToPausedEntities = new List<IEntity>();
            int totalCount = entities.Count();
            // The worker count is computed from the item count, and each worker's slice size below
            // is derived from it.
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            ThreadHelper.RunMultithreading(delegate(object e)
            {
                ThreadHelperContext threadContext = (ThreadHelperContext)e;
                // Worker Index takes slice number Index of size ceil(total/threads). For 10
                // entities on 3 workers the size is 4, so workers 0, 1 and 2 get items 0–3, 4–7
                // and 8–9. Every worker enumerates entities again, so the sequence must yield the
                // same items in the same order each time.
                foreach (IEntity adGroup in entities
                    .Skip((int)Math.Ceiling((double)totalCount / threadCount) * threadContext.Index)
                    .Take((int)Math.Ceiling((double)totalCount / threadCount)))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    // A token is requested for every entity rather than once per worker.
                    var accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    EventHandler<FailedEventArgs> failedHandler = (sender, eventArgs) =>
                    {
                        adGroup.Errors.AddRange(eventArgs.Errors);
                    };
                    // The handler is attached only around this one call, made under a lock on the
                    // shared service, so service errors raised by it are added to this group's
                    // Errors list alone.
                    long adGroupID;
                    lock (service)
                    {
                        service.Failed += failedHandler;
                        adGroupID = service.Add(EntityJsonConverter.ToJsonObject<IEntity>(adGroup), accessToken.ApiKey,
                            accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                        service.Failed -= failedHandler;
                    }

                    // A zero ID is stored as returned, and a group with a zero ID is left out of
                    // the follow-up edit.
                    adGroup.ID = adGroupID;

                    // The cast assumes every entity passed in is an AdGroup.
                    if (adGroupID != 0 && ((AdGroup)adGroup).Status == AdGroupStatus.Enabled)
                    {
                        lock (changeToPausedEntities) { changeToPausedEntities.Add(adGroup); }
                    }
                }
                // Signals that this worker has finished its slice; a cancellation exception leaves
                // the loop before this line is reached.
                threadContext.AutoResetEvent.Set();
            }, cancelToken, threadCount);

            if (changeToPausedEntities.Count > 0)
            {
                // Created groups that are enabled are sent again through Edit, now carrying their
                // new IDs. Edit's returned list is discarded, and its failures go to the same
                // Errors lists.
                Edit(accountKey, changeToPausedEntities, cancelToken);
            }

            // IDs in the order of the entities given, since the caller pairs them by position.
            return entities.Select(p => p.ID).ToList();
        }

        public List<long> Edit(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            List<long> result = new List<long>();
            int totalCount = entities.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            ThreadHelper.RunMultithreading(delegate(object e)
            {
                ThreadHelperContext threadContext = (ThreadHelperContext)e;
                foreach (IEntity adGroup in entities
                    .Skip((int)Math.Ceiling((double)totalCount / threadCount) * threadContext.Index)
                    .Take((int)Math.Ceiling((double)totalCount / threadCount)))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    var accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    EventHandler<FailedEventArgs> failedHandler = (sender, eventArgs) =>
                    {
                        adGroup.Errors.AddRange(eventArgs.Errors);
                    };
                    long adGroupID;
                    lock (service)
                    {
                        service.Failed += failedHandler;
                        adGroupID = service.Edit(EntityJsonConverter.ToJsonObject<IEntity>(adGroup), accessToken.ApiKey,
                            accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                        service.Failed -= failedHandler;
                    }
                    // Workers append under a lock as they finish, so the list follows completion
                    // order across workers, not necessarily input order.
                    lock (result) { result.Add(adGroupID); }
                }
                threadContext.AutoResetEvent.Set();
            }, cancelToken, threadCount);

            return result;
        }

        public List<long> Remove(int accountKey, IEnumerable<long> ids, CancellationToken cancelToken)
        {
            List<long> result = new List<long>();
            int totalCount = ids.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            ThreadHelper.RunMultithreading(delegate(object e)
            {
                ThreadHelperContext threadContext = (ThreadHelperContext)e;
                foreach (long id in ids
                    .Skip((int)Math.Ceiling((double)totalCount / threadCount) * threadContext.Index)
                    .Take((int)Math.Ceiling((double)totalCount / threadCount)))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    var accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    // Unlike Add and Edit, this call takes no lock on the service and attaches no
                    // Failed handler.
                    long resultID = service.Remove(id, accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);

                    // A nonzero reply keeps the input ID, and a zero reply is recorded as 0. For
                    // example, removing 57 with a reply of 0 adds 0 to the list.
                    lock (result) { result.Add(resultID != 0 ? id : 0); }
                }
                threadContext.AutoResetEvent.Set();
            }, cancelToken, threadCount);

            return result;
        }

        public void ValidateParentID(IEnumerable<IEntity> entities)
        {
            entities.Everyone(p =>
            {
                AdGroup obj = p as AdGroup;

                // Only records an error on the group and throws nothing, so callers must inspect
                // Errors to find the groups that failed.
                if (obj.BelongedCampaignID == 0)
                {
                    obj.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.AdgroupCampaignIDMissing]);
                }
            });
        }
    }
}
