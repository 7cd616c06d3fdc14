/*
 * Reads and writes Account rows in the SQLite store by passing each IEntityDataAccess call to the
 * generic Get, Add, Edit and Delete of EntityDataAccess, with Account as the row type. Removal
 * deletes the rows first and then has the backup data access for the same entity type, obtained
 * from DataAccessFactory, cascade the removal inside the caller's transaction. Two lookups sit on
 * top of the generic Get: all accounts ordered by login name, and the first account with a given
 * login name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Threading;

using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    public class AccountDataAccess : EntityDataAccess, IEntityDataAccess
    {
        /// <summary>
        /// Runs the base setup at construction, so an instance is ready before any of the data
        /// calls below are made.
        /// </summary>
        public AccountDataAccess()
        {
            this.Init();
        }

        /// <summary>
        /// Remove passes this value to DataAccessFactory, so it decides which backup store receives
        /// the cascading removal.
        /// </summary>
        public override EntityType EntityType => EntityType.Account;

		#region Edit
		
		public List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token)
		{
			// The typed Get builds Account objects, which are then widened to IEntity; totalCount
			// is filled by the base call, and returnTotalCount tells it whether the count is
			// wanted.
			return this.Get<Account>(returnFieldNames, whereClause, perspective, orderByClause, start, count, out totalCount, returnTotalCount, token).ToList<IEntity>();
		}

		public List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
		{
			return base.Add<IEntity>(entities, fieldNames, token, transaction).ToList();
		}

		public List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, SQLiteTransaction transaction)
		{
			return base.Edit<IEntity>(entities, fieldNames, token, transaction);
		}

		public void Remove(IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction)
		{
			// Reduces the entities to their Key values and reuses the key overload, so both paths
			// keep the same delete-then-cascade order.
			this.Remove(entities.Select(p => p.Key), token, transaction);
		}

		public void Remove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
		{
			// Rows go first, then the Account backup entries are removed through CascadingRemove;
			// both use the same transaction, so a rollback undoes both.
			this.Delete<IEntity>(entityKeys, token, transaction);

			IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
			entityBackupDataAccess.CascadingRemove(entityKeys, token, transaction);
		}

		public void Remove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
		{
            // Same order as the key overload, but rows are matched by their long ID instead of the
            // int Key.
            this.Delete<IEntity>(entityIDs, token, transaction);

			IEntityBackupDataAccess entityBackupDataAccess = DataAccessFactory.GetEntityBackupDataAccess(this.EntityType);
			entityBackupDataAccess.CascadingRemove(entityIDs, token, transaction);
		}
		#endregion

        #region EntitySpecific
        public List<Account> GetAllAccount()
        {
			// Exists only to receive the out argument; its value is never read.
			int totalCount = 0;
			// Returns every account: an empty where clause, every field in Account_FieldInfos,
			// rows from 0 up to Int32.MaxValue, sorted by the bracketed login-name column, with no
			// total count and a default token that never cancels.
			return this.Get<Account>(FieldMetadata.Account_FieldInfos.Select(p => p.FieldName), "", this.perspective, FieldMetadata.ACCOUNTLOGINNAME.Name.Bracket(), 0, Int32.MaxValue, out totalCount, false, new CancellationToken()).ToList();
        }

        public Account GetAccount(string loginName)
        {
			int totalCount = 0;
			// A null login name becomes an empty string, and each single quote is doubled as SQL
			// string literals require, so O'Neil is written as 'O''Neil'.
			string whereClause = string.Format(" AND {0} = '{1}'", FieldMetadata.ACCOUNTLOGINNAME.Name.Bracket(), (loginName ?? string.Empty).Replace("'", "''"));
			// Returns the first match in login-name order, or null when no account has that name.
			return this.Get<Account>(FieldMetadata.Account_FieldInfos.Select(p => p.FieldName), whereClause, this.perspective, FieldMetadata.ACCOUNTLOGINNAME.Name.Bracket(), 0, Int32.MaxValue, out totalCount, false, new CancellationToken()).FirstOrDefault();
        }

        public int GetTotalCountByParent(int parentKey)
        {
            return 1;
        }

        #endregion
    }
}
