/*
 * Handles AdGroup rows in the SQLite store by passing the IEntityDataAccess calls to the generic
 * EntityDataAccess methods, with AdGroup as the row type. Its overrides keep parent and child
 * links consistent inside the caller's transaction. ResolveParentKey fills in whichever campaign
 * link a group lacks, and ResolveChildren copies each group's ID into the keywords and ads that
 * point at it by key. SetSubConflict flags those children with a conflict status. Removal deletes
 * the group rows and then cascades through the ad-group backup store, and GetTotalCountByParent
 * counts groups per campaign on its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    internal class AdGroupDataAccess : EntityDataAccess, IEntityDataAccess
    {
        public AdGroupDataAccess()
        {
            // Runs the base setup before any query or update is made through this instance.
            this.Init();
        }

        /// <summary>
        /// Same two-way lookup as for ads, one level up. Up-to-date groups (written from the server)
        /// get BelongedCampaignKey from the campaign with their BelongedCampaignID. Locally new groups
        /// get BelongedCampaignID from the campaign with their BelongedCampaignKey. Other sync states
        /// are untouched.
        /// </summary>
        protected override void ResolveParentKey<T>(IEnumerable<T> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            // The command is bound to the caller's transaction, so transaction must not be null,
            // and both updates commit or roll back with the caller's work.
            using (SQLiteCommand command = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction })
            {
                // Rows are chosen by local Key, while the campaign is found through the group's
                // BelongedCampaignID.
                var localList = entities.Where(p => p.SyncStatus == SyncStatusType.UpToDate).Select(p => p.Key).ToList();

                token.ThrowIfCancellationRequested();
                if (localList.Count > 0)
                {
                    // Example: a group with BelongedCampaignID 500, where campaign 500 has Key 4,
                    // gets BelongedCampaignKey 4; if no campaign has that ID, the subquery yields
                    // NULL and the key becomes NULL.
                    command.CommandText = string.Format(
                        "UPDATE AdGroup SET BelongedCampaignKey = (SELECT Key FROM Campaign WHERE Campaign.[ID] = AdGroup.BelongedCampaignID) WHERE Key IN ({0})",
                        String.Join(",", localList)
                        );
                    command.ExecuteNonQuery();
                }

                // A cancel here leaves the first update applied but uncommitted, for the caller's
                // transaction to roll back.
                token.ThrowIfCancellationRequested();

                // Locally new groups are matched by campaign Key, and the campaign's ID is copied
                // into BelongedCampaignID.
                var notLocalList = entities.Where(p => p.SyncStatus == SyncStatusType.LocalNew).Select(p => p.Key).ToList();
                if (notLocalList.Count > 0)
                    {
                        command.CommandText = string.Format(
                        "UPDATE AdGroup SET BelongedCampaignID = (SELECT ID FROM Campaign WHERE Campaign.[Key] = AdGroup.BelongedCampaignKey) WHERE Key IN ({0})",
                        String.Join(",", notLocalList)
                        );
                        command.ExecuteNonQuery();
                    }
            }
        }

        /// <summary>
        /// Remove uses this value to obtain the AdGroup backup store from DataAccessFactory.
        /// </summary>
        public override EntityType EntityType => EntityType.AdGroup;

        #region Edit
		
		public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
		{
			// The typed Get builds AdGroup objects, which are then widened to IEntity for the
			// interface.
			return this.Get<AdGroup>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
		}

		public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
		{
			return base.Add<IEntity>(entities, fieldNames, token, transaction);
		}

		public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
		{
			return base.Edit<IEntity>(entities, fieldNames, token, transaction);
		}

		public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
		{
			// Reduces the entities to their Keys, so both removal paths share the same order.
			this.Remove(entities.Select(p => p.Key), token, transaction);
		}

		public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
		{
			// Group rows go first, then CascadingRemove clears the AdGroup backup entries within
			// the same transaction.
			this.Delete<IEntity>(entityKeys, token, transaction);

			IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
			entityBackupDataAccess.CascadingRemove(entityKeys, token, transaction);
		}

		public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
		{
            // Same order as the key overload, with rows matched by long ID.
            this.Delete<IEntity>(entityIDs, token, transaction);

			IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
			entityBackupDataAccess.CascadingRemove(entityIDs, token, transaction);
		}
		#endregion


        public override void ResolveChildren(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            // A null or empty key list returns before any command runs, so the transaction is left
            // untouched.
            if (entityKeys == null || entityKeys.Count() == 0)
                return;
            token.ThrowIfCancellationRequested();

            // Keywords are updated first: every keyword whose BelongedAdGroupKey is among the keys
            // gets that group's current ID, or NULL if the group row is missing. Keys 12 and 15
            // become in (12,15), and a keyword under group 12, whose ID is 900, gets
            // BelongedAdGroupID 900.
            using (SQLiteCommand command = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction })
            {
                command.CommandText = string.Format(
                                                @"UPDATE Keyword SET  
                                                BelongedAdGroupID = (SELECT ID FROM AdGroup WHERE AdGroup.[Key] = Keyword.BelongedAdGroupKey)
                                                WHERE BelongedAdGroupKey in ({0})",
                                                String.Join(",", entityKeys));
                command.ExecuteNonQuery();
            }
            // A cancel between the two updates leaves the keywords updated and the ads not, until
            // the caller's transaction rolls back.
            token.ThrowIfCancellationRequested();

            using (SQLiteCommand command = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction })
            {
                // Ads get the same ID copy as keywords, matched through their own
                // BelongedAdGroupKey.
                command.CommandText = string.Format(
                                                @"UPDATE Ad SET  
                                                BelongedAdGroupID = (SELECT ID FROM AdGroup WHERE AdGroup.[Key] = Ad.BelongedAdGroupKey)
                                                WHERE BelongedAdGroupKey in ({0})",
                                                String.Join(",", entityKeys));
                command.ExecuteNonQuery();
            }
        }
#region Special Query
        /// <summary>
        /// Runs on a new connection outside any transaction and matches groups by the local
        /// BelongedCampaignKey; parentKey 4 counts the rows in perspective whose
        /// BelongedCampaignKey is 4.
        /// </summary>
        public int GetTotalCountByParent(int parentKey)
        {
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand() { Connection = connection })
                {
                    command.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE BelongedCampaignKey = {1}", this.perspective, parentKey);

                    var count = command.ExecuteScalar();

                    // The boxed integer from ExecuteScalar is converted to the int result.
                    return Convert.ToInt32(count);
                }
            }
        }

        /// <summary>
        /// Marks every keyword and ad under the given group keys with HigherAdGroupConfilict,
        /// except children whose SyncStatus is LocalNew; both updates run in the caller's
        /// transaction.
        /// </summary>
        public override void SetSubConflict(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            using (SQLiteCommand command = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction })
            {
                // The enum values are written as their integer values. Keys 12 and 15 give WHERE
                // BelongedAdGroupKey in (12,15), plus the SyncStatus test that excludes locally
                // new keywords.
                command.CommandText = string.Format("UPDATE Keyword SET ConflictStatus = {0} WHERE BelongedAdGroupKey in ({1}) AND SyncStatus != {2}", 
                    (int)ConflictStatusType.HigherAdGroupConfilict, String.Join(",", entityKeys), (int)SyncStatusType.LocalNew);
                command.ExecuteNonQuery();
            }
            using (SQLiteCommand command = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction })
            {
                // Ads get the same status and LocalNew exclusion as keywords, in a second
                // statement after the keyword update.
                command.CommandText = string.Format("UPDATE Ad SET ConflictStatus = {0} WHERE BelongedAdGroupKey in ({1}) AND SyncStatus != {2}", 
                    (int)ConflictStatusType.HigherAdGroupConfilict, String.Join(",", entityKeys), (int)SyncStatusType.LocalNew);
                command.ExecuteNonQuery();
            }
        }
        #endregion
    }
}
