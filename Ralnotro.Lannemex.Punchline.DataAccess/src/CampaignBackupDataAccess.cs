/*
 * Backup handling for campaigns over the Campaign_Backup and Campaign tables. Revoke restores the
 * campaigns and, with isCascading set, their ad groups, keywords and ads from the backup tables,
 * each matched on the child's BelongedCampaignKey column. CascadingRemove deletes campaign backup
 * rows and the ad group, ad and keyword backup rows belonging to those campaigns, by key or by ID.
 * All work runs in the caller's SQLiteTransaction.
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
    internal class CampaignBackupDataAccess : EntityBackupDataAccess, IEntityBackupDataAccess
    {
        public CampaignBackupDataAccess()
        {
            Init();
            perspective = "Campaign_Backup".Bracket();
            sourcePerspective = "Campaign".Bracket();
        }

        public override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }

        /// <summary>
        /// base.Revoke is called before the null or empty check; the base returns early on both, so
        /// the check here only guards the cascade, where RevokeChildren has no check of its own.
        /// </summary>
        public override void Revoke(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction, bool isCascading)
        {
            // false is passed because the base does not read the flag; the cascade is done below.
            base.Revoke(entityKeys, token, transaction, false);

            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            if (isCascading)
            {
                // The order is ad groups, keywords, then ads. Each child type is reached directly
                // through its BelongedCampaignKey column rather than through its parent ad group,
                // so a child backup row is restored only if that column holds one of the campaign
                // keys.
                RevokeChildren(EntityType, EntityType.AdGroup, entityKeys, token, transaction);
                RevokeChildren(EntityType, EntityType.Keyword, entityKeys, token, transaction);
                RevokeChildren(EntityType, EntityType.Ad, entityKeys, token, transaction);                
            }
        }

        /// <summary>
        /// Nothing runs on a null or empty key list; the campaign backup rows are removed by
        /// primary field before their children.
        /// </summary>
        public void CascadingRemove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            //Remove campaigns in Backup table
            base.Remove(entityKeys, token, transaction);

            //Remove adgroups in Backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // Ad group, ad and keyword backup rows are each matched on BelongedCampaignKey, so
                // ads and keywords are removed even without going through their ad groups.
                cmd.CommandText = string.Format("DELETE FROM AdGroup_Backup WHERE BelongedCampaignKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            //remove ads in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Ad_Backup WHERE BelongedCampaignKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            //remove keywords in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Keyword_Backup WHERE BelongedCampaignKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The ID overload matches Campaign_Backup on its ID column and the child backup tables on
        /// BelongedCampaignID.
        /// </summary>
        public void CascadingRemove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityIDs == null || entityIDs.Count() == 0)
            {
                return;
            }

            //Remove campaigns in Backup table
            base.Remove(entityIDs, token, transaction);

            //Remove adgroups in Backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM AdGroup_Backup WHERE BelongedCampaignID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

            //remove ads in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Ad_Backup WHERE BelongedCampaignID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

            //remove keywords in backup table
            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Keyword_Backup WHERE BelongedCampaignID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }
        }
    }
}
