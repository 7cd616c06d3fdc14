/*
 * Stores campaign entities in SQLite by passing work to the inherited generic EntityDataAccess
 * helpers, and keeps the AdGroup, Keyword and Ad rows that point to a campaign by key in step with
 * it. Add and Edit first cut each campaign's EndDate down to its date part. Remove deletes the
 * campaign rows, then removes the backup rows for the same keys or IDs. ResolveChildren copies
 * campaign IDs into child rows, and SetSubConflict marks child rows as conflicting. All SQL runs
 * on the connection of the transaction passed in, so callers must supply an open transaction.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    internal class CampaignDataAccess : EntityDataAccess, IEntityDataAccess
    {
        public CampaignDataAccess()
            : base()
        {
            this.Init();
        }

        #region IEntityOperate Members

        /// <summary>
        /// Remove passes this value to the factory to pick the matching backup data access.
        /// </summary>
        public override EntityType EntityType { get { return EntityType.Campaign; } }

        public List<Entities.IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective
            , string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
        {
            // Queries typed Campaign objects, then converts each element to IEntity so callers of
            // the interface get the shared entity type.
            return Get<Campaign>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount
                , returnTotalCount, token).ToList<IEntity>();
        }

        public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            entities.Everyone(p =>
            {
                // Precondition: every entity must be a Campaign, because the as-cast gives null
                // for any other type and the next line reads through it.
                Campaign item = p as Campaign;
                if (item.EndDate != null)
                {
                    // Drops the time of day, so an end date at 17:30 becomes midnight of the same
                    // day. This changes the caller's objects in place, before they are saved.
                    item.EndDate = item.EndDate.Value.Date;
                }
            });

            return Add<IEntity>(entities, fieldNames, token, transaction);
        }

        public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
        {
            entities.Everyone(p =>
            {
                Campaign item = p as Campaign;
                if (item.EndDate != null)
                {
                    // The same date cut as in Add, so edited rows and added rows store end dates
                    // in the same form.
                    item.EndDate = item.EndDate.Value.Date;
                }
            });

            return Edit<IEntity>(entities, fieldNames, token, transaction);
        }

        public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
        {
            // Turns the entities into their keys and goes through the key overload, so their
            // backups are removed as well.
            Remove(entities.Select(p => p.Key), token, transaction);
        }

        public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            // The rows are deleted before their backups, and both use the caller's transaction, so
            // rolling back the transaction undoes both.
            Delete<IEntity>(entityKeys, token, transaction);

            //remove backup
            var childDAO = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
            childDAO.CascadingRemove(entityKeys, token, transaction);
        }

        public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            // Same steps as the key overload, but it matches rows by long ID instead of int key.
            Delete<IEntity>(entityIDs, token, transaction);

            //remove backup
            var childDAO = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
            childDAO.CascadingRemove(entityIDs, token, transaction);
        }

        #endregion

        #region IResolveChildren Members

        public override void ResolveChildren(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            // An empty or null key list returns early, before the IN clause is built. Count()
            // walks the sequence once just for this check.
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            // Cancellation is checked before each of the three updates. If it is thrown partway,
            // the earlier updates stay pending in the caller's transaction.
            token.ThrowIfCancellationRequested();
            SQLiteCommand cmd = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction };
            using (cmd)
            {
                //adgroup
                cmd.CommandText = string.Format(
                                                 @"UPDATE AdGroup SET  
                                                BelongedCampaignID = (SELECT ID FROM Campaign WHERE Campaign.[Key] = AdGroup.BelongedCampaignKey)
                                                WHERE BelongedCampaignKey in ({0})", string.Join(",", entityKeys));

                cmd.ExecuteNonQuery();
            }

            token.ThrowIfCancellationRequested();
            cmd = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction };
            using (cmd)
            {
                //keyword
                cmd.CommandText = string.Format(
                                                 @"UPDATE Keyword SET  
                                                BelongedCampaignID = (SELECT ID FROM Campaign WHERE Campaign.[Key] = Keyword.BelongedCampaignKey)
                                                WHERE BelongedCampaignKey in ({0})", string.Join(",", entityKeys));

                cmd.ExecuteNonQuery();
            }

            token.ThrowIfCancellationRequested();
            cmd = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction };
            using (cmd)
            {
                //ad
                cmd.CommandText = string.Format(
                                                 @"UPDATE Ad SET  
                                                BelongedCampaignID = (SELECT ID FROM Campaign WHERE Campaign.[Key] = Ad.BelongedCampaignKey)
                                                WHERE BelongedCampaignKey in ({0})", string.Join(",", entityKeys));

                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region IResolveChildren Members

        public int GetTotalCountByParent(int parentKey)
        {
            // Passes the parent key to the inherited GetTotalCount.
            return GetTotalCount(parentKey);
        }

        #endregion

        #region IResolveChildren Members

        public override void SetSubConflict(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            // Unlike ResolveChildren, this method never checks the token and has no early return
            // for an empty key list.
            SQLiteCommand cmd = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction };
            using (cmd)
            {
                // Children whose SyncStatus is LocalNew keep their current ConflictStatus. Only the
                // rest are marked HigherCampaignConflict.
                cmd.CommandText = string.Format("UPDATE AdGroup SET ConflictStatus = {0} WHERE BelongedCampaignKey in ({1}) AND SyncStatus != {2}", (int)ConflictStatusType.HigherCampaignConflict, string.Join(",", entityKeys),
                    (int)SyncStatusType.LocalNew);
                cmd.ExecuteNonQuery();
            }

            cmd = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction };
            using (cmd)
            {
                // Keywords follow the same rule as ad groups: rows that are not LocalNew are
                // flagged.
                cmd.CommandText = string.Format("UPDATE Keyword SET ConflictStatus = {0} WHERE BelongedCampaignKey in ({1}) AND SyncStatus != {2}", (int)ConflictStatusType.HigherCampaignConflict, string.Join(",", entityKeys),
                    (int)SyncStatusType.LocalNew);
                cmd.ExecuteNonQuery();
            }

            cmd = new SQLiteCommand() { Connection = transaction.Connection, Transaction = transaction };
            using (cmd)
            {
                // Ads are handled last, with the same condition, so all three child tables are
                // flagged in the one transaction.
                cmd.CommandText = string.Format("UPDATE Ad SET ConflictStatus = {0} WHERE BelongedCampaignKey in ({1}) AND SyncStatus != {2}", (int)ConflictStatusType.HigherCampaignConflict, string.Join(",", entityKeys),
                   (int)SyncStatusType.LocalNew);
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }

}
