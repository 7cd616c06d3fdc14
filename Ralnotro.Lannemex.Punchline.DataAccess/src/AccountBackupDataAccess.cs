/*
 * Account backup rows live in Account_Backup and mirror the Account table, and this class adds
 * account-specific steps on top of the shared snapshot, restore and delete logic in
 * EntityBackupDataAccess. Revoke first copies the two password columns from each live row into its
 * backup row, so the base restore leaves those columns at their current values. The two
 * CascadingRemove overloads delete account backup rows and then the campaign, ad group, ad and
 * keyword backup rows tied to those accounts, one overload by internal key and one by ID. Every
 * statement runs on the caller's transaction, which this class never commits.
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
    internal class AccountBackupDataAccess : EntityBackupDataAccess, IEntityBackupDataAccess
    {
        /// <summary>
        /// perspective names the backup table this instance deletes from and restores out of, and
        /// sourcePerspective names the live table its snapshots come from; the base class builds
        /// its statements from these two names.
        /// </summary>
        public AccountBackupDataAccess()
        {
            Init();
            perspective = "Account_Backup".Bracket();
            sourcePerspective = "Account".Bracket();
        }

        public override EntityType EntityType
        {
            get { return EntityType.Account; }
        }

        /// <summary>
        /// Unlike the ad group and campaign versions, this override restores no child rows;
        /// isCascading is only handed on to the base, which does not read it.
        /// </summary>
        public override void Revoke(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction, bool isCascading)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // One UPDATE runs per key, reusing the same command object. Example: backup row 12
                // holds an old password and the user has since changed it; the UPDATE copies the
                // current password into backup row 12, so the REPLACE in base.Revoke writes the
                // current password back, not the old one. If no live row 12 exists, both
                // subqueries yield NULL and those two backup columns become NULL.
                foreach (int entityKey in entityKeys)
                {
                    cmd.CommandText = string.Format("UPDATE {0} SET {1} = (select {1} FROM {2} WHERE {3} = {5}), {4} = (SELECT {4} FROM {2} WHERE {3} = {5}) WHERE {3} ={5};",
                                                            perspective, 
                                                            FieldMetadata.ACCOUNTISSAVEPASSWORD.Name, 
                                                            sourcePerspective,
                                                            primaryField.Name.Bracket(),
                                                            FieldMetadata.ACCOUNTPASSWORD.Name,
                                                            entityKey);
                    cmd.ExecuteNonQuery();
                }                
            }

            // Runs after the password refresh, so the restored live rows take their password
            // columns from the refreshed backup rows.
            base.Revoke(entityKeys, token, transaction, isCascading);
        }

        /// <summary>
        /// Nothing runs on a null or empty key list.
        /// </summary>
        public void CascadingRemove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityKeys == null || entityKeys.Count() == 0)
            {
                return;
            }

            // Account backup rows are matched on the primary field; the child tables below are
            // matched on their BelongedAccountKey column against the same keys.
            base.Remove(entityKeys, token, transaction);

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                // The four child deletes are independent of each other; they share the caller's
                // transaction, so they are committed or discarded together with the account
                // delete.
                cmd.CommandText = string.Format("DELETE FROM Campaign_Backup WHERE BelongedAccountKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM AdGroup_Backup WHERE BelongedAccountKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Ad_Backup WHERE BelongedAccountKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Keyword_Backup WHERE BelongedAccountKey IN {0};", string.Join(",", entityKeys).Parentheses());
                cmd.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// The ID overload deletes Account_Backup rows by their ID column and child backup rows by
        /// BelongedAccountID, not by key.
        /// </summary>
        public void CascadingRemove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            if (entityIDs == null || entityIDs.Count() == 0)
            {
                return;
            }

            base.Remove(entityIDs, token, transaction);

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Campaign_Backup WHERE BelongedAccountID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM AdGroup_Backup WHERE BelongedAccountID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Ad_Backup WHERE BelongedAccountID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

            using (SQLiteCommand cmd = new SQLiteCommand { Connection = transaction.Connection, Transaction = transaction })
            {
                cmd.CommandText = string.Format("DELETE FROM Keyword_Backup WHERE BelongedAccountID IN {0};", string.Join(",", entityIDs).Parentheses());
                cmd.ExecuteNonQuery();
            }

        }
    }
}
