/*
 * Keyword storage over SQLite. The public Get, Add, Edit and Remove calls hand off to the generic
 * EntityDataAccess base, using Keyword or IEntity as the type argument. This class supplies the
 * entity type and fills in each keyword's parent campaign and ad group columns from the AdGroup
 * table, inside the caller's transaction. Removals delete the keyword rows and then the matching
 * backup rows, passing the same token and transaction to both. Counting by parent opens its own
 * connection instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Data;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    internal class KeywordDataAccess : EntityDataAccess, IEntityDataAccess
    {
        public KeywordDataAccess()
        {
            this.Init();
        }

        /// <summary>
        /// The removal methods use this value to fetch the matching backup store from
        /// DataAccessFactory.
        /// </summary>
        public override Entities.EntityType EntityType
        {
            get
            {
                return Entities.EntityType.Keyword;
            }
        }

        /// <summary>
        /// Up-to-date keywords (written from the server) are linked to their ad group by its ID and
        /// get the ad group key from it. Locally new keywords are linked by the ad group key and get
        /// the IDs from it. Both also copy
        /// the campaign key and ID from the ad group.
        /// </summary>
        protected override void  ResolveParentKey<T>(IEnumerable<T> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            // One command, bound to the caller's transaction, is reused for both updates below.
            using (SQLiteCommand command = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction })
            {
                // This list holds the keys of UpToDate keywords, which are resolved through their
                // server ad group ID.
                var newEntityKeys = entities.Where(p => p.SyncStatus == SyncStatusType.UpToDate).Select(p => p.Key).ToList();
                token.ThrowIfCancellationRequested();

                // The update is skipped when the list is empty, since it would otherwise build an
                // empty IN () list.
                if (newEntityKeys.Count > 0)
                {
                    // Each SET uses a correlated subquery on AdGroup.ID, and a keyword with no
                    // matching ad group gets NULL in that column. Keys are joined as a comma list,
                    // so keys 3 and 9 give WHERE Key IN (3,9).
                    command.CommandText = string.Format(@"UPDATE Keyword SET 
                                                     BelongedCampaignKey = (SELECT BelongedCampaignKey FROM AdGroup WHERE AdGroup.[ID] = Keyword.BelongedAdGroupID)
                                                    ,BelongedCampaignID = (SELECT BelongedCampaignID FROM AdGroup WHERE AdGroup.[ID] = Keyword.BelongedAdGroupID)
                                                    ,BelongedAdGroupKey = (SELECT Key FROM AdGroup WHERE AdGroup.[ID] = Keyword.BelongedAdGroupID) WHERE Key IN ({0})", string.Join(",", newEntityKeys));
                    command.ExecuteNonQuery();
                }

                // Checking again between the two batches lets a cancellation stop before the
                // second update, though the first has already run in the transaction.
                token.ThrowIfCancellationRequested();

                // Only locally new keywords are resolved by key; other statuses are left untouched.
                var nonNewEntityKeys = entities.Where(p => p.SyncStatus == SyncStatusType.LocalNew).Select(p => p.Key).ToList();
                                
                if (nonNewEntityKeys.Count > 0)
                {
                    // This mirrors the first update but matches on AdGroup.Key. A LocalNew keyword
                    // whose BelongedAdGroupKey is 7 takes its ad group ID, campaign key and
                    // campaign ID from the AdGroup row with Key 7.
                    command.CommandText = string.Format(@"UPDATE Keyword SET 
                                                     BelongedCampaignKey = (SELECT BelongedCampaignKey FROM AdGroup WHERE AdGroup.[Key] = Keyword.BelongedAdGroupKey)
                                                    ,BelongedCampaignID = (SELECT BelongedCampaignID FROM AdGroup WHERE AdGroup.[Key] = Keyword.BelongedAdGroupKey)
                                                    ,BelongedAdGroupID = (SELECT ID FROM AdGroup WHERE AdGroup.[Key] = Keyword.BelongedAdGroupKey)  WHERE Key IN ({0})", string.Join(",", nonNewEntityKeys));
                    command.ExecuteNonQuery();
                }
            }
        }

        public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
        {
            // Typed Keyword results are materialized and upcast to IEntity, and the base call
            // fills totalCount.
            return this.Get<Keyword>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
        }

        public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            return this.Add<IEntity>(entities, fieldNames, token, transaction);
        }

        public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            return this.Edit<IEntity>(entities, fieldNames, token, transaction);
        }

        public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            // Entities are projected to their integer keys so the key-based overload does the
            // work.
            this.Remove(entities.Select(p => p.Key), token, transaction);
        }

        public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            this.Delete<IEntity>(entityKeys, token, transaction);
            // The backup store is looked up by EntityType and cleared for the same keys, after the
            // keyword rows are deleted.
            IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
            entityBackupDataAccess.Remove(entityKeys, token, transaction);
        }

        public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            // Same sequence as the key overload, but it matches rows by server ID.
            this.Delete<IEntity>(entityIDs, token, transaction);
            IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
            entityBackupDataAccess.Remove(entityIDs, token, transaction);
        }

        public int GetTotalCountByParent(int parentKey)
        {
            // Uses its own connection rather than any caller's transaction.
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand() { Connection = connection })
                {
                    // Counts rows in the table or view named by the perspective field where
                    // BelongedAdGroupKey equals parentKey. Both values are formatted straight into
                    // the SQL text.
                    command.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE BelongedAdGroupKey = {1}", this.perspective, parentKey);
                    object result = command.ExecuteScalar();
                    // COUNT(*) comes back as a 64-bit integer and is narrowed to int here.
                    return Convert.ToInt32(result);
                }
            }
        }

    }
}
