/*
 * Shared base for the per-entity backup classes, in which a backup table (perspective) holds
 * snapshots of rows from a live table (sourcePerspective). Rows move between the two with SELECT
 * *, so both tables need the same columns in the same order. Backup copies live rows in, Revoke
 * copies them back and clears the snapshot, Remove discards snapshots, and RevokeChildren does the
 * same restore for child tables linked by a Belonged…Key column. Subclasses set both table names
 * in their constructors and may override Revoke and Remove. Each method uses the caller's
 * transaction without committing or rolling it back.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    internal abstract class EntityBackupDataAccess : EntityDataAccess
    {
        /// <summary>
        /// Name of the live table that snapshots are taken from and restored to; the subclass
        /// constructors set it.
        /// </summary>
        protected string sourcePerspective;

        /// <summary>
        /// The first snapshot of a key wins: rows already in the backup table are skipped. Example:
        /// key 7 is backed up, edited, and backed up again; the backup still holds the state from
        /// before the first edit until Revoke or Remove clears it.
        /// </summary>
        public void Backup(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("INSERT INTO {0} SELECT * FROM {1} WHERE {2} IN {3} AND {2} NOT IN (SELECT {2} FROM {0});",
                        perspective, sourcePerspective, primaryField.Name.Bracket(), string.Join(",", entityKeys).Parentheses());

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Restores the live rows from their snapshots, then deletes the snapshots, then deletes
        /// restored rows still marked LocalNew and resets ChildrenDirty rows to UpToDate.
        /// isCascading is not read here; overrides use it. Cancellation throws
        /// OperationCanceledException between steps, and undoing the finished steps is left to the
        /// caller's transaction.
        /// </summary>
        public virtual void Revoke(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction, bool isCascading)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            // With SQLite's REPLACE, a live row that has the same unique key is deleted and the
            // backup copy inserted; live rows in the list with no snapshot stay as they are.
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("REPLACE INTO {0} SELECT * FROM {1} WHERE {1}.{2} in {3};",
                                                sourcePerspective, perspective, primaryField.Name.Bracket(),
                                                string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            token.ThrowIfCancellationRequested();
            // Snapshots are cleared after the restore so that a later Backup of the same keys
            // takes a fresh copy instead of being skipped.
            Remove(entityKeys, token, transaction);
            token.ThrowIfCancellationRequested();

            // This runs after the restore, so it sees the restored SyncStatus. Example: a row
            // backed up while LocalNew is restored as LocalNew and then deleted here. A listed key
            // with no snapshot is also deleted if its live row is LocalNew.
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // Live rows in the LocalNew state are deleted rather than kept.
                cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2} AND SyncStatus = {3}",
                        sourcePerspective, primaryField.Name.Bracket(), string.Join(",", entityKeys).Parentheses(), (int)SyncStatusType.LocalNew);
                cmd.ExecuteNonQuery();
            }

            token.ThrowIfCancellationRequested();

            // This covers both restored rows and listed live rows that had no snapshot.
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // Rows left in ChildrenDirty go back to UpToDate once restored.
                cmd.CommandText = string.Format("UPDATE {0} SET SyncStatus = {1} WHERE {2} IN {3} AND SyncStatus = {4}",
                        sourcePerspective, (int)SyncStatusType.UpToDate, primaryField.Name.Bracket(), string.Join(",", entityKeys).Parentheses(), (int)SyncStatusType.ChildrenDirty);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletes snapshots matched on the primary field; nothing runs on a null or empty list.
        /// </summary>
        public virtual void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2};",
                        perspective, primaryField.Name.Bracket(), string.Join(",", entityKeys).Parentheses());

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Matches snapshots on the ID column rather than the primary field; nothing runs on a null
        /// or empty list.
        /// </summary>
        public virtual void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityIDs == null || entityIDs.Count() == 0)
            {
                return;
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM {0} WHERE ID IN {1};",
                        perspective, string.Join(",", entityIDs).Parentheses());

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Performs the same four steps as Revoke for the rows of targetType whose
        /// Belonged{source}Key column is in the parent keys. Names come from
        /// EntityDataAccessCache.EntityTypeNames: if the names are Campaign and Ad, the first
        /// statement becomes REPLACE INTO Ad SELECT * FROM Ad_Backup WHERE
        /// Ad_Backup.BelongedCampaignKey in (...). There is no empty-list check, so callers check
        /// before calling.
        /// </summary>
        protected void RevokeChildren(EntityType sourceType, EntityType targetType, IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("REPLACE INTO {0} SELECT * FROM {1} WHERE {1}.{2} in {3};",
                                                EntityDataAccessCache.EntityTypeNames[targetType],
                                                EntityDataAccessCache.EntityTypeNames[targetType] + "_Backup",
                                                "Belonged" + EntityDataAccessCache.EntityTypeNames[sourceType] + "Key", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            token.ThrowIfCancellationRequested();

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // The used child snapshots are removed so that a later Backup can take new ones.
                cmd.CommandText = string.Format("DELETE FROM {0} WHERE {0}.{1} in {2};",
                                                EntityDataAccessCache.EntityTypeNames[targetType] + "_Backup",
                                                "Belonged" + EntityDataAccessCache.EntityTypeNames[sourceType] + "Key", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            token.ThrowIfCancellationRequested();

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // LocalNew children are deleted after their restore, as in Revoke, and
                // ChildrenDirty children are then set to UpToDate.
                cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1} IN {2} AND SyncStatus = {3}",
                        EntityDataAccessCache.EntityTypeNames[targetType],
                        "Belonged" + EntityDataAccessCache.EntityTypeNames[sourceType] + "Key", string.Join(",", entityKeys).Parentheses(), (int)SyncStatusType.LocalNew);
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("UPDATE {0} SET SyncStatus = {1} WHERE {2} IN {3} AND SyncStatus = {4}",
                        EntityDataAccessCache.EntityTypeNames[targetType],
                        (int)SyncStatusType.UpToDate,
                        "Belonged" + EntityDataAccessCache.EntityTypeNames[sourceType] + "Key", string.Join(",", entityKeys).Parentheses(), (int)SyncStatusType.ChildrenDirty);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
