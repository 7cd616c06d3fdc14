namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Ralnotro.Lannemex.Punchline.Common;
    using Ralnotro.Lannemex.Punchline.DataAccess;
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.EntityQuery;
    using Ralnotro.Lannemex.Punchline.Metadata;
    using Ralnotro.Lannemex.Punchline.SearchEngine;

    /// <summary>The entity uploader.</summary>
    public class EntityUploader
    {
        #region Fields

        /// <summary>The service.</summary>
        protected ServiceBase service;

        #endregion

        #region Public Properties

        /// <summary>Gets the remained quota.</summary>
        public long? RemainedQuota
        {
            get
            {
                return this.service.RemainedQuota;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the fields ignored by validation. This is a virtual property rather than a constant field, so that derived uploaders can supply their own fields.
        /// </summary>
        public virtual List<string> IgnoreValidateFileds
        {
            get
            {
                return new List<string>();
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>The get upload entities.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="sourceEntityType">The source entity type.</param>
        /// <param name="targetEntityType">The target entity type.</param>
        /// <param name="entityKeys">The entity keys.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of <see cref="IEntity"/>.</returns>
        public List<IEntity> GetUploadEntities(
            int accountKey, EntityType sourceEntityType, EntityType targetEntityType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var query = new EntityDistributeQuery();
            // No row count is needed here, since the caller only uses the returned entities.
            query.GetTotalCount = false;
            query.EntityKeys = entityKeys.ToList();
            // Count is int.MaxValue, so every matching row comes back in a single page; the key
            // list bounds the result instead of the page size.
            query.PageInfo = new PageInfo { Start = 0, Count = int.MaxValue };
            // Only the Key and SyncStatus columns of the target table are read. The returned
            // entities are therefore sparse and carry no other field values.
            query.ReturnFieldNames = new List<string>(
                FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[targetEntityType]]
                    .Where(p => p.Name == "Key" || p.Name == "SyncStatus").Select(p => p.FieldName));
            query.SourceType = sourceEntityType;
            query.TargetType = targetEntityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();
            query.Filter = new FilterGroup();
            query.Filter.Filters = new List<IFilter>();

            // Rows already marked Uploaded are skipped, so an entity is picked up again only after
            // a local change resets its status.
            query.Filter.Filters.Add(
                new NotEqualFilter
                    {
                        FieldName = string.Format("{0}.SyncStatus", EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName), 
                        Value = (int)SyncStatusType.UpToDate
                    });
            // Only rows with a Normal conflict status qualify, so conflicting entities stay out of
            // the upload until the conflict is settled.
            query.Filter.Filters.Add(
                new EqualFilter
                    {
                        FieldName =
                            string.Format(
                                "{0}.ConflictStatus", 
                                EntityDataAccessCache.PrimaryFields[targetEntityType].ParentName),
                        Value = (int)ConflictStatusType.None
                    });

            IEntityQueryProvider provider = new EntityQueryProvider();
            // The caller's cancelToken is not passed on, so this query cannot be cancelled. The
            // cast yields null if the provider returns another result type, and the next line
            // would then throw.
            var sourceEntities = provider.Query(query, default(CancellationToken)) as IDistributeResultSet;
            return sourceEntities.Entries.Select(p => p.Entity).ToList();
        }

        /// <summary>Get the entities which has been modified or been deleted.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="entityType">The entity type.</param>
        /// <param name="entityKeys">The entity keys.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of <see cref="IEntity"/>.</returns>
        public virtual List<IEntity> GetEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var query = new EntityDistributeQuery();
            query.GetTotalCount = false;
            query.EntityKeys = entityKeys.ToList();
            query.PageInfo = new PageInfo { Start = 0, Count = int.MaxValue };
            // Unlike GetUploadEntities, every column of the entity's table is returned, and
            // conflicted rows are not filtered out.
            query.ReturnFieldNames = new List<string>(FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType]].Select(p => p.FieldName));
            query.SourceType = entityType;
            query.TargetType = entityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();
            query.Filter = new FilterGroup();
            query.Filter.Filters = new List<IFilter>();

            // Only the entities which are not uploaded yet need to be returned.
            query.Filter.Filters.Add(
                new NotEqualFilter
                    {
                        FieldName = string.Format("{0}.SyncStatus", EntityDataAccessCache.PrimaryFields[entityType].ParentName), 
                        Value = (int)SyncStatusType.UpToDate
                    });

            IEntityQueryProvider provider = new EntityQueryProvider();
            var sourceEntities = provider.Query(query, default(CancellationToken)) as IDistributeResultSet;
            return sourceEntities.Entries.Select(p => p.Entity).ToList();
        }

        /// <summary>Retrieve the backup version of entities, this is just used for the sync by attribites.In the sync by attribute processure, modified entityies will be cloned as the backup entities.And then new entityies in Entity table will be uploaded to engine.When uploaded sucessfully, then the old backup data will be deleted, and the backup will be changed to the original version.</summary>
        /// <param name="accountKey">The account key.</param>
        /// <param name="entityType">The entity type.</param>
        /// <param name="entityKeys">The entity keys.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>The list of <see cref="IEntity"/>.</returns>
        public virtual List<IEntity> GetBackupEntities(int accountKey, EntityType entityType, IEnumerable<int> entityKeys, CancellationToken cancelToken)
        {
            var query = new EntityDistributeQuery();
            // The Backup perspective reads the cloned pre-edit rows instead of the live ones.
            query.PerspectiveType = PerspectiveType.Backup;
            query.GetTotalCount = false;
            query.EntityKeys = entityKeys.ToList();
            query.PageInfo = new PageInfo { Start = 0, Count = int.MaxValue };
            // The field list comes from the table whose name is the entity table name plus
            // "_Backup", so that table must be registered in FieldMetadata.
            query.ReturnFieldNames = new List<string>(FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[entityType] + "_Backup"].Select(p => p.FieldName));
            query.SourceType = entityType;
            query.TargetType = entityType;
            query.WithRelativeEntityName = false;
            query.StatisticNames = new List<string>();
            query.Filter = new FilterGroup();
            // The filter group is left empty, so every backup row for the given keys is returned
            // whatever its sync or conflict status.
            query.Filter.Filters = new List<IFilter>();

            IEntityQueryProvider provider = new EntityQueryProvider();
            var sourceEntities = provider.Query(query, default(CancellationToken)) as IDistributeResultSet;
            return sourceEntities.Entries.Select(p => p.Entity).ToList();
        }

        #endregion
    }
}
