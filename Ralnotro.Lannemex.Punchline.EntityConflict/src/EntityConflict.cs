/*
 * Resolves sync conflicts for one entity type, and optionally its descendant types, then reports
 * conflict counts per entity key. ResolveConflict splits the keys of each resolve option into
 * batches and loads the target entities. It sorts them by ConflictStatus, applies the overwrite
 * calls, deletes rows in one SQLite transaction, clears the status of Diff entities, recurses into
 * sub types when cascading, and raises ResolveProcessing after each batch. The counting methods
 * return per-key dictionaries that subclasses can enrich by overriding the virtual members. The
 * public helper overloads turn an account key and entity IDs into internal keys and then call
 * those virtual members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.EntityConflict
{
    /// <summary>
    /// Base for per-type conflict resolvers: a subclass supplies EntityType, and every data access,
    /// query and metadata lookup here is keyed by that type or by the target type passed in.
    /// </summary>
    public abstract class EntityConflict : IEntityConflict
    {
        /// <summary>
        /// Maximum number of keys handled per batch; 1,201 keys give ceil(1201 / 500) = 3 batches
        /// of 500, 500 and 201.
        /// </summary>
        public const int BATCH_SIZE = 500;

        /// <summary>
        ///  实体解冲突事件
        /// </summary>
        public event EventHandler<ProcessingEventArgs> ResolveProcessing;

        /// <summary>
        /// 实体类型
        /// </summary>
        public abstract EntityType EntityType { get; }

        #region IEntityConflict 成员

        /// <summary>
        /// 解决冲突（只解当前层）
        /// </summary>
        /// <param name="dicEntityKeys"></param>
        /// <param name="scopeOption"></param>
        /// <param name="cancelToken"></param>
        public virtual void ResolveConflict(Dictionary<ConflictResolveOption, IEnumerable<int>> dicEntityKeys, ConflictResolveScopeOption scopeOption, CancellationToken cancelToken)
        {
            // Single-layer resolution is the two-layer case with source and target both set to
            // this resolver's type, so entities are fetched by their own keys.
            ResolveConflict(EntityType, EntityType, dicEntityKeys, scopeOption, cancelToken);
        }

        /// <summary>
        /// 解决两层之间冲突
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="targetType"></param>
        /// <param name="dicEntityKeys"></param>
        /// <param name="scopeOption"></param>
        /// <param name="cancelToken"></param>
        public virtual void ResolveConflict(EntityType sourceType, EntityType targetType, Dictionary<ConflictResolveOption, IEnumerable<int>> dicEntityKeys, ConflictResolveScopeOption scopeOption, CancellationToken cancelToken)
        {
            // Total counts only the keys passed in at this level; a cascading call builds its own
            // ProcessingEventArgs with its own total.
            int totalCount = 0;

            foreach (var optionEntityKeys in dicEntityKeys)
            {
                totalCount += optionEntityKeys.Value.Count();
            }

            ProcessingEventArgs processArgs = new ProcessingEventArgs()
            {
                TotalCount = totalCount,
                FinishedCount = 0
            };

            // All four accessors are bound to targetType, so in a cascading call they act on the
            // sub type's tables while keys still refer to sourceType entities.
            IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(targetType);
            IEntityDataAccess entityDataAccess = DataAccessFactory.GetEntityDataAccess(targetType);
            IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(targetType);
            IEntityConflictDataAccess entityConflictDataAccess = DataAccessFactory.GetEntityConflictDataAccess(targetType);
            foreach (var optionEntityKeys in dicEntityKeys)
            {
                // Cancellation is checked once per option here; inside a batch the token is only
                // passed on to the data-access calls.
                cancelToken.ThrowIfCancellationRequested();
                // An option with zero keys gives zero batches, so it touches no data and raises no
                // progress event.
                int loopCount = (int)Math.Ceiling((optionEntityKeys.Value.Count()) * 1.0 / BATCH_SIZE);
                for (int index = 0; index < loopCount; index++)
                {
                    // Skip and Take enumerate the key sequence again on every batch, so it must
                    // give the same order each time.
                    List<int> currentKeys = optionEntityKeys.Value.Skip(index * BATCH_SIZE).Take(BATCH_SIZE).ToList();
                    List<IEntity> allEntities = new List<IEntity>();
                    // Equal types mean the keys are the entities' own keys; otherwise they are
                    // parent keys and children are found through their Belonged link field.
                    if (sourceType == targetType)
                    {
                        allEntities = GetEntityByKey(EntityType, currentKeys, FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[targetType]].Select(p => p.FieldName).ToList());
                    }
                    else
                    {
                        allEntities = GetEntityByParentKey(sourceType, targetType, currentKeys, FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[targetType]].Select(p => p.FieldName).ToList());
                    }

                    // Entities with Deleted or HigherCampaignConflict status are deleted outright
                    // below, whatever the option; statuses not listed in these filters are loaded
                    // but left untouched.
                    List<IEntity> allConflictEntities = allEntities.Where(p => p.ConflictStatus == ConflictStatusType.Deleted || p.ConflictStatus == ConflictStatusType.HigherCampaignConflict).ToList();
                    // SameChange entities get the same treatment under every option:
                    // OverwriteEntity, then removal of their backup and conflict rows.
                    List<IEntity> currentEntities = allEntities.Where(p => p.ConflictStatus == ConflictStatusType.SameChange).ToList();
                    List<int> currentKeysHasConflict = currentEntities.Select(p => p.Key).ToList();
                    // Only Diff entities depend on the chosen option, and only they are reset to
                    // None and saved at the end of the batch.
                    List<IEntity> subsetEntities = allEntities.Where(p => p.ConflictStatus == ConflictStatusType.Diff).ToList();
                    List<int> subsetKeys = subsetEntities.Select(p => p.Key).ToList();

                    //先移除冲突
                    entityConflictDataAccess.OverwriteEntity(currentKeysHasConflict, cancelToken);
                    // UseOldEntity and any unlisted option both fall through to OverwriteBackup;
                    // these overwrite calls take no transaction, so they run before and apart from
                    // the deletions below.
                    switch (optionEntityKeys.Key)
                    {
                        case ConflictResolveOption.UseCurrentEntity:
                            entityConflictDataAccess.OverwriteEntity(subsetKeys, cancelToken);
                            break;
                        case ConflictResolveOption.UseOldEntity:
                        default:
                            entityConflictDataAccess.OverwriteBackup(subsetKeys, cancelToken);
                            break;
                    }

                    // The deletions share one transaction, so disposing it without reaching Commit
                    // rolls all of them back together.
                    using (var conn = SqliteHelper.CreateConnectionWithForeign())
                    {
                        conn.Open();
                        using (var tran = conn.BeginTransaction())
                        {
                            //删除本次实体相关实体
                            entityDataAccess.Remove(allConflictEntities, cancelToken, tran);
                            // Removed conflict entities also lose their backup rows, so no backup
                            // is left without an entity.
                            entityBackupDataAccess.Remove(allConflictEntities.Select(p => p.Key), cancelToken, tran);

                            entityBackupDataAccess.Remove(currentKeysHasConflict, cancelToken, tran);
                            entityConflictDataAccess.Remove(currentKeysHasConflict, cancelToken, tran);
                            // UseCurrentEntity drops both the backup and the conflict rows of Diff
                            // keys, while UseOldEntity keeps the backup rows and removes only the
                            // conflict rows.
                            switch (optionEntityKeys.Key)
                            {
                                case ConflictResolveOption.UseCurrentEntity:
                                    entityBackupDataAccess.Remove(subsetKeys, cancelToken, tran);
                                    entityConflictDataAccess.Remove(subsetKeys, cancelToken, tran);
                                    break;
                                case ConflictResolveOption.UseOldEntity:
                                default:
                                    entityConflictDataAccess.Remove(subsetKeys, cancelToken, tran);
                                    break;
                            }

                            tran.Commit();
                        }
                    }

                    // Everyone applies the lambda to each Diff entity; SyncDate stores ticks while
                    // ModifiedDate stores the DateTime, both read from the current local time.
                    subsetEntities.Everyone(p =>
                    {
                        p.ConflictStatus = ConflictStatusType.None;
                        p.SyncDate = DateTime.Now.Ticks;
                        p.ModifiedDate = DateTime.Now;
                    });

                    // Edit is limited to the columns whose metadata names are ConflictStatus,
                    // SyncDate and ModifiedDate, so other fields of the loaded entities are not
                    // written back.
                    entityProvider.Edit(subsetEntities, cancelToken, FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[targetType]].Where(p => p.Name == "ConflictStatus" || p.Name == "SyncDate" || p.Name == "ModifiedDate").Select(p => p.FieldName), false, false, false, false, false);

                    //解决下级冲突
                    if (scopeOption == ConflictResolveScopeOption.Cascading)
                    {
                        // Each sub type is resolved with the same option for this batch's keys,
                        // keeping sourceType, so descendants are matched by their Belonged link to
                        // the original source entities.
                        var subEntityTypes = EntityRelation.GetSubEntityTypes(targetType);
                        foreach (var subEntityType in subEntityTypes)
                        {
                            ResolveConflict(sourceType, subEntityType, new Dictionary<ConflictResolveOption, IEnumerable<int>>() { { optionEntityKeys.Key, currentKeys } }, scopeOption, cancelToken);
                        }
                    }

                    // FinishedCount grows by the batch size; handlers get the same args instance,
                    // which later batches keep updating.
                    processArgs.FinishedCount += currentKeys.Count;
                    if (ResolveProcessing != null)
                    {
                        // Each subscriber is started asynchronously through BeginInvoke, and the
                        // callback calls EndInvoke on the delegate taken from the AsyncResult so
                        // the call is completed.
                        foreach (EventHandler<ProcessingEventArgs> handler in ResolveProcessing.GetInvocationList())
                        handler.BeginInvoke(this, processArgs, delegate(IAsyncResult eventResult)
                        {
                            var invokedMethod = ((System.Runtime.Remoting.Messaging.AsyncResult)eventResult).AsyncDelegate
                                as EventHandler<ProcessingEventArgs>;
                            invokedMethod.EndInvoke(eventResult);
                        }, null);
                    }
                }
            }
        }

        /// <summary>
        /// 检测是否包含子实体（针对从顶层排除）
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <returns></returns>
        public virtual Dictionary<int, bool> CheckSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            // Base behaviour reports no conflict for every key; Distinct prevents a duplicate key
            // from making Dictionary.Add throw.
            var conflicts = new Dictionary<int, bool>();
            entityKeys.Distinct().Everyone(p => conflicts.Add(p, false));

            return conflicts;
        }

        /// <summary>
        /// 计算冲突数(针对父实体)
        /// </summary>
        public virtual Dictionary<int, Dictionary<EntityType, int>> CalculateSubsetConflict(IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var conflicts = new Dictionary<int, Dictionary<EntityType, int>>();
            // Each key maps to an empty per-type count map, so a subclass that adds no children
            // yields only the self count in CalculateConflictWithSubset; keys must be distinct
            // because Add throws on a duplicate.
            entityKeys.Everyone(p => conflicts.Add(p, new Dictionary<EntityType, int>()));

            return conflicts;
        }

        /// <summary>
        /// 计算冲突数(针对当前实体及其子集)
        /// </summary>
        public virtual Dictionary<int, Dictionary<EntityType, int>> CalculateConflictWithSubset(IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            IEntityConflictDataAccess conflictDataAccess = DataAccessFactory.GetEntityConflictDataAccess(EntityType);
            // The self counts come from the conflict table of this resolver's own type and may
            // lack keys that have no conflicts.
            var selfConflicts = conflictDataAccess.CalculateConflict(EntityType, entityKeys, cancelToken);

            var subRelationConflicts = CalculateSubsetConflict(entityKeys, cancelToken);
            var conflicts = new Dictionary<int, Dictionary<EntityType, int>>();

            // The result keys follow the subset map, and each entry starts with this type's self
            // count, or 0 if none. For example, selfConflicts {7: 3} and subset {7: {X: 2}} give
            // {7: {EntityType: 3, X: 2}}.
            subRelationConflicts.Everyone(p =>
            {
                conflicts[p.Key] = new Dictionary<EntityType, int>();
                conflicts[p.Key].Add(EntityType, selfConflicts.ContainsKey(p.Key) ? selfConflicts[p.Key] : 0);

                p.Value.Everyone(q => conflicts[p.Key].Add(q.Key, q.Value));
            });

            return conflicts;
        }

        #endregion

        #region public helper

        /// <summary>
        /// 检测是否包含子实体
        /// </summary>
        public Dictionary<int, bool> CheckSubsetConflict(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            // Translates the account's entity IDs into internal keys and calls the virtual
            // overload, so subclass overrides still apply.
            var entityKeys = EntityKeyDataAccess.GetEntityKeys(EntityType, accountKey, entityIDs);
            return CheckSubsetConflict(entityKeys, cancelToken);
        }

        /// <summary>
        /// 计算冲突数(针对当前实体及其子集)
        /// </summary>
        public Dictionary<int, Dictionary<EntityType, int>> CalculateConflictWithSubset(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            var entityKeys = EntityKeyDataAccess.GetEntityKeys(EntityType, accountKey, entityIDs);
            return CalculateConflictWithSubset(entityKeys, cancelToken);
        }

        /// <summary>
        /// 计算冲突数(针对父实体)
        /// </summary>
        public Dictionary<int, Dictionary<EntityType, int>> CalculateSubsetConflict(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            var entityKeys = EntityKeyDataAccess.GetEntityKeys(EntityType, accountKey, entityIDs);
            return CalculateSubsetConflict(entityKeys, cancelToken);
        }

        protected List<IEntity> GetEntityByKey(EntityType entityType, IEnumerable<int> sourceKeys, List<string> returnFieldNames)
        {
            // Builds a query that returns the listed fields for the given keys of one type, with
            // no total count or statistics.
            IEntityDistributeQuery query = new EntityDistributeQuery();
            query.GetTotalCount = false;
            query.EntityKeys = new List<int>(sourceKeys);
            // Starting at 0 with a count of int.MaxValue fetches every match in a single page.
            query.PageInfo = new PageInfo() { Start = 0, Count = int.MaxValue };
            query.ReturnFieldNames = returnFieldNames;
            query.SourceType = entityType;
            query.TargetType = entityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();

            query.Filter = new FilterGroup();
            query.Filter.Filters = new List<IFilter>();

            var inFilter = new InFilter();
            // The filter reads "<ParentName>.Key" IN keys, where ParentName comes from the type's
            // primary field metadata.
            inFilter.FieldName = string.Format("{0}.Key", EntityDataAccessCache.PrimaryFields[entityType].ParentName);
            inFilter.Values = sourceKeys.Select(p => (object)p).ToList();
            query.Filter.Filters.Add(inFilter);

            IEntityQueryProvider queryProvider = new EntityQueryProvider();
            // The query result must be an IDistributeResultSet; each entry's Entity is returned in
            // result order.
            var resultSet = queryProvider.Query(query) as IDistributeResultSet;
            return resultSet.Entries.Select(p => p.Entity).ToList();
        }

        /// <summary>
        /// Same query as GetEntityByKey, but with source and target types set apart so child
        /// entities are returned for parent keys.
        /// </summary>
        protected List<IEntity> GetEntityByParentKey(EntityType sourceType, EntityType targetType, IEnumerable<int> sourceKeys, List<string> returnFieldNames)
        {
            IEntityDistributeQuery query = new EntityDistributeQuery();
            query.GetTotalCount = false;
            query.EntityKeys = new List<int>(sourceKeys);
            query.PageInfo = new PageInfo() { Start = 0, Count = int.MaxValue };
            query.ReturnFieldNames = returnFieldNames;
            query.SourceType = sourceType;
            query.TargetType = targetType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();

            query.Filter = new FilterGroup();
            query.Filter.Filters = new List<IFilter>();

            var inFilter = new InFilter();
            // The filter is built from both parent names; if the target's is "A" and the source's
            // is "B", the field is "A.BelongedBKey" IN keys.
            inFilter.FieldName = string.Format("{0}.Belonged{1}Key", EntityDataAccessCache.PrimaryFields[targetType].ParentName, EntityDataAccessCache.PrimaryFields[sourceType].ParentName);
            inFilter.Values = sourceKeys.Select(p => (object)p).ToList();
            query.Filter.Filters.Add(inFilter);

            IEntityQueryProvider queryProvider = new EntityQueryProvider();
            var resultSet = queryProvider.Query(query) as IDistributeResultSet;
            return resultSet.Entries.Select(p => p.Entity).ToList();
        }

        #endregion
    }
}
