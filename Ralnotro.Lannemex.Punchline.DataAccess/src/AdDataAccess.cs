/*
 * Handles Ad rows in the SQLite store by passing the IEntityDataAccess calls to the generic
 * EntityDataAccess methods, with Ad as the row type. Its ResolveParentKey override runs up to two
 * UPDATE statements in the caller's transaction, copying the missing ad-group and campaign links
 * from the AdGroup table. Removal deletes the ad rows and then the matching entries in the ad
 * backup store through that store's Remove, in the same transaction. GetTotalCountByParent counts
 * the ads under one ad group, using a connection of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Data.SQLite;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    internal class AdDataAccess : EntityDataAccess, IEntityDataAccess
    {
        public AdDataAccess()
        {
            this.Init();
        }

        /// <summary>
        /// Remove uses this value to obtain the Ad backup store from DataAccessFactory.
        /// </summary>
        public override EntityType EntityType => EntityType.Ad;

        /// <summary>
        /// Fills in whichever parent link is missing. Up-to-date ads (written from the server) carry
        /// BelongedAdGroupID, so the group key and campaign fields are looked up by ID. Locally new
        /// ads carry BelongedAdGroupKey, so the group ID and campaign fields are looked up by key. Ads with
        /// any other SyncStatus are left unchanged.
        /// </summary>
        protected override void ResolveParentKey<T>(IEnumerable<T> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            // One command serves both updates and is bound to the caller's transaction, so
            // transaction must not be null, and the updates commit or roll back together with the
            // caller's work.
            using (SQLiteCommand command = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction })
            {
                // Each ad's own row is chosen by its local Key, even though its parent is found
                // through BelongedAdGroupID.
                var localList = entities.Where(p => p.SyncStatus == SyncStatusType.UpToDate).Select(p => p.Key).ToList();

                // Cancellation is checked before each UPDATE; a cancel between the two leaves the
                // first one applied inside the still-open transaction.
                token.ThrowIfCancellationRequested();
                if (localList.Count > 0)
                {
                    // Each subquery reads the AdGroup row whose ID equals the ad's
                    // BelongedAdGroupID, and yields NULL when there is no such row. Example: an ad
                    // with BelongedAdGroupID 900, where group 900 has Key 12 and campaign key 3,
                    // gets BelongedAdGroupKey 12 and BelongedCampaignKey 3; keys 5 and 7 become IN
                    // (5,7).
                    command.CommandText = string.Format(
                        @"UPDATE Ad SET 
                                                     BelongedCampaignKey = (SELECT BelongedCampaignKey FROM AdGroup WHERE AdGroup.[ID] = Ad.BelongedAdGroupID)
                                                    ,BelongedCampaignID = (SELECT BelongedCampaignID FROM AdGroup WHERE AdGroup.[ID] = Ad.BelongedAdGroupID)
                                                    ,BelongedAdGroupKey = (SELECT Key FROM AdGroup WHERE AdGroup.[ID] = Ad.BelongedAdGroupID) WHERE Key IN ({0})",
                        String.Join(",", localList)
                        );
                    command.ExecuteNonQuery();
                }

                token.ThrowIfCancellationRequested();

                // Locally new ads are handled the other way round: the group is found by its local
                // Key, and the group's ID and campaign fields are copied from it.
                var notLocalList = entities.Where(p => p.SyncStatus == SyncStatusType.LocalNew).Select(p => p.Key).ToList();
                if (notLocalList.Count > 0)
                {
                    // If no AdGroup has the ad's BelongedAdGroupKey, all three columns are set to
                    // NULL.
                    command.CommandText = string.Format(
                        @"UPDATE Ad SET 
                                                     BelongedCampaignKey = (SELECT BelongedCampaignKey FROM AdGroup WHERE AdGroup.[Key] = Ad.BelongedAdGroupKey)
                                                    ,BelongedCampaignID = (SELECT BelongedCampaignID FROM AdGroup WHERE AdGroup.[Key] = Ad.BelongedAdGroupKey)
                                                    ,BelongedAdGroupID = (SELECT ID FROM AdGroup WHERE AdGroup.[Key] = Ad.BelongedAdGroupKey)  WHERE Key IN ({0})",
                        String.Join(",", notLocalList)
                        );
                    command.ExecuteNonQuery();
                }
            }
        }

		#region Edit
		
		public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
		{
			return this.Get<Ad>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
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
			this.Remove(entities.Select(p => p.Key), token, transaction);
		}

		public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
		{
			// Unlike the account and ad-group classes, which call CascadingRemove, ads clear their
			// backup entries with the backup store's plain Remove after the rows are deleted.
			this.Delete<IEntity>(entityKeys, token, transaction);

			IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
			entityBackupDataAccess.Remove(entityKeys, token, transaction);
		}

		public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
		{
            // Same order as the key overload, with the rows matched by long ID.
            this.Delete<IEntity>(entityIDs, token, transaction);

			IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
			entityBackupDataAccess.Remove(entityIDs, token, transaction);
		}
		#endregion

        public int GetTotalCountByParent(int parentKey)
        {
            // Opens a separate connection instead of joining a transaction, so this count runs
            // outside any caller's transaction.
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand() { Connection = connection })
                {
                    // perspective names the table or view to query, and parentKey is matched
                    // against the local BelongedAdGroupKey, not the ID; parentKey 12 gives WHERE
                    // BelongedAdGroupKey = 12.
                    command.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE BelongedAdGroupKey = {1}", this.perspective, parentKey);

                    var count = command.ExecuteScalar();

                    // ExecuteScalar returns the count as a boxed integer, and Convert.ToInt32
                    // turns it into the int result.
                    return Convert.ToInt32(count);
                }
            }
        }
    }
}
