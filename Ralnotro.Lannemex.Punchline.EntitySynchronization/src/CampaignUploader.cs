/*
 * Pushes campaign creations, edits and deletions for one account to a remote campaign service,
 * splitting each input list into contiguous slices that run on parallel workers. Each item fetches
 * an access token and calls the service with a tick-based string. For add and edit, a Failed
 * handler attached for that single call copies the reported errors into the entity's Errors. Add
 * collects the created campaigns whose Status is Enabled and, once all workers finish, passes that
 * list to Edit in one further round. Created or edited campaigns with no EndDate get NotSetEndDate
 * filled in locally after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.SearchEngine;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class CampaignUploader : EntityUploader, IEntityUploader
    {
        public CampaignUploader()
            : base()
        {
            this.service = new CampaignService();
        }

        /// <summary>
        /// Stamped onto a campaign's EndDate only after a successful add or edit, so the value sent
        /// to the service is whatever the entity held before the call.
        /// </summary>
        public static readonly DateTime NotSetEndDate = new DateTime(2021, 11, 11, 12, 0, 0);

        public override List<string> IgnoreValidateFileds
        {
            // A new list is built on every read, so a caller that changes it does not affect later
            // reads.
            get { return new List<string>() { "Campaign.StartDate" }; }
        }

        public override List<IEntity> GetEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            return base.GetEntities(accountKey, entityType, entityKeys, cancelToken);
        }

        public List<IEntity> GetUploadEntitiesByParent(int accountKey, EntityType sourceType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            // Passes Campaign as the target type to the base GetUploadEntities, with sourceType
            // and the keys forwarded unchanged.
            return this.GetUploadEntities(accountKey, sourceType, EntityType.Campaign, entityKeys, cancelToken);
        }

        /// <summary>
        /// Returns one id per entity, 0 where creation failed, in the order of the input.
        /// </summary>
        public List<long> Add(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            //Campaign写完后,需要把未开启的Campaign转成暂停状态
            List<IEntity> changeToPausedEntities = new List<IEntity>();
            object syncObj = new object();
            // The sequence is enumerated here, once per worker and again for the result, so the
            // slices and returned IDs line up only if every enumeration yields the same items in
            // the same order.
            int totalCount = entities.Count();
            var threadCount = ThreadHelper.DetermineThreadNumber(totalCount);

            ThreadHelper.RunMultithreading(e =>
            {
                var context = (ThreadHelperContext)e;
                // Each worker takes a contiguous slice of size ceil(total/threads) starting at its
                // Index; for example, 10 entities on 3 threads gives slices of 4, covering items
                // 0-3, 4-7 and 8-9.
                foreach (var entity in entities.Skip((int)Math.Ceiling(totalCount * 1.0 / threadCount) * context.Index)
                                               .Take((int)Math.Ceiling(totalCount * 1.0 / threadCount)))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    // A fresh service per item keeps the Failed handler attached below tied to
                    // this one entity while other workers run at the same time.
                    var itemService = new CampaignService();
                    EventHandler<FailedEventArgs> dofailed = (_, args) => { entity.Errors.AddRange(args.Errors); };
                    itemService.Failed += dofailed;
                    var id = itemService.Add(EntityJsonConverter.ToJsonObject(entity),
                                                            accessToken.ApiKey,
                                                            accessToken.AccessToken,
                                                            DateTime.Now.Ticks.ToString(),
                                                            cancelToken);
                    // Detached right after the call, so later failures on this service object no
                    // longer write into this entity.
                    itemService.Failed -= dofailed;
                    // 0 marks a failed add; it is still written to ID, which is where the returned
                    // list is read from.
                    entity.ID = id;

                    //Campaign写完后,如果是未开启状态,需要把改成暂停状态,先把对象存在集合里面,
                    //后续处理
                    if (id != 0 && ((Campaign)entity).Status == CampaignStatus.Enabled)
                    {
                        // changeToPausedEntities is shared by all workers, and List<T> is not safe
                        // for concurrent Add, hence the lock.
                        lock (syncObj)
                        {
                            changeToPausedEntities.Add(entity);
                        }
                    }

                    //Campaign写完后,如果 EndDate 没有,需要给"2021-11-11 12:00:00"
                    if (id != 0 && !((Campaign)entity).EndDate.HasValue)
                    {
                        ((Campaign)entity).EndDate = NotSetEndDate;
                    }
                }

                // Signals that this worker's slice is done; an exception thrown in the loop,
                // including cancellation, skips this call.
                context.AutoResetEvent.Set();
            }, cancelToken, threadCount);

            //对待修改的Campaign执行修改操作
            if (changeToPausedEntities.Count > 0)
            {
                // Runs once after all workers finish, on the full collected list.
                this.Edit(accountKey, changeToPausedEntities, cancelToken);
            }
            // Read from the entities themselves, so the order follows the input rather than
            // completion order.
            return entities.Select(p => p.ID).ToList();
        }

        public List<long> Edit(int accountKey, IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            // Unlike Add, IDs are appended in completion order under the lock, so with more than
            // one worker the result need not match the input order.
            List<long> result = new List<long>();
            object syncObj = new object();
            int totalCount = entities.Count();
            var threadCount = ThreadHelper.DetermineThreadNumber(totalCount);

            ThreadHelper.RunMultithreading(e =>
            {
                var context = (ThreadHelperContext)e;
                foreach (var entity in entities.Skip((int)Math.Ceiling(totalCount * 1.0 / threadCount) * context.Index)
                                               .Take((int)Math.Ceiling(totalCount * 1.0 / threadCount)))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    var itemService = new CampaignService();
                    EventHandler<FailedEventArgs> dofailed = (_, args) => { entity.Errors.AddRange(args.Errors); };
                    itemService.Failed += dofailed;
                    var id = itemService.Edit(EntityJsonConverter.ToJsonObject(entity),
                                                             accessToken.ApiKey,
                                                             accessToken.AccessToken,
                                                             DateTime.Now.Ticks.ToString(),
                                                             cancelToken);
                    itemService.Failed -= dofailed;
                    lock (syncObj)
                    {
                        result.Add(id);
                    }

                    // Same local EndDate default as in Add, applied only when the edit returned a
                    // nonzero id.
                    if (id != 0 && !((Campaign)entity).EndDate.HasValue)
                    {
                        ((Campaign)entity).EndDate = NotSetEndDate;
                    }
                }

                context.AutoResetEvent.Set();
            }, cancelToken, threadCount);
            return result;
        }

        public List<long> Remove(int accountKey, IEnumerable<long> ids, CancellationToken cancelToken)
        {
            List<long> result = new List<long>();
            object syncObj = new object();
            int totalCount = ids.Count();
            var threadCount = ThreadHelper.DetermineThreadNumber(totalCount);

            ThreadHelper.RunMultithreading(e =>
            {
                var context = (ThreadHelperContext)e;
                foreach (var id in ids.Skip((int)Math.Ceiling(totalCount * 1.0 / threadCount) * context.Index)
                                      .Take((int)Math.Ceiling(totalCount * 1.0 / threadCount)))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    // Uses the shared service created in the constructor rather than a per-item
                    // instance, and no Failed handler is attached.
                    var execResult = ((CampaignService)service).Remove(id,
                                                                        accessToken.ApiKey,
                                                                        accessToken.AccessToken,
                                                                        DateTime.Now.Ticks.ToString(),
                                                                        cancelToken);
                    lock (syncObj)
                    {
                        // A zero result from the service is reported as 0; any other result echoes
                        // the requested id, so removing 42 gives 42 on success and 0 on failure.
                        result.Add(execResult == 0 ? 0 : id);
                    }
                }

                context.AutoResetEvent.Set();
            }, cancelToken, threadCount);
            return result;
        }

        /// <summary>
        /// No check is done; the call returns immediately.
        /// </summary>
        public void ValidateParentID(IEnumerable<IEntity> entities)
        {
            //Do nothing
        }
    }
}
