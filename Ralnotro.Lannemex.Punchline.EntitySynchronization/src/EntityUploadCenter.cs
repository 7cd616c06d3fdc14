/*
 * Finds the local entities that are new, changed or deleted and sends those changes to an uploader
 * in batches, saving the results back through an entity provider and raising a progress event
 * along the way. The public Upload overloads create an UploadContext and an
 * UploadProcessingEventArgs and fill the context with key lists by walking the sub-type tree from
 * EntityRelation in GetChanges. They then call the private Upload, which walks the same tree,
 * handling deletes, then adds, then updates for each type. Every step shares one args instance and
 * one context, and OnUploadProgressed recomputes the totals from the context before it raises
 * Uploading. The password overloads cache the password and then delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// Holds no state between calls except the Uploading subscribers; each public Upload builds its
    /// own context and event args.
    /// </summary>
    public class EntityUploadCenter : IEntityUploadCenter
    {
        /// <summary>
        /// While Uploading, occurs when there is progress;
        /// </summary>
        public event EventHandler<UploadProcessingEventArgs> Uploading;

        /// <summary>
        /// Upload
        /// </summary>
        public void Upload(int accountKey, EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {

            // Unlike the account-wide overload, this one records the source type's own changes
            // inline and raises no Begin or CalculateCompleted stage before processing starts.
            var eventArgs = new UploadProcessingEventArgs();
            UploadContext uploadContext = new UploadContext();
            var uploader = EntityUploaderFactory.Get(sourceType);
            List<IEntity> entities = uploader.GetUploadEntitiesByParent(accountKey, sourceType, sourceKeys, cancelToken);

            var deletedEntities = entities.Where(p => p.SyncStatus == SyncStatusType.LocalDeleted).ToList();
            var addedEntities = entities.Where(p => p.SyncStatus == SyncStatusType.LocalNew).ToList();
            var updatedEntities = entities.Where(p => p.SyncStatus == SyncStatusType.LocalUpdated).ToList();

            // Only keys are kept here; the private Upload fetches the entities again batch by
            // batch from these lists.
            uploadContext.EntityContexts[sourceType].EntityToBeAdded = addedEntities.Select(p => p.Key).ToList();
            uploadContext.EntityContexts[sourceType].EntityToBeUpdated = updatedEntities.Select(p => p.Key).ToList();
            uploadContext.EntityContexts[sourceType].EntityToBeDeleted = deletedEntities.Select(p => p.Key).ToList();

            eventArgs.UploadProgresses[sourceType].AddCount = addedEntities.Count;
            eventArgs.UploadProgresses[sourceType].UpdateCount = updatedEntities.Count;
            eventArgs.UploadProgresses[sourceType].DeleteCount = deletedEntities.Count;

            // Sub-types are queried with sourceType as the parent type and the original
            // sourceKeys, and GetChanges keeps passing both unchanged, so every descendant level
            // is looked up against the same top-level parents.
            var subEntityTypes = EntityRelation.GetSubEntityTypes(sourceType);
            foreach (EntityType subEntityType in subEntityTypes)
            {
                cancelToken.ThrowIfCancellationRequested();
                GetChanges(sourceType, subEntityType, accountKey, sourceKeys, uploadContext, cancelToken, eventArgs);
            }

            Upload(sourceType, accountKey, uploadContext, cancelToken, eventArgs);
        }

        /// <summary>
        /// Upload
        /// </summary>
        public void Upload(int accountKey, EntityType entityType, CancellationToken cancelToken)
        {
            // Collects every key of entityType under the account and uploads all of them as
            // sources.
            List<int> entityKeys = EntityKeyDataAccess.GetEntityKeys(EntityType.Account, entityType, accountKey, new List<int>() { accountKey });
            Upload(accountKey, entityType, entityKeys, cancelToken);
        }

        /// <summary>
        /// Upload
        /// </summary>
        public void Upload(int accountKey, CancellationToken cancelToken)
        {
            var eventArgs = new UploadProcessingEventArgs();
            UploadContext uploadContext = new UploadContext();

            eventArgs.UploadStage = UploadStageType.Begin;
            OnUploadProgressed(eventArgs, uploadContext);

            // Account is both the parent and the entity type, seeded with accountKey as its only
            // key, so the recursion covers every type reachable from Account.
            GetChanges(EntityType.Account, EntityType.Account, accountKey, new List<int>() { accountKey }, uploadContext, cancelToken, eventArgs);

            eventArgs.UploadStage = UploadStageType.CalculateCompleted;
            OnUploadProgressed(eventArgs, uploadContext);

            // Cancellation is checked once all the change lists are built and before any uploader
            // call.
            cancelToken.ThrowIfCancellationRequested();

            Upload(EntityType.Account, accountKey, uploadContext, cancelToken, eventArgs);
        }

        /// <summary>
        /// Classifies one type's entities by SyncStatus into the context's add, update and delete
        /// key lists and then recurses into its sub-types. Progress is raised once before the
        /// query, as Calculating, and again after the counts are set. A type reached twice has its
        /// lists replaced by the later visit.
        /// </summary>
        private void GetChanges(EntityType sourceType,
            EntityType entityType,
            int accountKey,
            IEnumerable<int> entityKeys,
            UploadContext uploadContext,
            CancellationToken cancelToken,
            UploadProcessingEventArgs e)
        {
            e.EntityType = entityType;
            e.UploadStage = UploadStageType.Calculating;
            OnUploadProgressed(e, uploadContext);

            var uploader = EntityUploaderFactory.Get(entityType);

            var entities = uploader.GetUploadEntitiesByParent(accountKey, sourceType, entityKeys, cancelToken);

            var deletedEntities = entities.Where(p => p.SyncStatus == SyncStatusType.LocalDeleted).ToList();
            var addedEntities = entities.Where(p => p.SyncStatus == SyncStatusType.LocalNew).ToList();
            var updatedEntities = entities.Where(p => p.SyncStatus == SyncStatusType.LocalUpdated).ToList();

            uploadContext.EntityContexts[entityType].EntityToBeAdded = addedEntities.Select(p => p.Key).ToList();
            uploadContext.EntityContexts[entityType].EntityToBeUpdated = updatedEntities.Select(p => p.Key).ToList();
            uploadContext.EntityContexts[entityType].EntityToBeDeleted = deletedEntities.Select(p => p.Key).ToList();

            e.UploadProgresses[entityType].AddCount = addedEntities.Count;
            e.UploadProgresses[entityType].UpdateCount = updatedEntities.Count;
            e.UploadProgresses[entityType].DeleteCount = deletedEntities.Count;

            OnUploadProgressed(e, uploadContext);

            var subEntityTypes = EntityRelation.GetSubEntityTypes(entityType);

            // Leaf types end the recursion here.
            if (subEntityTypes.Count == 0)
            {
                return;
            }

            foreach (EntityType subEntityType in subEntityTypes)
            {
                cancelToken.ThrowIfCancellationRequested();
                GetChanges(sourceType, subEntityType, accountKey, entityKeys, uploadContext, cancelToken, e);
            }
        }

        /// <summary>
        /// Processes one type in a fixed order: deletes, then adds, then updates, then every
        /// sub-type recursively, and last the quota. A parent's new entities are added and saved
        /// with their server IDs before any of its sub-types is processed.
        /// </summary>
        private void Upload(EntityType entityType, int accountKey, UploadContext uploadContext, CancellationToken cancelToken, UploadProcessingEventArgs e)
        {
            e.EntityType = entityType;
            e.UploadStage = UploadStageType.Processing;
            OnUploadProgressed(e, uploadContext);

            var addKeys = uploadContext.EntityContexts[entityType].EntityToBeAdded;
            var updateKeys = uploadContext.EntityContexts[entityType].EntityToBeUpdated;
            var deleteKeys = uploadContext.EntityContexts[entityType].EntityToBeDeleted;

            IEntityUploader uploader = EntityUploaderFactory.Get(entityType);

            var entityProvider = EntityProviderFactory.GetEntityProvider(entityType);

            // Each handler adds the entities from one provider event to the completed or failed
            // count, split by HasError, and then reports progress with the shared args.
            var addedHandler = new EventHandler<EntityProcessingEventArgs>((sender, pe) =>
            {
                e.UploadProgresses[entityType].AddCompletedCount += pe.Entities.Where(p => !p.HasError).Count();
                e.UploadProgresses[entityType].AddFailedCount += pe.Entities.Where(p => p.HasError).Count();
                OnUploadProgressed(e, uploadContext);
            });

            var updatedHandler = new EventHandler<EntityProcessingEventArgs>((sender, pe) =>
            {
                e.UploadProgresses[entityType].UpdateCompletedCount += pe.Entities.Where(p => !p.HasError).Count();
                e.UploadProgresses[entityType].UpdateFailedCount += pe.Entities.Where(p => p.HasError).Count();
                OnUploadProgressed(e, uploadContext);
            });

            var deletedHandler = new EventHandler<EntityProcessingEventArgs>((sender, pe) =>
            {
                e.UploadProgresses[entityType].DeleteCompletedCount += pe.Entities.Where(p => !p.HasError).Count();
                e.UploadProgresses[entityType].DeleteFailedCount += pe.Entities.Where(p => p.HasError).Count();
                OnUploadProgressed(e, uploadContext);
            });

            // Attaching the handlers here lets the provider's Edit and RemovPermanently calls
            // below feed the completed and failed counts for this type.
            entityProvider.AddProcessing += addedHandler;
            entityProvider.EditProcessing += updatedHandler;
            entityProvider.RemoveProcessing += deletedHandler;

            if (deleteKeys.Count > 0)
            {
                int deletedBatchSize = UploadConfigs.GetBatchSize(entityType, OperationActionType.Delete);
                // Batch i takes keys from i times the size. With 25 keys and a size of 10, three
                // batches cover keys 0–9, 10–19 and 20–24.
                int deletedBatchCount = MathHelper.BatchCount(deleteKeys.Count, deletedBatchSize);

                for (int i = 0; i < deletedBatchCount; i++)
                {
                    var entitiesToBeDeleted = uploader.GetEntities(accountKey, entityType, deleteKeys.Skip(i * deletedBatchSize).Take(deletedBatchSize), cancelToken);

                    cancelToken.ThrowIfCancellationRequested();
                    // Entities are removed on the server by their IDs first, and only then deleted
                    // permanently from local storage.
                    uploader.Remove(accountKey, entitiesToBeDeleted.Select(p => p.ID), cancelToken);

                    entityProvider.RemovPermanently(entitiesToBeDeleted, cancelToken);
                }
                // Once all batches finish, the completed count is set to the full delete list,
                // replacing whatever the RemoveProcessing handler had summed.
                e.UploadProgresses[entityType].DeleteCompletedCount = uploadContext.EntityContexts[entityType].EntityToBeDeleted.Count;
                OnUploadProgressed(e, uploadContext);
            }

            if (addKeys.Count > 0)
            {
                int addedBatchSize = UploadConfigs.GetBatchSize(entityType, OperationActionType.New);
                int addedBatchCount = MathHelper.BatchCount(addKeys.Count, addedBatchSize);

                for (int i = 0; i < addedBatchCount; i++)
                {
                    var entitiesToBeAdded = uploader.GetEntities(accountKey, entityType, addKeys.Skip(i * addedBatchSize).Take(addedBatchSize).ToList(), cancelToken);

                    // An entity that already carries a sync error other than Success or
                    // NothingToSync gets the matching error detail and is not validated. Every
                    // other entity runs Validate.
                    entitiesToBeAdded.Everyone(p =>
                        {
                            if (p.SyncErrorCode != ErrorCode.Success && p.SyncErrorCode != ErrorCode.NothingToSync)
                            {
                                p.Errors.Add(ErrorDetailDefination.ErrorDetails[p.SyncErrorCode]);
                            }
                            else
                            {
                                p.Validate();
                            }
                        });

                    uploader.ValidateParentID(entitiesToBeAdded);

                    // Only entities without errors are sent to the server; the rest still reach
                    // the local Edit below.
                    var validEntities = entitiesToBeAdded.Where(p => !p.HasError).ToList();

                    if (validEntities.Count > 0)
                    {
                        // SyncDate is stamped with the local clock's tick count just before the
                        // send.
                        validEntities.Everyone(p => p.SyncDate = DateTime.Now.Ticks);
                        var ids = uploader.Add(accountKey, validEntities, cancelToken);
                        cancelToken.ThrowIfCancellationRequested();

                        // The returned ids are matched by position, so ids[index] belongs to
                        // validEntities[index]. An entity that picked up an error during Add keeps
                        // its ID and status.
                        validEntities.Everyone((p, index) =>
                        {
                            if (!p.HasError)
                            {
                                p.ID = ids[index];
                                p.SyncStatus = SyncStatusType.UpToDate;
                            }
                        });
                    }

                    // For this Edit, the add handler temporarily replaces the update handler, so
                    // saving the added batch counts as add completions or failures. The original
                    // handler is restored afterwards. The whole batch, invalid entities included,
                    // is saved.
                    entityProvider.EditProcessing -= updatedHandler;
                    entityProvider.EditProcessing += addedHandler;
                    // Every column is written except primary keys, ServerCreatedDate,
                    // ServerModifiedDate and the table's own CreatedDate.
                    entityProvider.Edit(entitiesToBeAdded, cancelToken,
                                        fieldsToUpdate: FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType]]
                                        .Where(p => !p.IsPrimaryKey && p.Name != "ServerCreatedDate" && p.Name != "ServerModifiedDate" && p.FieldName != string.Format("{0}.CreatedDate", EntityDataAccessCache.EntityTypeNames[entityType]))
                                        .Select(p => p.FieldName), logOperatingEntities: true);
                    entityProvider.EditProcessing -= addedHandler;
                    entityProvider.EditProcessing += updatedHandler;
                }
            }

            if (updateKeys.Count > 0)
            {
                int updatedBatchSize = UploadConfigs.GetBatchSize(entityType, OperationActionType.Update);
                int updatedBatchCount = MathHelper.BatchCount(updateKeys.Count, updatedBatchSize);

                for (int i = 0; i < updatedBatchCount; i++)
                {
                    var entitiesToBeUpdated = uploader.GetEntities(accountKey, entityType, updateKeys.Skip(i * updatedBatchSize).Take(updatedBatchSize).ToList(), cancelToken);

                    entitiesToBeUpdated.Everyone(p =>
                        {
                            if (p.SyncErrorCode != ErrorCode.Success && p.SyncErrorCode != ErrorCode.NothingToSync)
                            {
                                p.Errors.Add(ErrorDetailDefination.ErrorDetails[p.SyncErrorCode]);
                            }
                            else
                            {
                                // Updates are validated with the uploader's IgnoreValidateFileds
                                // excluded; adds are validated in full.
                                p.Validate(uploader.IgnoreValidateFileds);
                            }
                        });

                    var validEntities = entitiesToBeUpdated.Where(p => !p.HasError).ToList();

                    if (validEntities.Count > 0)
                    {
                        validEntities.Everyone(p => p.SyncDate = DateTime.Now.Ticks);
                        // Cancellation is checked after stamping and before the server edit, so a
                        // cancelled batch is not sent.
                        cancelToken.ThrowIfCancellationRequested();

                        uploader.Edit(accountKey, validEntities, cancelToken);
                    }

                    // Entities that gained an error from the server Edit keep their current
                    // SyncStatus.
                    validEntities.Everyone(p =>
                    {
                        if (!p.HasError)
                        {
                            p.SyncStatus = SyncStatusType.UpToDate;
                        }
                    });

                    // The batch is split again after the server call because Edit can add errors
                    // to entities that passed validation.
                    var validatedEntities = entitiesToBeUpdated.Where(p => !p.HasError).ToList();
                    var invalidatedEntities = entitiesToBeUpdated.Where(p => p.HasError).ToList();

                    // Entities that passed and entities that failed are both saved with operation
                    // logging, so each is counted as completed or failed.
                    entityProvider.Edit(validatedEntities,
                        cancelToken,
                        fieldsToUpdate: FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType]]
                        .Where(p => !p.IsPrimaryKey && p.Name != "ServerCreatedDate" && p.Name != "ServerModifiedDate" && p.FieldName != string.Format("{0}.CreatedDate", EntityDataAccessCache.EntityTypeNames[entityType]))
                        .Select(p => p.FieldName), logOperatingEntities: true);

                    // Failed updates are saved in a separate call and reach updatedHandler, where
                    // HasError counts them as failures.
                    entityProvider.Edit(invalidatedEntities,
                        cancelToken,
                        fieldsToUpdate: FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType]]
                        .Where(p => !p.IsPrimaryKey && p.Name != "ServerCreatedDate" && p.Name != "ServerModifiedDate" && p.FieldName != string.Format("{0}.CreatedDate", EntityDataAccessCache.EntityTypeNames[entityType]))
                        .Select(p => p.FieldName), logOperatingEntities: true);
                }
            }

            // Sub-types are processed only after this type's own deletes, adds and updates are
            // done.
            var subEntityTypes = EntityRelation.GetSubEntityTypes(entityType);
            if (subEntityTypes.Count > 0)
            {
                foreach (EntityType type in subEntityTypes)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    Upload(type, accountKey, uploadContext, cancelToken, e);
                }
            }

            // Runs once for each type visited, after all of its sub-types, using that type's
            // uploader.
            SaveRemainedQuota(accountKey, uploader);
        }

        /// <summary>
        /// Stores the uploader's remaining quota for the account only when the uploader reports
        /// one.
        /// </summary>
        private void SaveRemainedQuota(int accountKey, IEntityUploader uploader)
        {
            if (uploader.RemainedQuota != null)
            {
                Lannemex.Punchline.EntityProvider.AccontEntityGlobalProvider.SaveRemainedQuota(accountKey, uploader.RemainedQuota.Value);
            }
        }

        /// <summary>
        /// Before each raise, the add, update and delete totals are reset from the context for
        /// every type recorded so far, so totals set directly on the args are replaced by the list
        /// sizes.
        /// </summary>
        private void OnUploadProgressed(UploadProcessingEventArgs e, UploadContext uploadContext)
        {
            foreach (EntityType et in uploadContext.EntityContexts.Keys)
            {
                e.UploadProgresses[et].AddCount = uploadContext.EntityContexts[et].EntityToBeAdded.Count;
                e.UploadProgresses[et].UpdateCount = uploadContext.EntityContexts[et].EntityToBeUpdated.Count;
                e.UploadProgresses[et].DeleteCount = uploadContext.EntityContexts[et].EntityToBeDeleted.Count;
            }

            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list, even if a handler unsubscribes in between.
            var uploading = Uploading;
            if (uploading != null)
            {
                // Listeners are invoked synchronously on the uploading thread, so they read the
                // shared event args before this method changes it again.
                uploading(this, e);
            }
        }

        /// <summary>
        /// The password is cached for the account before the upload begins, so it is already in
        /// place for the work that follows.
        /// </summary>
        public void Upload(int accountKey, string password, EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            AccontEntityGlobalProvider.CachePassword(accountKey, password);
            Upload(accountKey, sourceType, sourceKeys, cancelToken);
        }


        /// <summary>
        /// Caches the password, then uploads every key of entityType under the account.
        /// </summary>
        public void Upload(int accountKey, string password, EntityType entityType, CancellationToken cancelToken)
        {
            AccontEntityGlobalProvider.CachePassword(accountKey, password);
            Upload(accountKey, entityType, cancelToken);
        }


        /// <summary>
        /// Caches the password, then runs the account-wide upload starting from Account.
        /// </summary>
        public void Upload(int accountKey, string password, CancellationToken cancelToken)
        {
            AccontEntityGlobalProvider.CachePassword(accountKey, password);
            Upload(accountKey, cancelToken);
        }
    }
}
