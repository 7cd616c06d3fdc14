/*
 * Base class for downloaders that read entities from the local store and stamp server timestamps
 * onto them. Each query method builds an IEntityDistributeQuery with the same setup: one account
 * key, a page starting at 0 with int.MaxValue rows, no total count, no related entity names and no
 * statistics. The methods differ only in their filter and, for backups, the perspective. Each one
 * runs its query through a new EntityQueryProvider and returns just the entities. RemainedQuota
 * reads through the protected service field, which a derived class must assign first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// 下载器的基类，实现了公用的查询方法
    /// </summary>
    public class DownloaderBase
    {
        /// <summary>
        /// Not assigned in this class. RemainedQuota dereferences it, so a derived class must set
        /// it before the quota is read, or a NullReferenceException follows.
        /// </summary>
        protected ServiceBase service;

        /// <summary>
        /// 剩余配额
        /// </summary>
        public long? RemainedQuota
        {
            get
            {
                // Passes the service's nullable quota through unchanged. Null comes from the
                // service itself, not from this class.
                return service.RemainedQuota;
            }
        }

        /// <summary>
        /// 根据服务器端实体ID，查询本地实体数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="sourceEntityType"></param>
        /// <param name="targetEntityType"></param>
        /// <param name="entityIDs"></param>
        /// <param name="returnFieldNames"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public List<IEntity> QueryLocalEntities(int accountKey, EntityType sourceEntityType, EntityType targetEntityType, IEnumerable<long> entityIDs, List<string> returnFieldNames, CancellationToken cancelToken)
        {
            // Returns the account's target-type entities whose ID is in entityIDs. When entityIDs
            // is null, no filter is added and every entity of that type for the account is
            // returned.
            IEntityDistributeQuery query = new EntityDistributeQuery();
            query.GetTotalCount = false;
            query.EntityKeys = new List<int>()
                                                {
                                                    accountKey
                                                };
            // Start 0 with Count int.MaxValue makes the query effectively unpaged, so all matching
            // rows come back in one list.
            query.PageInfo = new PageInfo()
                                            {
                                                Start = 0,
                                                Count = int.MaxValue
                                            };
            query.ReturnFieldNames = returnFieldNames;
            query.SourceType = sourceEntityType;
            query.TargetType = targetEntityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();
            // No FilterType is set here. The group holds at most the single ID filter, so how
            // filters combine has no effect.
            query.Filter = new FilterGroup();
            query.Filter.Filters = new List<IFilter>();

            // This is the only method here that tolerates a null ID list. The other ID-based
            // methods call Select on it unconditionally, and LINQ throws ArgumentNullException on
            // null.
            if (entityIDs != null)
            {
                //prepare filter
                InFilter inFilter = new InFilter();
                // The filter column is the target type's primary-field ParentName plus ".ID". For
                // example, a ParentName of "Campaign" yields "Campaign.ID". The lookup is keyed by
                // targetEntityType, so that type must have an entry in PrimaryFields.
                inFilter.FieldName = string.Format("{0}.ID", EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName);
                // Each long is boxed to object because InFilter.Values holds untyped values.
                // Materialising with ToList also evaluates a lazy entityIDs sequence exactly once,
                // here.
                inFilter.Values = entityIDs.Select(p => (object)p).ToList();
                query.Filter.Filters.Add(inFilter);
            }

            IEntityQueryProvider sqLiteEntityQueryProvider = new EntityQueryProvider();
            // The as cast yields null if the provider returns a result set that is not an
            // IDistributeResultSet. The next line dereferences it without a check.
            IDistributeResultSet resultSet = sqLiteEntityQueryProvider.Query(query) as IDistributeResultSet;
            // Keeps only each entry's Entity and drops the rest of the entry. The returned list's
            // order is whatever order the provider gives.
            return resultSet.Entries.Select(p => p.Entity).ToList();
        }

        /// <summary>
        /// 根据sycstatus查询需要向服务器端发送创建请求的实体对象
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="sourceEntityType"></param>
        /// <param name="targetEntityType"></param>
        /// <param name="entityIDs"></param>
        /// <param name="returnFieldNames"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public List<IEntity> QueryLocalChangedEntities(int accountKey, EntityType sourceEntityType, EntityType targetEntityType,IEnumerable<long> entityIDs, List<string> returnFieldNames, CancellationToken cancelToken)
        {
            // Returns entities among entityIDs whose SyncStatus is LocalUpdated or LocalDeleted.
            // The filter is built as (status = LocalUpdated OR status = LocalDeleted) AND ID IN
            // entityIDs. For example, an ID in the list with status LocalUpdated is returned. The
            // same ID with any other status is left out.
            IEntityDistributeQuery query = new EntityDistributeQuery();
            query.GetTotalCount = false;
            query.EntityKeys = new List<int>()
                                                {
                                                    accountKey
                                                };
            query.PageInfo = new PageInfo()
                                            {
                                                Start = 0,
                                                Count = int.MaxValue
                                            };
            query.ReturnFieldNames = returnFieldNames;
            query.SourceType = sourceEntityType;
            query.TargetType = targetEntityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();
           
            // The outer group is AND, so the status group and the ID filter must both match.
            query.Filter = new FilterGroup() 
                           {
                               FilterType = FilterType.And
                           };

            query.Filter.Filters = new List<IFilter>();
            
            // The inner OR group lets either status qualify. Adding both status filters straight
            // to the outer AND group would require two different values at once and match nothing.
            FilterGroup filterGroup = new FilterGroup()
                                {
                                    FilterType = FilterType.Or,
                                    Filters = new List<IFilter>()
                                };
            EqualFilter statusFilter1 = new EqualFilter();
            // The same ParentName-based column naming as the ID filter, applied to the SyncStatus
            // field. Both status filters compare it with the enum cast to int.
            statusFilter1.FieldName = string.Format("{0}.SyncStatus", EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName);
            statusFilter1.Value = (int)SyncStatusType.LocalUpdated;

            EqualFilter statusFilter2 = new EqualFilter();
            statusFilter2.FieldName = string.Format("{0}.SyncStatus", EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName);
            statusFilter2.Value = (int)SyncStatusType.LocalDeleted;

            filterGroup.Filters.Add(statusFilter1);
            filterGroup.Filters.Add(statusFilter2);
            // The OR group is nested as one member of the AND group, giving the bracketed
            // condition described above.
            query.Filter.Filters.Add(filterGroup);

            InFilter inFilter = new InFilter();
            inFilter.FieldName = string.Format("{0}.ID", EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName);
            // entityIDs must be non-null here, because there is no null check before Select.
            inFilter.Values = entityIDs.Select(p => (object)p).ToList();
            query.Filter.Filters.Add(inFilter);
           
            IEntityQueryProvider sqLiteEntityQueryProvider = new EntityQueryProvider();
            IDistributeResultSet resultSet = sqLiteEntityQueryProvider.Query(query) as IDistributeResultSet;
            return resultSet.Entries.Select(p => p.Entity).ToList();
        }


        /// <summary>
        /// 根据字典名称查询本地实体数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="sourceEntityType"></param>
        /// <param name="targetEntityType"></param>
        /// <param name="filedName"></param>
        /// <param name="entityNames"></param>
        /// <param name="returnFieldNames"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public List<IEntity> QueryLocalEntities(int accountKey, EntityType sourceEntityType, EntityType targetEntityType, string filedName,
            IEnumerable<string> entityNames, SyncStatusType status, List<string> returnFieldNames, CancellationToken cancelToken)
        {
            // Returns entities whose SyncStatus equals status and whose filedName value is in
            // entityNames. Both conditions are ANDed.
            IEntityDistributeQuery query = new EntityDistributeQuery();
            query.GetTotalCount = false;
            query.EntityKeys = new List<int>()
                                                {
                                                    accountKey
                                                };
            query.PageInfo = new PageInfo()
                                            {
                                                Start = 0,
                                                Count = int.MaxValue
                                            };
            query.ReturnFieldNames = returnFieldNames;
            query.SourceType = sourceEntityType;
            query.TargetType = targetEntityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();
            query.Filter = new FilterGroup() 
                            {
                                FilterType = FilterType.And
                            };
            query.Filter.Filters = new List<IFilter>();
            EqualFilter statusFilter = new EqualFilter();
            // The status column is qualified with the target type's ParentName. The compared value
            // is the int value of the status argument.
            statusFilter.FieldName = string.Format("{0}.SyncStatus", EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName);
            statusFilter.Value = (int)status;
            query.Filter.Filters.Add(statusFilter);

            InFilter inFilter = new InFilter();
            // filedName is used verbatim as the column name and is not prefixed with ParentName.
            // The caller must pass a name in whatever form the query provider expects.
            inFilter.FieldName = filedName;
            // entityNames must be non-null. Each name is boxed to object for the InFilter, the
            // same way IDs are in the ID-based methods.
            inFilter.Values = entityNames.Select(p => (object)p).ToList();
            query.Filter.Filters.Add(inFilter);

            IEntityQueryProvider sqLiteEntityQueryProvider = new EntityQueryProvider();
            IDistributeResultSet resultSet = sqLiteEntityQueryProvider.Query(query) as IDistributeResultSet;
            return resultSet.Entries.Select(p => p.Entity).ToList();
        }

        /// <summary>
        /// 根据服务器端实体ID，查询本地备份实体数据
        /// </summary>
        /// <param name="accountKey"></param>
        /// <param name="sourceEntityType"></param>
        /// <param name="targetEntityType"></param>
        /// <param name="entityIDs"></param>
        /// <param name="returnFieldNames"></param>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public List<IEntity> QueryLocalBackupEntities(int accountKey, EntityType sourceEntityType, EntityType targetEntityType, IEnumerable<long> entityIDs, List<string> returnFieldNames, CancellationToken cancelToken)
        {
            // Returns the account's entities with the given IDs from the backup perspective
            // instead of the default one. Otherwise the query matches the ID-only lookup, except
            // that entityIDs is required here.
            IEntityDistributeQuery query = new EntityDistributeQuery();
            // This is the only setting that sends the query to backup data. Without it, the method
            // would read the same rows as QueryLocalEntities.
            query.PerspectiveType = PerspectiveType.Backup;
            query.GetTotalCount = false;
            query.EntityKeys = new List<int>()
                                                {
                                                    accountKey
                                                };
            query.PageInfo = new PageInfo()
                                            {
                                                Start = 0,
                                                Count = int.MaxValue
                                            };
            query.ReturnFieldNames = returnFieldNames;
            query.SourceType = sourceEntityType;
            query.TargetType = targetEntityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();
            // The group is marked AND but holds only the ID filter, so the result is just the ID
            // match.
            query.Filter = new FilterGroup()
            {
                FilterType = FilterType.And
            };
            query.Filter.Filters = new List<IFilter>();

            //prepare filter
            InFilter inFilter = new InFilter();
            inFilter.FieldName = string.Format("{0}.ID", EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName);
            inFilter.Values = entityIDs.Select(p => (object)p).ToList();
            query.Filter.Filters.Add(inFilter);

            IEntityQueryProvider sqLiteEntityQueryProvider = new EntityQueryProvider();
            IDistributeResultSet resultSet = sqLiteEntityQueryProvider.Query(query) as IDistributeResultSet;
            return resultSet.Entries.Select(p => p.Entity).ToList();
        }

        /// <summary>
        /// 设置实体通用的数据（创建和修改时间）
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entry"></param>
        public void SetCommonFieldValue(IEntity entity, Entry entry)
        {
            // Overwrites both server dates on the entity from the entry's created-time and
            // modified-time columns. Convert.ToDateTime turns a null value into DateTime.MinValue,
            // parses strings using the current culture, and throws FormatException on text it
            // cannot parse.
            entity.ServerCreatedDate = Convert.ToDateTime(entry["创建时间"]);
            entity.ServerModifiedDate = Convert.ToDateTime(entry["修改时间"]);
        }

    }
}
