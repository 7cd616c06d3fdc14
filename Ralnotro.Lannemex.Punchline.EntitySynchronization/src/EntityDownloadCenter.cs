/*
 * Pulls server-side changes for an account into the local database, either for the whole account,
 * for chosen campaigns or for chosen entities of one type. Each public entry point creates a fresh
 * DownloadContext and DownloadProcessingEventArgs and threads both through every step.
 * DownloadFile runs first, because in File mode it sets the context's FileName that every
 * downloader from EntityDownloaderFactory is built with. GetChanges then walks the entity-type
 * tree from a root type and fills the per-type add, update and delete ID lists in the context.
 * Download walks the same tree again to apply those lists in batches, and the CSV file is deleted
 * last. Progress counts are recomputed from the context lists before every Downloading event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.IO;
using System.Runtime.Remoting.Messaging;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// 实体下载（同步）中心
    /// </summary>
    public class EntityDownloadCenter : IEntityDownloadCenter
    {
        /// <summary>
        /// 每批下载数量
        /// </summary>
        public const int BATCHSIZE = 500;

        /// <summary>
        /// 下载过程事件
        /// </summary>
        public event EventHandler<DownloadProcessingEventArgs> Downloading;

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="entityType">实体类型</param>
        /// <param name="accountKey">账户Key</param>
        /// <param name="entityKeys">实体EntityKeys</param>
        public void Download(EntityType entityType, int accountKey, IEnumerable<int> entityKeys, DownloadOption option, DownloadMode mode, CancellationToken cancelToken)
        {
            // The args object and the context are shared by every later call for this request, so
            // the progress counts keep adding up across all entity types.
            var downloadProcessingEventArgs = new DownloadProcessingEventArgs();
            var downloadContext = new DownloadContext();

            // 1.获取待处理客户端实体列表
            List<long> clientChangedEntityIDs = EntityKeyDataAccess.GetEntityIDs(entityType, entityType, accountKey, entityKeys);

            // The cancellation check comes after the local ID lookup, before any file or network
            // work starts.
            cancelToken.ThrowIfCancellationRequested();

            // Only a campaign download passes its IDs on to limit the file download; every other
            // type passes null in place of an ID list.
            if (entityType == EntityType.Campaign)//如果是计划，则按计划下载文件
            {
                // This must run before GetChanges, because in File mode it sets
                // downloadContext.FileName, which the downloaders read.
                this.DownloadFile(accountKey, clientChangedEntityIDs, mode, cancelToken, downloadProcessingEventArgs,
                    downloadContext);
            }
            else //其他走默认下载
            {
                // For non-campaign types no ID list reaches the file downloader, while GetChanges
                // below still uses clientChangedEntityIDs as both parent IDs and scope.
                this.DownloadFile(accountKey, null, mode, cancelToken, downloadProcessingEventArgs, downloadContext);
            }
            

            //获取比较变更
            GetChanges(entityType, accountKey, clientChangedEntityIDs, option, mode, downloadContext, cancelToken, downloadProcessingEventArgs, clientChangedEntityIDs);

             // 因为指定了下载范围，可能在其他操作中先处理了，这里处理这种情况
            downloadContext.EntityContexts[entityType].EntityToBeAdded = clientChangedEntityIDs.Intersect(downloadContext.EntityContexts[entityType].EntityToBeAdded).ToList();
            // After these three intersections, the root type's lists hold only IDs from
            // clientChangedEntityIDs. The sub-type lists filled by the recursion in GetChanges are
            // not trimmed here.
            downloadContext.EntityContexts[entityType].EntityToBeDeleted = clientChangedEntityIDs.Intersect(downloadContext.EntityContexts[entityType].EntityToBeDeleted).ToList();
            // Example: if the requested IDs are {5, 7} and the update list is {7, 9}, only 7 stays
            // to be updated.
            downloadContext.EntityContexts[entityType].EntityToBeUpdated = clientChangedEntityIDs.Intersect(downloadContext.EntityContexts[entityType].EntityToBeUpdated).ToList();

            //下载变更
            Download(entityType, accountKey, option, mode, downloadContext, cancelToken, downloadProcessingEventArgs);

            // The CSV is kept in test runs and is removed only after the whole Download tree has
            // finished. Any exception thrown earlier skips this step.
            if (!AppVariables.IsTest)
            {
                // In Http mode no file was written, so FileName is never checked.
                if (mode == DownloadMode.File)//如果是文件下载，则删除本地文件
                {
                    if (File.Exists(downloadContext.FileName))
                    {
                        // Exists is checked first, so a missing file is skipped instead of raising
                        // an error.
                        File.Delete(downloadContext.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="option"></param>
        /// <param name="mode"></param>
        /// <param name="cancelToken"></param>
        public void DownloadAll(int accountKey, DownloadOption option, DownloadMode mode, CancellationToken cancelToken)
        {
            // DownloadAll is the only entry point that raises the Begin and CalculateCompleted
            // stages; the other entry points report from the downloading or calculating stage
            // onward.
            var downloadProcessingEventArgs = new DownloadProcessingEventArgs();
            var downloadContext = new DownloadContext();

            // At this point no entity type has a context yet, so the event goes out with no
            // per-type counts filled in.
            downloadProcessingEventArgs.DownloadStage = DownloadStageType.Begin;
            // Listeners get this Begin event before the file download starts.
            OnDownloadProgressed(downloadProcessingEventArgs, downloadContext);

            // A null ID list here means the file download is not limited to chosen campaigns.
            this.DownloadFile(accountKey, null, mode, cancelToken, downloadProcessingEventArgs, downloadContext);

            // The account is the root of the tree, with its own key as the only parent ID. No
            // scope is passed, so every change found for the account and its sub-types is kept.
            GetChanges(EntityType.Account, accountKey, new List<long> { (long)accountKey }, option, mode, downloadContext, cancelToken, downloadProcessingEventArgs);

            // At this point every per-type list in the context is final, so the counts sent with
            // this event are the totals that processing will work through.
            downloadProcessingEventArgs.DownloadStage = DownloadStageType.CalculateCompleted;
            OnDownloadProgressed(downloadProcessingEventArgs, downloadContext);

            // Runs the apply phase from the account root. It recurses into every sub-type in the
            // order EntityRelation gives.
            Download(EntityType.Account, accountKey, option, mode, downloadContext, cancelToken, downloadProcessingEventArgs);

            // The same cleanup as in the typed Download: the CSV is removed only in File mode and
            // never in test runs.
            if (!AppVariables.IsTest)
            {
                if (mode == DownloadMode.File)//如果是文件下载，则删除本地文件
                {
                    if (File.Exists(downloadContext.FileName))
                    {
                        File.Delete(downloadContext.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// 获取所有变更
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="accountKey"></param>
        /// <param name="entityIDs"></param>
        /// <param name="option"></param>
        /// <param name="downloadContext"></param>
        /// <param name="cancelToken"></param>
        /// <param name="e"></param>
        private void GetChanges(EntityType entityType, int accountKey, IEnumerable<long> entityIDs, DownloadOption option, DownloadMode mode, DownloadContext downloadContext, CancellationToken cancelToken, DownloadProcessingEventArgs e, IEnumerable<long> scope = null)
        {
            // The downloader is built before the mode check, so an unsupported mode still reaches
            // the factory before the exception below is thrown.
            var serverEntityDownloader = EntityDownloaderFactory.Get(entityType, mode, downloadContext.FileName);

            // The mode decides which stage is reported. Recent and any other value stop the whole
            // download with NotSupportedException.
            switch (mode)
            {
                case DownloadMode.Http:
                    // Http reports the real type being calculated. File mode always reports
                    // Account with the Downloading stage, whatever type is being processed.
                    e.EntityType = entityType;
                    e.DownloadStage = DownloadStageType.Calculating;
                    OnDownloadProgressed(e, downloadContext);
                    break;
                case DownloadMode.File:
                    e.EntityType = EntityType.Account;
                    e.DownloadStage = DownloadStageType.Downloading;
                    OnDownloadProgressed(e, downloadContext);
                    break;
                case DownloadMode.Recent:
                default:
                    throw new NotSupportedException();
            }

            // Changes are fetched for the children of the given parent IDs. For the root call,
            // these are the requested IDs themselves.
            EntityDownloadContext changes = serverEntityDownloader.GetChangesByParent(accountKey, entityIDs, cancelToken);
            // TakeServer merges the server's lists as they are. TakeLocal goes through a filtered
            // copy in the branch below.
            if (option == DownloadOption.TakeServer)
            {
                // The lists are merged into the context entry for this type rather than assigned,
                // so a type reached more than once adds to its earlier lists.
                downloadContext.EntityContexts[entityType].Merge(changes);
            }
            else
            {
                // The TakeLocal copy differs only in its delete list. Add and update lists are
                // reused as they are.
                EntityDownloadContext takeLocalChanges = new EntityDownloadContext();
                // Delete IDs equal to 0 are dropped under TakeLocal only. For example, server
                // deletes {0, 12} become {12}.
                takeLocalChanges.EntityToBeDeleted = changes.EntityToBeDeleted.Where(p => p != 0).ToList();
                takeLocalChanges.EntityToBeAdded = changes.EntityToBeAdded;
                takeLocalChanges.EntityToBeUpdated = changes.EntityToBeUpdated;
                downloadContext.EntityContexts[entityType].Merge(takeLocalChanges);
            }
            // 指定了下载范围时，先按范围裁剪本级变更，下级只在范围内的实体下计算
            if (scope != null)
            {
                // The scope is intersected with this type's merged lists, so entries merged before
                // this call are also trimmed to the scope.
                downloadContext.EntityContexts[entityType].EntityToBeAdded = scope.Intersect(downloadContext.EntityContexts[entityType].EntityToBeAdded).ToList();
                downloadContext.EntityContexts[entityType].EntityToBeDeleted = scope.Intersect(downloadContext.EntityContexts[entityType].EntityToBeDeleted).ToList();
                downloadContext.EntityContexts[entityType].EntityToBeUpdated = scope.Intersect(downloadContext.EntityContexts[entityType].EntityToBeUpdated).ToList();
            }
            // This event is sent after merging and trimming, so its counts include this type's
            // final lists.
            OnDownloadProgressed(e, downloadContext);

            // An empty list of sub-types ends the recursion.
            var entitySubTypes = EntityRelation.GetSubEntityTypes(entityType);
            if (entitySubTypes.Count != 0)
            {
                // 计算添删改
                foreach (var entitySubType in entitySubTypes)
                {
                    // Cancellation is checked before each sub-type, and sub-types are processed
                    // depth-first.
                    cancelToken.ThrowIfCancellationRequested();
                    // The sub-type's parent IDs are this type's TotalEntities after trimming. No
                    // scope is passed, so nothing is trimmed below the root.
                    GetChanges(entitySubType, accountKey, downloadContext.EntityContexts[entityType].TotalEntities, option, mode, downloadContext, cancelToken, e);
                }
            }
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="accountKey"></param>
        /// <param name="option"></param>
        /// <param name="downloadContext"></param>
        /// <param name="cancelToken"></param>
        /// <param name="e"></param>
        private void Download(EntityType entityType, int accountKey, DownloadOption option, DownloadMode mode, DownloadContext downloadContext, CancellationToken cancelToken, DownloadProcessingEventArgs e)
        {
            // The context lists are already final here, so this event reports the full add, update
            // and delete totals for every type.
            e.EntityType = entityType;
            e.DownloadStage = DownloadStageType.Processing;
            OnDownloadProgressed(e, downloadContext);

            // This provider writes to the local store and raises events per chunk, which the two
            // handlers below turn into completed counts for this type.
            IEntityProvider localEntityProvider = EntityProviderFactory.GetEntityProvider(entityType);
            // Each handler captures this call's entityType, so a recursive call for a sub-type
            // adds to its own counters.
            EventHandler<EntityProcessingEventArgs> onAddProcessed = (sender, pe) =>
            {
                e.DownloadProgresses[entityType].AddCompletedCount += pe.FinishedCount;
                OnDownloadProgressed(e, downloadContext);
            };
            // Update progress is counted through this handler. The TakeLocal delete branch
            // detaches it while it runs.
            EventHandler<EntityProcessingEventArgs> onEditProcessed = (sender, pe) =>
            {
                e.DownloadProgresses[entityType].UpdateCompletedCount += pe.FinishedCount;
                OnDownloadProgressed(e, downloadContext);
            };
            // The handlers are attached before any Add or Edit call, so every chunk the provider
            // reports is counted.
            localEntityProvider.AddProcessing += onAddProcessed;
            localEntityProvider.EditProcessing += onEditProcessed;
            // This downloader reads the same FileName set by DownloadFile, so in File mode its
            // data comes from the downloaded CSV.
            var serverEntityDownloader = EntityDownloaderFactory.Get(entityType, mode, downloadContext.FileName);

            int batchCount = 0;

            // New entities are added in batches of BATCHSIZE IDs.
            batchCount = MathHelper.BatchCount(downloadContext.EntityContexts[entityType].EntityToBeAdded.Count, BATCHSIZE);
            for (int i = 0; i < batchCount; i++)
            {
                cancelToken.ThrowIfCancellationRequested();
                // Batch i covers list positions i*500 to i*500+499. For example, with 1,203 IDs,
                // batch 2 takes only the last 203.
                var batchKeys = downloadContext.EntityContexts[entityType].EntityToBeAdded.Skip(i * BATCHSIZE).Take(BATCHSIZE).ToList();
                // One timestamp is taken per batch, so every entity in a batch gets the same
                // dates, and SyncDate stores the same moment as ticks.
                DateTime start = DateTime.Now;
                var entities = serverEntityDownloader.GetServerEntities(accountKey, batchKeys, cancelToken).ToList();
                entities.Everyone(p => { p.CreatedDate = start; p.ModifiedDate = start; p.SyncDate = start.Ticks; });//新增实体的CreatedDate和ModifiedDate应该为本地时间
                // The entities are added through the provider, so its AddProcessing events update
                // AddCompletedCount. The event below then reports the new counts.
                localEntityProvider.Add(entities, cancelToken, false, false, 0);
                OnDownloadProgressed(e, downloadContext);
            }


            //修改实体
            batchCount = MathHelper.BatchCount(downloadContext.EntityContexts[entityType].EntityToBeUpdated.Count, BATCHSIZE);
            for (int i = 0; i < batchCount; i++)
            {
                cancelToken.ThrowIfCancellationRequested();
                // Updates use the same batching as adds. Each batch is fetched from the server and
                // then handled by the chosen option.
                var batchKeys = downloadContext.EntityContexts[entityType].EntityToBeUpdated.Skip(i * BATCHSIZE).Take(BATCHSIZE).ToList();
                DateTime start = DateTime.Now;

                var serverEntities = serverEntityDownloader.GetServerEntities(accountKey, batchKeys, cancelToken).ToList();
                // This maps server IDs to local keys. Every non-account entity in the batch needs
                // an entry here, or the lookup below throws.
                var entityKeys = EntityKeyDataAccess.GetEntityMappingKeys(entityType, accountKey, batchKeys);
                // Keys are matched to server entities by ID; an account's key is the account key.
                serverEntities.Everyone(p => p.Key = entityType == EntityType.Account ? accountKey : entityKeys[p.ID]);
                // TakeServer overwrites the local copy without comparing it. Any conflict record
                // stored for these entities is removed first.
                if (option == DownloadOption.TakeServer)
                {
                    // The conflict status is reset to None, so an entity that was flagged before
                    // is shown as settled once the server copy is taken.
                    serverEntities.Everyone(p => { p.SyncDate = start.Ticks; p.ModifiedDate = start; p.ConflictStatus = ConflictStatusType.None; });
                    using (var conn = SqliteHelper.CreateConnection())
                    {
                        conn.Open();
                        using (var tran = conn.BeginTransaction())
                        {
                            // Conflict rows are removed in their own committed transaction before
                            // the edit. If the edit then fails, those rows stay removed.
                            DataAccessFactory.GetEntityConflictDataAccess(entityType).Remove(serverEntities, cancelToken, tran);
                            tran.Commit();
                        }
                    }
                    // Only the fields returned by GetEditFileds are written.
                    localEntityProvider.Edit(serverEntities, cancelToken, serverEntityDownloader.GetEditFileds(), false, false, true, true, false, 0);
                }
                else // TakeLocal
                {
                    // Two lookups give the local entities in this batch that were edited or
                    // deleted, and their stored backups. Together these decide each entity's
                    // outcome below.
                    var removeOrEditEntities = serverEntityDownloader.GetLocalChangedEntities(accountKey, batchKeys, cancelToken);
                    var backupEntities = serverEntityDownloader.GetLocalBackupEntities(accountKey, batchKeys, cancelToken);

                    // ToDictionary throws if an ID appears twice, so each list must hold at most
                    // one entity per ID.
                    var removeOrEditEntitiesDic = removeOrEditEntities.ToDictionary(p => p.ID);
                    var backupEntitiesDic = backupEntities.ToDictionary(p => p.ID);

                    // Each server entity goes into exactly one of these four lists.
                    // noChangeEntities holds the local entity, and the other three hold the server
                    // entity.
                    var overwirteEntities = new List<IEntity>();//直接更新，无冲突
                    var removedConflictEntities = new List<IEntity>();//服务端删除，本地修改导致的冲突
                    var editConflictEntities = new List<IEntity>();//服务端修改，本地修改导致的冲突
                    var noChangeEntities = new List<IEntity>();

                    serverEntities.Everyone(p =>
                                           {
                                               // An entity with no local change is simply
                                               // overwritten with the server copy.
                                               if (removeOrEditEntitiesDic.ContainsKey(p.ID))//本地修改或删除
                                               {
                                                   var removeOrEditEntity = removeOrEditEntitiesDic[p.ID];
                                                   // Local deletion: if the server copy equals the
                                                   // local one, nothing is recorded. Otherwise a Diff
                                                   // conflict is recorded.
                                                   if (removeOrEditEntity.SyncStatus == SyncStatusType.LocalDeleted)//服务端条目取消
                                                   {
                                                       if (p.Equals(removeOrEditEntity))//本地无修改
                                                       {
                                                           noChangeEntities.Add(removeOrEditEntity);//对于该种情况（服务端更改，本地也有更改，最终结果各字段一致），不作处理
                                                       }
                                                       else
                                                       {
                                                           // References from the local entity are applied to
                                                           // the server copy before it is stored as a conflict.
                                                           EntityTransition.ReferenceChange(p, removeOrEditEntity);
                                                           p.ConflictStatus = ConflictStatusType.Diff;
                                                           removedConflictEntities.Add(p);
                                                       }
                                                   }
                                                   else//本地修改
                                                   {
                                                       // Every locally edited entity must have a backup
                                                       // with the same ID, or this indexer throws
                                                       // KeyNotFoundException.
                                                       var backupEntity = backupEntitiesDic[removeOrEditEntity.ID];
                                                       // If the server copy equals the backup, the server
                                                       // has not changed since the last sync, so the local
                                                       // edit stays and nothing is written.
                                                       if (p.Equals(backupEntity))//本地无修改
                                                       {
                                                           noChangeEntities.Add(removeOrEditEntity);//对于该种情况（服务端更改，本地也有更改，最终结果各字段一致），不作处理
                                                       }
                                                       else
                                                       {
                                                           EntityTransition.ReferenceChange(p, removeOrEditEntity);
                                                           // After references are aligned, a server copy equal
                                                           // to the local edit means both sides made the same
                                                           // change, so it is marked SameChange rather than
                                                           // Diff.
                                                           if (p.Equals(removeOrEditEntity))//与本地修改保持一致
                                                           {
                                                               p.ConflictStatus = ConflictStatusType.SameChange;
                                                           }
                                                           else
                                                           {
                                                               p.ConflictStatus = ConflictStatusType.Diff;
                                                           }
                                                           editConflictEntities.Add(p);
                                                       }
                                                   }
                                               }
                                               else//直接更新
                                               {
                                                   overwirteEntities.Add(p);
                                               }
                                           });
                    // Unchanged entities are never passed to Edit, so they are added to the
                    // completed count directly. This lets the update total still be reached.
                    e.DownloadProgresses[entityType].UpdateCompletedCount += noChangeEntities.Count;
                    OnDownloadProgressed(e, downloadContext);

                    // Both kinds of conflict are handled alike from here on. They differ only in
                    // the ConflictStatus already set on each entity.
                    var allConflicts = removedConflictEntities.Union(editConflictEntities).ToList();
                    allConflicts.Everyone(p => { p.SyncDate = start.Ticks; p.ModifiedDate = start; });
                    // If nothing conflicts, the conflict table is left alone and only the
                    // overwrite step below runs.
                    if (allConflicts.Count > 0)
                    {
                        using (var conn = SqliteHelper.CreateConnection())
                        {
                            conn.Open();
                            using (var tran = conn.BeginTransaction())
                            {
                                // Existing conflict rows for these keys are removed first, so each
                                // entity keeps a single conflict row holding the latest server
                                // copy.
                                DataAccessFactory.GetEntityConflictDataAccess(entityType).Remove(allConflicts.Select(p => p.Key), cancelToken, tran);
                                // The server copy is stored with every column of the entity's
                                // _Conflict table except ConflictStatus.
                                DataAccessFactory.GetEntityConflictDataAccess(entityType).Add(allConflicts,
                                                                              FieldMetadata.FieldsInTables[
                                                                                  EntityDataAccessCache.EntityTypeNames
                                                                                      [entityType] + "_Conflict"]
                                                                                  .Where(
                                                                                      p => p.Name != "ConflictStatus")
                                                                                  .Select(p => p.FieldName).ToList(), cancelToken, tran);

                                tran.Commit();
                            }
                        }

                        // In the main table only ConflictStatus and SyncDate change, so the local
                        // edit stays in place next to the stored server copy.
                        localEntityProvider.Edit(allConflicts, cancelToken, FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType]].Where(p => p.Name == "ConflictStatus" || p.Name == "SyncDate").Select(p => p.FieldName), false, false, false, false, false, 0);
                    }

                    // Entities with no local change take the server values in full and are marked
                    // as settled.
                    overwirteEntities.Everyone(p => { p.SyncDate = start.Ticks; p.ModifiedDate = start; p.ConflictStatus = ConflictStatusType.None; });
                    localEntityProvider.Edit(overwirteEntities, cancelToken, serverEntityDownloader.GetEditFileds(), false, false, true, true, false, 0);
                }
                // This event fires once per update batch, whichever option is used.
                OnDownloadProgressed(e, downloadContext);
            }
            // 删除实体
            if (downloadContext.EntityContexts[entityType].EntityToBeDeleted.Count != 0)
            {
                // Under TakeServer all deletes run in one transaction and are counted in one step.
                // TakeLocal works in batches.
                if (option == DownloadOption.TakeServer)
                {
                    // This connection comes from CreateConnectionWithForeign, unlike the plain
                    // connections used for conflict edits. It is used here and for the TakeLocal
                    // removals below.
                    using (var conn = SqliteHelper.CreateConnectionWithForeign())
                    {
                        conn.Open();
                        using (var tran = conn.BeginTransaction())
                        {
                            cancelToken.ThrowIfCancellationRequested();
                            // Conflict and backup rows are removed before the entity rows, all in
                            // the same transaction, so either all three removals are committed or
                            // none.
                            DataAccessFactory.GetEntityConflictDataAccess(entityType).Remove(downloadContext.EntityContexts[entityType].EntityToBeDeleted, cancelToken, tran);
                            DataAccessFactory.GetEntityBackupDataAccess(entityType).Remove(downloadContext.EntityContexts[entityType].EntityToBeDeleted, cancelToken, tran);
                            DataAccessFactory.GetEntityDataAccess(entityType).Remove(downloadContext.EntityContexts[entityType].EntityToBeDeleted, cancelToken, tran);
                            tran.Commit();
                        }
                    }
                    // The whole delete list is counted at once after the commit.
                    e.DownloadProgresses[entityType].DeleteCompletedCount += downloadContext.EntityContexts[entityType].EntityToBeDeleted.Count;
                    OnDownloadProgressed(e, downloadContext);
                }
                else// TakeLocal
                {
                    //删除过程中的修改不计入修改数
                    localEntityProvider.EditProcessing -= onEditProcessed;

                    // Each batch of local entities is split into conflicts, which are kept and
                    // flagged, and noConflicts, which are removed.
                    batchCount = MathHelper.BatchCount(downloadContext.EntityContexts[entityType].EntityToBeDeleted.Count, BATCHSIZE);
                    for (int i = 0; i < batchCount; i++)
                    {
                        cancelToken.ThrowIfCancellationRequested();
                        var localEntities = serverEntityDownloader.GetLocalEntities(accountKey, downloadContext.EntityContexts[entityType].EntityToBeDeleted.Skip(i * BATCHSIZE).Take(BATCHSIZE), cancelToken).ToList();
                        var conflicts = new List<IEntity>();
                        var noConflicts = new List<IEntity>();
                        // This returns, for each key in the batch, whether something below that
                        // entity changed locally. A key missing from the result counts as
                        // unchanged.
                        var subEntityChanges = serverEntityDownloader.CheckSubLocalChange(entityType, localEntities.Select(p => p.Key), cancelToken);
                        localEntities.Everyone(p =>
                        {
                            // An entity becomes a conflict if it is not UpToDate, or if any of its
                            // sub-entities changed locally. Only clean entities with clean
                            // children are deleted.
                            if (p.SyncStatus != SyncStatusType.UpToDate || (subEntityChanges.ContainsKey(p.Key) && subEntityChanges[p.Key]))
                            {
                                if (p.SyncStatus == SyncStatusType.LocalDeleted)
                                {
                                    // A local deletion that matches the server's deletion is
                                    // recorded as SameChange. Any other local change gets Deleted.
                                    p.ConflictStatus = ConflictStatusType.SameChange; // 服务端删除，本地同样删除
                                }
                                else
                                {
                                    p.ConflictStatus = ConflictStatusType.Deleted;
                                }
                                // The context's StartDate is used here, not a per-batch timestamp
                                // as in the add and update steps.
                                p.SyncDate = downloadContext.StartDate.Ticks;
                                conflicts.Add(p);
                            }
                            else
                            {
                                noConflicts.Add(p);
                            }
                        });

                        // Only ConflictStatus and SyncDate are written, so the entity's local data
                        // stays for the user to resolve.
                        localEntityProvider.Edit(conflicts, cancelToken, FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType]].Where(p => p.Name == "ConflictStatus" || p.Name == "SyncDate").Select(p => p.FieldName), false, false, false, false, false, 0);

                        using (var conn = SqliteHelper.CreateConnection())
                        {
                            conn.Open();
                            using (var tran = conn.BeginTransaction())
                            {
                                // The flagged keys are passed to SetSubConflict in their own
                                // transaction.
                                DataAccessFactory.GetEntityDataAccess(entityType).SetSubConflict(conflicts.Select(p => p.Key), cancelToken, tran);
                                tran.Commit();
                            }
                        }
                        // Kept conflicts count as completed deletes, so the delete total is
                        // reached even though these rows remain.
                        e.DownloadProgresses[entityType].DeleteCompletedCount += conflicts.Count;

                        OnDownloadProgressed(e, downloadContext);

                        using (var conn = SqliteHelper.CreateConnectionWithForeign())
                        {
                            conn.Open();
                            using (var tran = conn.BeginTransaction())
                            {
                                // Backups are removed by key and entities by object, in one
                                // transaction.
                                DataAccessFactory.GetEntityBackupDataAccess(entityType).Remove(noConflicts.Select(p => p.Key), cancelToken, tran);
                                DataAccessFactory.GetEntityDataAccess(entityType).Remove(noConflicts, cancelToken, tran);
                                tran.Commit();
                            }
                        }
                        e.DownloadProgresses[entityType].DeleteCompletedCount += noConflicts.Count;
                        OnDownloadProgressed(e, downloadContext);
                    }

                    // The update handler is attached again only after every delete batch has run.
                    localEntityProvider.EditProcessing += onEditProcessed;//恢复原下载处理事件
                }
            }

            // A type's own adds, updates and deletes all finish before any of its sub-types are
            // handled.
            var entitySubTypes = EntityRelation.GetSubEntityTypes(entityType);
            if (entitySubTypes.Count > 0)
            {
                foreach (var entitySubType in entitySubTypes)
                {
                    cancelToken.ThrowIfCancellationRequested();
                    Download(entitySubType, accountKey, option, mode, downloadContext, cancelToken, e);
                }
            }

            // The quota is saved after this type and its whole subtree finish, so nested calls
            // each save the value from their own downloader.
            SaveRemainedQuota(accountKey, serverEntityDownloader);
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="campaignIDs"></param>
        /// <param name="cancelToken"></param>
        /// <param name="e"></param>
        /// <param name="downloadContext"></param>
        /// <returns></returns>
        private void DownloadFile(int accountKey, List<long> campaignIDs, DownloadMode mode, CancellationToken cancelToken, DownloadProcessingEventArgs e, DownloadContext downloadContext)
        {
            // In any mode other than File nothing happens here, and FileName stays unset.
            if (mode == DownloadMode.File) // 走文件下载
            {
                // The stage is reported with User as the entity type.
                e.DownloadStage = DownloadStageType.Downloading;
                e.EntityType = EntityType.User;
                OnDownloadProgressed(e, downloadContext);

                //文件全路径名
                string fileName = string.Format(@"{0}\{1}.csv", Path.Combine(AppVariables.BASE_DATA_PATH, "db"), DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ssfff"));
                // The name is stored before the download, so GetChanges and Download can build
                // file-based downloaders from it.
                downloadContext.FileName = fileName;
                var accountFileDownloader = new AccountFileDownloader(fileName);
                //下载文件
                accountFileDownloader.Download(accountKey, campaignIDs, fileName, cancelToken);
                // The file downloader's quota is saved as soon as the file download finishes.
                SaveRemainedQuota(accountKey, accountFileDownloader);

            }
        }

        /// <summary>
        /// 保存账户剩余额度
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="downloader"></param>
        private void SaveRemainedQuota(int accountKey, IEntityDownloader downloader)
        {
            // Nothing is saved when the downloader reports no quota.
            if (downloader.RemainedQuota != null) // 保存账户剩余额度
            {
                AccontEntityGlobalProvider.SaveRemainedQuota(accountKey, downloader.RemainedQuota.Value);
            }
        }

        /// <summary>
        /// 下载进度计数
        /// </summary>
        /// <param name="e"></param>
        /// <param name="downloadContext"></param>
        private void OnDownloadProgressed(DownloadProcessingEventArgs e, DownloadContext downloadContext)
        {
            // Add, update and delete totals are recomputed from the current lists for each type in
            // the context before every event.
            foreach (var entityType in downloadContext.EntityContexts.Keys)
            {
                e.DownloadProgresses[entityType].AddCount = downloadContext.EntityContexts[entityType].EntityToBeAdded.Count;
                e.DownloadProgresses[entityType].UpdateCount = downloadContext.EntityContexts[entityType].EntityToBeUpdated.Count;
                e.DownloadProgresses[entityType].DeleteCount = downloadContext.EntityContexts[entityType].EntityToBeDeleted.Count;
            }
            // Without this check, an event with no subscribers would give a null delegate here.
            if (Downloading != null)
            {
                // Each subscriber is invoked separately, because BeginInvoke needs a delegate with
                // a single target.
                foreach (EventHandler<DownloadProcessingEventArgs> handler in Downloading.GetInvocationList())
                {
                    // BeginInvoke runs each handler asynchronously and returns at once, and the
                    // callback calls EndInvoke to end the call. All handlers receive the same args
                    // object that this class keeps updating.
                    handler.BeginInvoke(this, e, eventResult => ((EventHandler<DownloadProcessingEventArgs>)((AsyncResult)eventResult).AsyncDelegate).EndInvoke(eventResult), null);
                }
            }
        }

        /// <summary>
        /// 获取账户计划缓存数据，可以选择使用计划下载
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public List<Campaign> GetLastetCampaigns(int accountKey, CancellationToken cancelToken)
        {
            // This list is always replaced below, so its initial value is never returned.
            List<Campaign> campaigns = new List<Campaign>();

            // Campaigns are always fetched over Http, with no file name.
            var campaignDownload = EntityDownloaderFactory.Get(EntityType.Campaign, DownloadMode.Http, null);
            // The -1 argument is passed as given. The IDs returned are then fetched as full
            // entities.
            var campaignIDs = campaignDownload.GetEntityIDs(accountKey, -1, cancelToken);
            // Cast fails on any entity that is not a Campaign.
            campaigns = campaignDownload.GetServerEntities(accountKey, campaignIDs, cancelToken).Cast<Campaign>().ToList();

            return campaigns;
        }

        /// <summary>
        /// 使用计划下载
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="campaignIDs"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public void Download(int accountKey, IEnumerable<long> campaignIDs, DownloadOption option, DownloadMode mode, CancellationToken cancelToken)
        {
            // This follows the same steps as the typed Download, with Campaign as the root type
            // and the caller's IDs as parent IDs, scope and file filter.
            var downloadProcessingEventArgs = new DownloadProcessingEventArgs();
            var downloadContext = new DownloadContext();

            // campaignIDs is enumerated several times here: for the file filter, for GetChanges
            // and for each intersection below.
            this.DownloadFile(accountKey, campaignIDs.ToList(), mode, cancelToken, downloadProcessingEventArgs, downloadContext);
            //获取比较变更
            GetChanges(EntityType.Campaign, accountKey, campaignIDs, option, mode, downloadContext, cancelToken, downloadProcessingEventArgs, campaignIDs);

            // 因为指定了下载范围，可能在其他操作中先处理了，这里处理这种情况
            downloadContext.EntityContexts[EntityType.Campaign].EntityToBeAdded = campaignIDs.Intersect(downloadContext.EntityContexts[EntityType.Campaign].EntityToBeAdded).ToList();
            // This trims the campaign lists to the requested IDs. Sub-type lists stay as
            // GetChanges built them.
            downloadContext.EntityContexts[EntityType.Campaign].EntityToBeDeleted = campaignIDs.Intersect(downloadContext.EntityContexts[EntityType.Campaign].EntityToBeDeleted).ToList();
            downloadContext.EntityContexts[EntityType.Campaign].EntityToBeUpdated = campaignIDs.Intersect(downloadContext.EntityContexts[EntityType.Campaign].EntityToBeUpdated).ToList();
            //下载变更
            Download(EntityType.Campaign, accountKey, option, mode, downloadContext, cancelToken, downloadProcessingEventArgs);

            // The CSV is deleted only after the whole apply phase, and never in test runs.
            if (!AppVariables.IsTest)
            {
                if (mode == DownloadMode.File)//如果是文件下载，则删除本地文件
                {
                    if (File.Exists(downloadContext.FileName))
                    {
                        File.Delete(downloadContext.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// 获取账户计划缓存数据，可以选择使用计划下载
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public List<Campaign> GetLastetCampaigns(int accountKey, string password, CancellationToken cancelToken)
        {
            // The password is cached for the account before the campaign lookup runs.
            AccontEntityGlobalProvider.CachePassword(accountKey, password);
            return GetLastetCampaigns(accountKey, cancelToken);
        }

        /// <summary>
        /// 使用计划下载
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="campaignIDs"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public void Download(int accountKey, string password, IEnumerable<long> campaignIDs, DownloadOption option, DownloadMode mode, CancellationToken cancelToken)
        {
            // The password is cached first, then this delegates to the campaign Download with the
            // same arguments.
            AccontEntityGlobalProvider.CachePassword(accountKey, password);

            Download(accountKey, campaignIDs, option, mode, cancelToken);
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="entityType">实体类型</param>
        /// <param name="accountKey">账户Key</param>
        /// <param name="entityKeys">实体EntityKeys</param>
        public void Download(EntityType entityType, int accountKey, string password, IEnumerable<int> entityKeys, DownloadOption option, DownloadMode mode, CancellationToken cancelToken)
        {
            // The password is cached first, then this delegates to the typed Download, which does
            // the work.
            AccontEntityGlobalProvider.CachePassword(accountKey, password);

            Download(entityType, accountKey, entityKeys, option, mode, cancelToken);
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="option"></param>
        /// <param name="mode"></param>
        /// <param name="cancelToken"></param>
        public void DownloadAll(int accountKey, string password, DownloadOption option, DownloadMode mode, CancellationToken cancelToken)
        {
            // The password is cached first, then this delegates to DownloadAll, so the full
            // account sync runs unchanged.
            AccontEntityGlobalProvider.CachePassword(accountKey, password);

            DownloadAll(accountKey, option, mode, cancelToken);
        }
    }
}
