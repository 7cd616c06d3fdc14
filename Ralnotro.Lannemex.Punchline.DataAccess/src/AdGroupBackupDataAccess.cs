/*
 * Backup handling for ad groups over the AdGroup_Backup and AdGroup tables, built on
 * EntityBackupDataAccess. Revoke restores the ad groups through the base class and, when asked to
 * cascade, also restores their keywords and ads from backup through RevokeChildren.
 * CascadingRemove drops ad group backup rows and the ad and keyword backup rows that belong to
 * them, matching by internal key or by ID depending on the overload.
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
    internal class AdGroupBackupDataAccess : EntityBackupDataAccess, IEntityBackupDataAccess
    {
        public AdGroupBackupDataAccess()
        {
            Init();
            perspective = "AdGroup_Backup".Bracket();
            sourcePerspective = "AdGroup".Bracket();
        }

        public override EntityType EntityType
        {
            get { return EntityType.AdGroup; }
        }

        /// <summary>
        /// Returns before any statement on a null or empty list, which also keeps RevokeChildren,
        /// which has no such check, from being reached with no keys.
        /// </summary>
        public override void Revoke(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction, bool isCascading)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            // false is passed because the base does not read the flag; cascading is handled below
            // in this method.
            base.Revoke(entityKeys, token, transaction, false);

            if (isCascading)
            {
                // Keywords are restored before ads, each matched on its BelongedAdGroupKey column.
                // Each call restores that child table from its backup, deletes the used backup
                // rows, drops LocalNew children and sets ChildrenDirty children back to UpToDate.
                RevokeChildren(EntityType, EntityType.Keyword, entityKeys, token, transaction);
                RevokeChildren(EntityType, EntityType.Ad, entityKeys, token, transaction);
            }
        }

        /// <summary>
        /// Nothing runs on a null or empty key list; otherwise the ad group backup rows go first,
        /// then the ad and keyword backup rows that point at them.
        /// </summary>
        public void CascadingRemove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            //remove adgroups in backup table
            base.Remove(entityKeys, token, transaction);

            //remove ads in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Ad_Backup WHERE BelongedAdGroupKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            //remove keywords in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Keyword_Backup WHERE BelongedAdGroupKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

        }

        public void CascadingRemove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityIDs == null || entityIDs.Count() == 0)
            {
                return;
            }
            
            // Ad group backup rows are matched here on their ID column, and the child backup rows
            // below on BelongedAdGroupID.
            base.Remove(entityIDs, token, transaction);

            //remove ads in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Ad_Backup WHERE BelongedAdGroupID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

            //remove keywords in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Keyword_Backup WHERE BelongedAdGroupID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

        }
    }
}
