/*
 * Works on per-entity-type conflict tables in SQLite. The abstract base copies conflict rows over
 * the backup or live table and counts rows whose ConflictStatus is nonzero, grouped by a parent or
 * own key. One subclass per entity type fixes the EntityType, points its perspective at the
 * matching conflict table and forwards Get, Add, Edit and Remove to the generic base methods
 * within the caller's transaction. The base methods build table names from
 * EntityDataAccessCache.EntityTypeNames[EntityType], so each subclass's EntityType override
 * decides which tables they touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Data.SQLite;
using System.Data;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    /// <summary>
    /// Each Overwrite and conflict-count method opens and disposes its own connection, so it does
    /// not join any transaction passed to the subclass methods.
    /// </summary>
    abstract class EntityConflictDataAccess : EntityDataAccess
    {
        public void OverwriteBackup(IEnumerable<int> entityKeys, CancellationToken token)
        {
            // A null or empty key list returns at once, without opening a connection or running
            // any SQL.
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(connection))
                {
                    // SQLite's REPLACE INTO deletes any row whose unique key clashes and then
                    // inserts the new one, so matching backup rows are overwritten and missing
                    // ones are added. SELECT * copies columns by position, so the conflict and
                    // backup tables must have the same column order. For keys {3, 7}, String.Join
                    // gives "3,7" before Parentheses is applied.
                    command.CommandText = String.Format("REPLACE INTO {0} SELECT * FROM {1} WHERE {1}.{2} in {3};",
                                                        EntityDataAccessCache.EntityTypeNames[EntityType]+"_Backup",
                                                        EntityDataAccessCache.EntityTypeNames[EntityType]+"_Conflict",
                                                        primaryField.Name.Bracket(),
                                                        String.Join(",", entityKeys).Parentheses());
                    // The number of affected rows returned here is discarded.
                    command.ExecuteNonQuery();
                }
            }
        }

        public void OverwriteEntity(IEnumerable<int> entityKeys, CancellationToken token)
        {
            // Same guard as OverwriteBackup: nothing is written for a null or empty key list.
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(connection))
                {
                    // Same statement as OverwriteBackup, but the target is the entity type's own
                    // table with no suffix. Live rows for the given keys are replaced by their
                    // conflict-table copies.
                    command.CommandText = String.Format("REPLACE INTO {0} SELECT * FROM {1} WHERE {1}.{2} in {3};",
                                                        EntityDataAccessCache.EntityTypeNames[EntityType],
                                                        EntityDataAccessCache.EntityTypeNames[EntityType] + "_Conflict",
                                                        primaryField.Name.Bracket(),
                                                        String.Join(",", entityKeys).Parentheses());
                    command.ExecuteNonQuery();
                }
            }
        }

        public Dictionary<int, bool> CheckConflict(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            Dictionary<int, bool> dictionary = new Dictionary<int, bool>();
            // The grouping column is always the Belonged<name>Key column for sourceType, even when
            // sourceType equals this EntityType. CalculateConflict handles that case differently.
            string sourceKeyFieldName = string.Format("Belonged{0}Key", EntityDataAccessCache.EntityTypeNames[sourceType]);
            // Queries the table named by EntityTypeNames[EntityType] with no suffix. Each source
            // key with at least one row whose ConflictStatus is not 0 yields one row whose second
            // column is the constant 1. Distinct removes repeated keys from the IN list.
            string sqlCommand = String.Format("SELECT {0}, 1 FROM {1} WHERE ConflictStatus != 0 AND {0} IN ({2}) GROUP BY {0} HAVING COUNT(*) > 0",
                                                        sourceKeyFieldName,
                                                        EntityDataAccessCache.EntityTypeNames[EntityType].Bracket(),
                                                        String.Join(",", sourceKeys.Distinct()));
            // The perspective field is used only as the DataTable's name; the rows come from the
            // query above.
            DataTable table = new DataTable(perspective);
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand { Connection = connection })
                {
                    command.CommandText = sqlCommand;
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                    {
                        adapter.Fill(table);
                    }
                }
            }

            foreach (DataRow dr in table.Rows)
            {
                // GROUP BY gives each key at most one row, so Add never sees a duplicate. Keys
                // with no conflicting rows are absent from the result rather than mapped to false.
                // For example, with source keys {5, 5, 9} where only 5 has conflicting rows, the
                // result is {5: true}.
                dictionary.Add(Convert.ToInt32(dr[0]), Convert.ToBoolean(dr[1]));
            }
            return dictionary;
        }


        public Dictionary<int, int> CalculateConflict(EntityType sourceType, IEnumerable<int> sourceKeys,CancellationToken cancelToken)
        {
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            // When the source type is this entity's own type, rows are grouped by their own Key
            // column, so each entity counts its own conflicting rows.
            string sourceKeyFieldName = "Key";
            if (EntityType != sourceType)
                sourceKeyFieldName = string.Format("Belonged{0}Key", EntityDataAccessCache.EntityTypeNames[sourceType]);
            // COUNT(*) over rows with a nonzero ConflictStatus gives the number of conflicting
            // rows per key. For an AdGroup instance with sourceType Campaign and keys {1, 2},
            // three conflicting ad groups under campaign 1 and none under campaign 2 give {1: 3}.
            // Keys with no conflicts are left out instead of being mapped to 0.
            string sqlCommand = String.Format("SELECT {0}, COUNT(*) FROM {1} WHERE ConflictStatus != 0 AND {0} IN ({2}) GROUP BY {0}",
                                                        sourceKeyFieldName,
                                                        EntityDataAccessCache.EntityTypeNames[EntityType].Bracket(),
                                                        String.Join(",", sourceKeys.Distinct()));
            DataTable table = new DataTable(perspective);
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand { Connection = connection })
                {
                    command.CommandText = sqlCommand;
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                    {
                        adapter.Fill(table);
                    }
                }
            }

            foreach (DataRow dr in table.Rows)
            {
                // Convert.ToInt32 turns SQLite's 64-bit integer values into the int keys and
                // counts of the dictionary.
                dictionary.Add(Convert.ToInt32(dr[0]), Convert.ToInt32(dr[1]));
            }
            return dictionary;
        }
    }

    /// <summary>
    /// Conflict-table access for accounts. Get, Add, Edit and each Remove overload forward to the
    /// base generic methods.
    /// </summary>
    class AccountConflictDataAccess : EntityConflictDataAccess, IEntityConflictDataAccess
    {
        #region Instance

        public AccountConflictDataAccess()
            : base()
        {
            Init();
            // Assigned after Init(), so this conflict-table name is the perspective in effect once
            // construction finishes.
            perspective = "Account_Conflict".Bracket();
        }

        #endregion

        #region IEntityDataAccess Members

        public override EntityType EntityType
        {
            // The base class uses this value for its EntityTypeNames lookups and for the table
            // names it builds.
            get { return EntityType.Account; }
        }

        public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
        {
            // Reads through the generic base with Account as the concrete type, then widens the
            // results to a List<IEntity>.
            return Get<Account>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
        }

        #endregion
        #region IEntityTransactionalDataAccess

        public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {                       
            // ToList builds a new list from the base result, whereas the other conflict classes
            // return the base result directly.
            return Add<IEntity>(entities, fieldNames, token, transaction).ToList();           
        }

        public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {                       
             return Edit<IEntity>(entities, fieldNames, token, transaction);
        }

        public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
        {            
            // Each of the three Remove overloads deletes by a different identifier (entity
            // objects, int keys or long IDs) and runs inside the caller's transaction.
            Delete<IEntity>(entities, token, transaction);
        }

        public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {                        
            Delete<IEntity>(entityKeys, token, transaction);
        }


        public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {               
            Delete<IEntity>(entityIDs, token, transaction);
        }

        #endregion
    }

    /// <summary>
    /// Ad conflict access; it differs from the account class only in EntityType, the concrete Get
    /// type and the perspective.
    /// </summary>
    class AdConflictDataAccess : EntityConflictDataAccess, IEntityConflictDataAccess
    {
        #region Instance

        public AdConflictDataAccess()
            : base()
        {
            Init();
            // Set after Init(), so it is the perspective in effect once construction finishes.
            perspective = "Ad_Conflict".Bracket();
        }

        #endregion

        #region IEntityDataAccess Members

        public override EntityType EntityType
        {
            get { return EntityType.Ad; }
        }

        public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
        {
            // Returns the entities materialised as Ad, typed as IEntity.
            return Get<Ad>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
        }

        #endregion
        #region IEntityTransactionalDataAccess

        public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            // Inserts into the caller's transaction and returns the base method's list as is.
            var result = Add<IEntity>(entities, fieldNames, token, transaction);
            return result;
        }

        public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            var result = Edit<IEntity>(entities, fieldNames, token, transaction);
            return result;
        }

        public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entities, token, transaction);
        }

        public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entityKeys, token, transaction);
        }


        public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entityIDs, token, transaction);
        }

        #endregion
    }


    /// <summary>
    /// AdGroup conflict access. Each member forwards unchanged to the base class.
    /// </summary>
    class AdGroupConflictDataAccess : EntityConflictDataAccess, IEntityConflictDataAccess
    {
        #region Instance

        public AdGroupConflictDataAccess()
            : base()
        {
            Init();
            // Set after Init(), so it is the perspective in effect once construction finishes.
            perspective = "AdGroup_Conflict".Bracket();
        }

        #endregion

        #region IEntityDataAccess Members

        public override EntityType EntityType
        {
            get { return EntityType.AdGroup; }
        }

        public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
        {
            return Get<AdGroup>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
        }

        #endregion
        #region IEntityTransactionalDataAccess

        public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            return Add<IEntity>(entities, fieldNames, token, transaction);
        }

        public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            return Edit<IEntity>(entities, fieldNames, token, transaction);
        }

        public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entities, token, transaction);
        }

        public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entityKeys, token, transaction);
        }


        public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entityIDs, token, transaction);
        }

        #endregion
    }

    /// <summary>
    /// Campaign conflict access. The only class here that changes entities before writing them.
    /// </summary>
    class CampaignConflictDataAccess : EntityConflictDataAccess, IEntityConflictDataAccess
    {
        #region Instance

        public CampaignConflictDataAccess()
            : base()
        {
            Init();
            perspective = "Campaign_Conflict".Bracket();
        }

        #endregion

        #region IEntityDataAccess Members

        public override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }

        public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
        {
            return Get<Campaign>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
        }

        #endregion
        #region IEntityTransactionalDataAccess

        public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            // Every entity passed in is expected to be a Campaign. Its EndDate, when present, is
            // cut down to the start of its day before insertion, so an end time of 14:30 is stored
            // as 00:00 on the same day. The caller's objects are changed in place.
            entities.Everyone(p =>
            {
                var campaign = p as Campaign;
                if (campaign.EndDate.HasValue)
                {
                    campaign.EndDate = campaign.EndDate.Value.Date;
                }
            });
            return Add<IEntity>(entities, fieldNames, token, transaction);
        }

        public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            // Edit applies the same EndDate truncation as Add, so stored end dates carry no time
            // of day whichever path wrote them.
            entities.Everyone(p =>
            {
                var campaign = p as Campaign;
                if (campaign.EndDate.HasValue)
                {
                    campaign.EndDate = campaign.EndDate.Value.Date;
                }
            });
            return Edit<IEntity>(entities, fieldNames, token, transaction);
        }

        public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entities, token, transaction);
        }

        public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entityKeys, token, transaction);
        }


        public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entityIDs, token, transaction);
        }

        #endregion
    }

    /// <summary>
    /// Keyword conflict access. Each member forwards unchanged to the base class.
    /// </summary>
    class KeywordConflictDataAccess : EntityConflictDataAccess, IEntityConflictDataAccess
    {
        #region Instance

        public KeywordConflictDataAccess()
            : base()
        {
            Init();
            // Set after Init(), so it is the perspective in effect once construction finishes.
            perspective = "Keyword_Conflict".Bracket();
        }

        #endregion

        #region IEntityDataAccess Members

        public override EntityType EntityType
        {
            get { return EntityType.Keyword; }
        }

        public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
        {
            return Get<Keyword>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
        }

        #endregion
        #region IEntityTransactionalDataAccess

        public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {            
            return Add<IEntity>(entities, fieldNames, token, transaction);
        }

        public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {            
            return Edit<IEntity>(entities, fieldNames, token, transaction);
        }

        public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            Delete<IEntity>(entities, token, transaction);
        }

        public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {            
            Delete<IEntity>(entityKeys, token, transaction);
        }


        public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {            
            Delete<IEntity>(entityIDs, token, transaction);
        }

        #endregion
    }
}
