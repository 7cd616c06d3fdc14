/*
 * Loads a batch of entities into one SQLite table by way of a staging table, all inside one
 * transaction. Each subclass constructor names the target table (originPerspective, taken from
 * primaryField.ParentName), the staging table (that name plus "_Temp", held in perspective) and
 * the matching column fieldID. Replace and Merge both create the empty staging table and call the
 * inherited Add on the same transaction. They then copy staged rows into the target and drop the
 * staging table before committing. Replace overwrites rows by conflicting key, while Merge updates
 * rows with a matching ID, inserts the rest and writes target keys back onto the entities.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
	partial class EntitySyncDataAccess : EntityDataAccess
	{
		/// <summary>
		/// Target table name: Replace and Merge read from the staging table named in perspective
		/// and write into this one.
		/// </summary>
		protected string originPerspective;
		/// <summary>
		/// Column Merge uses to pair staged rows with target rows; null makes Merge behave exactly
		/// like Replace.
		/// </summary>
		protected FieldInfo fieldID;

		/// <summary>
		/// The base reports None and each subclass overrides it; the value selects which table's
		/// field metadata Replace and Merge pass to Add.
		/// </summary>
		public override EntityType EntityType
		{
			get { return EntityType.None; }
		}

		public virtual int Replace(IEnumerable<IEntity> entities, CancellationToken token)
		{
			int change = 0;
			using (SQLiteConnection conn = SqliteHelper.CreateConnection())
			{
				conn.Open();
				using (SQLiteTransaction transaction = conn.BeginTransaction())
				{
					SQLiteCommand SQLiteCommand = new SQLiteCommand()
					{
						Connection = conn,
						Transaction = transaction
					};
					// The finally disposes the command even when a statement or a cancellation
					// throws. Commit is then skipped, and disposing the uncommitted transaction
					// rolls everything back, including the CREATE TABLE, since SQLite DDL is
					// transactional.
					try
					{
						// WHERE 1 = 0 copies the target's column list with no rows; if a table
						// with the staging name already exists this throws and nothing is
						// committed.
						SQLiteCommand.CommandText = string.Format("CREATE TABLE {0} AS SELECT * FROM {1} WHERE 1 = 0", perspective, originPerspective);
						SQLiteCommand.ExecuteNonQuery();

						// Add is given a default token, so cancellation is checked only between
						// steps like this one; a throw here leaves the transaction uncommitted.
						token.ThrowIfCancellationRequested();

						//返回非identifyID的字段名
						Add(entities, FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[EntityType]].Where(p => !p.IsIdentity).Select(p => p.FieldName).ToList(), default(CancellationToken), transaction);

						token.ThrowIfCancellationRequested();

						// SELECT * maps staged columns to target columns by position; a staged row
						// that collides with an existing row's primary key or unique value
						// replaces that row, and the others are appended.
						SQLiteCommand.CommandText = string.Format(
							@"INSERT OR REPLACE INTO {0}  " +
							"SELECT * FROM {1}",
								originPerspective, perspective);
						change = SQLiteCommand.ExecuteNonQuery();

						token.ThrowIfCancellationRequested();

						// Dropping the staging table lets the next call's CREATE TABLE succeed.
						SQLiteCommand.CommandText = string.Format("DROP TABLE {0}", perspective);
						change = SQLiteCommand.ExecuteNonQuery();

					}
					finally
					{
						if (SQLiteCommand != null)
						{
							SQLiteCommand.Dispose();
						}
					}

					// Reached only after every step succeeded; until then other connections see
					// none of the changes.
					transaction.Commit();
				}
			}
			return change;
		}

		/// <summary>
		/// 合并下载的实体：ID与本地行相同的，用下载的值覆盖本地行（本地Key不变）；其余的新增。
		/// 本地有而这批中没有的行保留。实体的Key回填为本地表中的Key。一个事务内完成。
		/// </summary>
		public virtual int Merge(IEnumerable<IEntity> entities, CancellationToken token)
		{
			// 没有ID字段（Account）时无法按ID匹配，只能整行覆盖
			if (fieldID == null)
			{
				// Within these classes only AccountSyncDataAccess sets fieldID to null.
				return Replace(entities, token);
			}

			int change = 0;
			// Identity and primary-key columns are left out, so the staging copy, the UPDATE and
			// the INSERT never write the target's key column; existing rows keep their key.
			var fields = FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[EntityType]].Where(p => !p.IsIdentity && !p.IsPrimaryKey).ToList();
			// Materialized once because the sequence is used twice, by Add and by the key
			// write-back; a lazy sequence run twice could yield new objects, and the keys would
			// land on instances the caller never sees.
			var entityList = entities.ToList();
			using (SQLiteConnection conn = SqliteHelper.CreateConnection())
			{
				conn.Open();
				using (SQLiteTransaction transaction = conn.BeginTransaction())
				{
					using (SQLiteCommand command = new SQLiteCommand() { Connection = conn, Transaction = transaction })
					{
						command.CommandText = string.Format("CREATE TABLE {0} AS SELECT * FROM {1} WHERE 1 = 0", perspective, originPerspective);
						command.ExecuteNonQuery();

						token.ThrowIfCancellationRequested();

						Add(entityList, fields.Select(p => p.FieldName).ToList(), default(CancellationToken), transaction);

						token.ThrowIfCancellationRequested();

						// 本地已有的ID：覆盖
						command.CommandText = string.Format("UPDATE {0} SET {1} FROM {2} AS t WHERE {0}.[{3}] = t.[{3}]",
							originPerspective, string.Join(",", fields.Select(p => string.Format("[{0}] = t.[{0}]", p.Name))), perspective, fieldID.Name);
						// Example: the target holds IDs 5 and 6 and the batch has 5 and 7. This
						// updates the row for 5 and the INSERT below adds 7, so change is 2 and
						// row 6 is untouched. Updating before inserting keeps the newly added rows
						// out of this count.
						change = command.ExecuteNonQuery();

						// 本地没有的ID：新增
						command.CommandText = string.Format("INSERT INTO {0}({1}) SELECT {1} FROM {2} WHERE [{3}] NOT IN (SELECT [{3}] FROM {0})",
							originPerspective, fields.Select(p => p.Name).CommaBracketJoin(), perspective, fieldID.Name);
						change += command.ExecuteNonQuery();

						token.ThrowIfCancellationRequested();

						// Key回填：Add写入的是临时表的rowid
						command.CommandText = string.Format("SELECT [{0}], [{1}] FROM {2} WHERE [{0}] IN (SELECT [{0}] FROM {3})", fieldID.Name, primaryField.Name, originPerspective, perspective);
						// Maps each staged ID to the target's key, whether that row was just
						// updated or inserted; if the target holds one ID twice, the last row read
						// wins.
						var keys = new Dictionary<long, int>();
						using (var reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								keys[Convert.ToInt64(reader[0])] = Convert.ToInt32(reader[1]);
							}
						}
						// Entities whose ID was not read back keep the Key they had after Add.
						entityList.Where(p => keys.ContainsKey(p.ID)).Everyone(p => p.Key = keys[p.ID]);

						// Dropped before Commit, so the staging table does not outlive a
						// successful call.
						command.CommandText = string.Format("DROP TABLE {0}", perspective);
						command.ExecuteNonQuery();
					}

					transaction.Commit();
				}
			}
			// Rows updated plus rows inserted.
			return change;
		}

	}

	/// <summary>
	/// Each sync accessor calls Init before reading primaryField, then derives both table names
	/// from it; the Replace override only delegates to the base.
	/// </summary>
	class CampaignSyncDataAccess : EntitySyncDataAccess, IEntitySyncDataAccess
	{
		public CampaignSyncDataAccess()
		{
			Init();
			this.originPerspective = primaryField.ParentName;
			this.perspective = this.originPerspective + "_Temp";
			this.fieldID = FieldMetadata.CAMPAIGNID;
		}

		public override EntityType EntityType
		{
			get { return EntityType.Campaign; }
		}

		public override int Replace(IEnumerable<IEntity> entities, CancellationToken token)
		{
			return base.Replace(entities, token);
		}
	}

	class AccountSyncDataAccess : EntitySyncDataAccess, IEntitySyncDataAccess
	{
		public AccountSyncDataAccess()
		{
			Init();
			this.originPerspective = primaryField.ParentName;
			this.perspective = this.originPerspective + "_Temp";
			// No ID column, so Merge falls back to Replace.
			this.fieldID = null;
		}

		public override EntityType EntityType
		{
			get { return EntityType.Account; }
		}

		public override int Replace(IEnumerable<IEntity> entities, CancellationToken token)
		{
			return base.Replace(entities, token);
		}
	}

	class AdGroupSyncDataAccess : EntitySyncDataAccess, IEntitySyncDataAccess
	{
		public AdGroupSyncDataAccess()
		{
			Init();
			this.originPerspective = primaryField.ParentName;
			this.perspective = this.originPerspective + "_Temp";
			this.fieldID = FieldMetadata.ADGROUPID;
		}

		public override EntityType EntityType
		{
			get { return EntityType.AdGroup; }
		}

		public override int Replace(IEnumerable<IEntity> entities, CancellationToken token)
		{
			return base.Replace(entities, token);
		}
	}

	class AdSyncDataAccess : EntitySyncDataAccess, IEntitySyncDataAccess
	{
		public AdSyncDataAccess()
		{
			Init();
			this.originPerspective = primaryField.ParentName;
			this.perspective = this.originPerspective + "_Temp";
			this.fieldID = FieldMetadata.ADID;
		}

		public override EntityType EntityType
		{
			get { return EntityType.Ad; }
		}

		public override int Replace(IEnumerable<IEntity> entities, CancellationToken token)
		{
			return base.Replace(entities, token);
		}
	}

	public static class EntitySyncDataAccessFactory
	{
		/// <summary>
		/// Returns a new instance per call. Account is rejected along with None and any unlisted
		/// value, so AccountSyncDataAccess is never returned here.
		/// </summary>
		public static IEntitySyncDataAccess Get(EntityType entityType)
		{
			switch (entityType)
			{
				case EntityType.Campaign:
					return new CampaignSyncDataAccess();
				case EntityType.AdGroup:
					return new AdGroupSyncDataAccess();
				case EntityType.Ad:
					return new AdSyncDataAccess();
				case EntityType.Keyword:
					return new KeywordSyncDataAccess();
				case EntityType.Account:
				case EntityType.None:
				default:
					throw new ArgumentException(string.Format("{0} is invalid", entityType));
			}
		}
	}

}
