/*
 * Looks up entity rows in SQLite tables that belong to one account, converting between integer
 * entity keys and long entity IDs or selecting rows by parent or sync status. Each method resolves
 * the table from the entity type through EntityDataAccessCache.EntityTypeNames and
 * ObjectMetadata.ObjectInfos, and the key column through EntityDataAccessCache.PrimaryFields. It
 * then formats a SELECT that always filters on BelongedAccountKey, fills a DataTable over a
 * connection opened and disposed within the call, and projects the wanted column into a list or
 * dictionary. Parent filters use a column named "Belonged" plus the parent field's ParentName plus
 * a suffix, so those names must match the table schema.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.Common.Log;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    public static class EntityKeyDataAccess
	{
		#region 获得数据

        /// <summary>
        /// 获得实体键
        /// </summary>
        /// <param name="sourceType">超级类型</param>
        /// <param name="entityType">实体类型</param>
        /// <param name="accountKey">账户键</param>
        /// <param name="sourceKeys"></param>
        /// <returns></returns>
        public static List<int> GetEntityKeys(EntityType sourceType, EntityType entityType, int accountKey, IEnumerable<int> sourceKeys)
        {
            // Both lookups are dictionary indexers, so an entity type missing from either cache
            // throws KeyNotFoundException before any connection is opened.
            ObjectInfo objectInfo = ObjectMetadata.ObjectInfos[EntityDataAccessCache.EntityTypeNames[entityType]];
            FieldInfo primaryFieldInfo = EntityDataAccessCache.PrimaryFields[entityType];

            DataTable dt = new DataTable();

            using (var connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (var cmd = new SQLiteCommand() { Connection = connection })
                {
                    // The parent column is built from the source type's primary field; with
                    // ParentName "X" and Name "Key" it becomes BelongedXKey. The source keys are
                    // joined into the IN list, so keys {3, 5} produce "IN (3,5)".
                    cmd.CommandText = String.Format("SELECT {0} FROM {1} WHERE BelongedAccountKey = {2} AND {3} IN ({4})", primaryFieldInfo.Name, objectInfo.Name, accountKey, "Belonged" + EntityDataAccessCache.PrimaryFields[sourceType].ParentName + EntityDataAccessCache.PrimaryFields[sourceType].Name, String.Join(",", sourceKeys));
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                        adapter.Fill(dt);
                }
            }

            // Convert.ToInt32 accepts whatever numeric type the adapter filled for the key column,
            // such as Int64, and rows come back in the order SQLite returns them.
            return dt.AsEnumerable().Select(p => Convert.ToInt32(p[primaryFieldInfo.Name])).ToList();
        }


        /// <summary>
        /// 获得实体键
        /// </summary>
        /// <param name="entityType">实体类型</param>
        /// <param name="entityIDs">实体编号</param>
        /// <returns></returns>
        public static List<int> GetEntityKeys(EntityType entityType, int accountKey, IEnumerable<long> entityIDs)
        {
            //如果是账户，直接返回账户键
            if (entityType == EntityType.Account)
            {
                // No query runs for accounts, because the account's own key is the answer;
                // entityIDs is ignored in this case.
                return new List<int>() { accountKey };
            }

            ObjectInfo objectInfo = ObjectMetadata.ObjectInfos[EntityDataAccessCache.EntityTypeNames[entityType]];
            FieldInfo primaryFieldInfo = EntityDataAccessCache.PrimaryFields[entityType];

            DataTable dt = new DataTable();
            using (var connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (var cmd = new SQLiteCommand() { Connection = connection })
                {
                    // Unlike the parent-based overload, this matches the entity's own ID column
                    // against the given IDs, so it turns IDs into keys for the same entity type.
                    cmd.CommandText = String.Format("SELECT {0} FROM {1} WHERE BelongedAccountKey = {2} AND ID IN ({3})", primaryFieldInfo.Name, objectInfo.Name, accountKey, String.Join(",", entityIDs));
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
                        adapter.Fill(dt);
                }
            }

            return dt.AsEnumerable().Select(p => Convert.ToInt32(p[primaryFieldInfo.Name])).ToList();
        }

		#endregion


		/// <summary>
		/// 获得实体对应的键的Dictionary，其中，Key为EntityID，Value为EntityKey
		/// </summary>
		public static Dictionary<long, int> GetEntityMappingKeys(EntityType entityType, int accountKey, IEnumerable<long> entityIDs)
		{
			//如果是账户，直接返回账户键
			if (entityType == EntityType.Account)
			{
				// For accounts the map holds one entry from accountKey to itself, whatever IDs
				// were passed.
				return new Dictionary<long, int>() { { accountKey, accountKey } };
			}

			ObjectInfo objectInfo = ObjectMetadata.ObjectInfos[EntityDataAccessCache.EntityTypeNames[entityType]];
			FieldInfo primaryFieldInfo = EntityDataAccessCache.PrimaryFields[entityType];

			DataTable dt = new DataTable();
			using (var connection = SqliteHelper.CreateConnection())
			{
				connection.Open();
				using (var cmd = new SQLiteCommand() { Connection = connection })
				{
					// ID is selected along with the key column so that each row can supply both
					// sides of the mapping.
					cmd.CommandText = String.Format("SELECT {0}, [ID] FROM {1} WHERE BelongedAccountKey = {2} AND ID IN ({3})", primaryFieldInfo.Name, objectInfo.Name, accountKey, String.Join(",", entityIDs));
					using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
						adapter.Fill(dt);
				}
			}

			Dictionary<long, int> mapDic = new Dictionary<long, int>();
			foreach(DataRow row in dt.Rows)
			{
				// Dictionary.Add throws ArgumentException if two rows share an ID, and IDs with no
				// matching row are simply absent from the result.
				mapDic.Add(Convert.ToInt64(row["ID"]), Convert.ToInt32(row[primaryFieldInfo.Name]));
			}

			return mapDic;
		}

		
		/// <summary>
		/// 获得实体编号
		/// </summary>
		/// <param name="sourceType">超级类型</param>
		/// <param name="entityType">实体类型</param>
		/// <param name="accountKey">账户键</param>
		/// <param name="sourceKeys">超级类型键数组</param>
		/// <returns>实体编号数组</returns>
		public static List<long> GetEntityIDs(EntityType sourceType, EntityType entityType, int accountKey, IEnumerable<int> sourceKeys)
		{
			ObjectInfo objectInfo = ObjectMetadata.ObjectInfos[EntityDataAccessCache.EntityTypeNames[entityType]];
			FieldInfo primaryFieldInfo = EntityDataAccessCache.PrimaryFields[entityType];

			DataTable dt = new DataTable();

			using (var connection = SqliteHelper.CreateConnection())
			{
				connection.Open();
				using (var cmd = new SQLiteCommand() { Connection = connection })
				{
					// When the source and entity types are the same, the filter uses the entity's
					// own key column, so this returns the IDs of the given keys. Otherwise it
					// returns the IDs of child rows whose parent key column holds one of the
					// source keys.
					cmd.CommandText = String.Format("SELECT {0} FROM {1} WHERE BelongedAccountKey = {2} AND {3} IN ({4})", "ID", objectInfo.Name, accountKey, sourceType == entityType ? EntityDataAccessCache.PrimaryFields[entityType].Name : "Belonged" + EntityDataAccessCache.PrimaryFields[sourceType].ParentName + EntityDataAccessCache.PrimaryFields[sourceType].Name, String.Join(",", sourceKeys));
					using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
						adapter.Fill(dt);
				}
			}

			// Only the ID column was selected, so each row yields one long; duplicates are not
			// removed.
			var result = dt.AsEnumerable().Select(p => Convert.ToInt64(p["ID"])).ToList();
			return result;
		}

		/// <summary>
		/// 获得实体编号
		/// </summary>
		/// <param name="sourceType"></param>
		/// <param name="entityType"></param>
		/// <param name="accountKey"></param>
		/// <param name="sourceIDs"></param>
		/// <returns></returns>
		public static List<long> GetEntityIDs(EntityType sourceType, EntityType entityType, int accountKey, IEnumerable<long> sourceIDs)
		{
			ObjectInfo objectInfo = ObjectMetadata.ObjectInfos[EntityDataAccessCache.EntityTypeNames[entityType]];
			FieldInfo primaryFieldInfo = EntityDataAccessCache.PrimaryFields[entityType];

			DataTable dt = new DataTable();

			using (var connection = SqliteHelper.CreateConnection())
			{
				connection.Open();
				using (var cmd = new SQLiteCommand() { Connection = connection })
				{
					string predictSql = string.Empty;
					// For Account and Project no extra predicate is added, so every ID in the
					// table for this account is returned and sourceIDs is ignored.
					if (entityType != EntityType.Account && entityType != EntityType.Project)
					{
						// Unlike the key-based overload, the parent column here ends in "ID"
						// rather than the parent's key field name, so it matches on external IDs.
						// When sourceType equals entityType, the entity's own ID column is
						// matched against the given IDs.
						predictSql = string.Format("AND {0} IN ({1})", sourceType == entityType ? "ID" : "Belonged" + EntityDataAccessCache.PrimaryFields[sourceType].ParentName + "ID", String.Join(",", sourceIDs));
					}
					// With predictSql empty the statement ends after the account filter, and the
					// trailing space is harmless.
					cmd.CommandText = String.Format("SELECT {0} FROM {1} WHERE BelongedAccountKey = {2} {3}", "ID", objectInfo.Name, accountKey, predictSql);
					using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
						adapter.Fill(dt);
				}
			}

			var result =  dt.AsEnumerable().Select(p => Convert.ToInt64(p["ID"])).ToList();
			return result;
		}


		/// <summary>
		/// 根据Status值来获得实体编号
		/// </summary>
		/// <param name="entityType">实体类型</param>
		/// <param name="accountKey">账户编号</param>
		/// <param name="status">Status</param>
		/// <returns>实体编号</returns>
		public static List<long> GetEntityIDsBySyncStatus(EntityType entityType, int accountKey, SyncStatusType status)
		{
			ObjectInfo objectInfo = ObjectMetadata.ObjectInfos[EntityDataAccessCache.EntityTypeNames[entityType]];
			FieldInfo primaryFieldInfo = EntityDataAccessCache.PrimaryFields[entityType];

			DataTable dt = new DataTable();

			using (var connection = SqliteHelper.CreateConnection())
			{
				connection.Open();
				using (var cmd = new SQLiteCommand() { Connection = connection })
				{
					// The enum is cast to its integer value, so rows match only when the
					// SyncStatus column stores the same number.
					cmd.CommandText = String.Format("SELECT {0} FROM {1} WHERE BelongedAccountKey = {2} AND [SyncStatus] = {3}", "ID", objectInfo.Name, accountKey, (int)status);
					using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd))
						adapter.Fill(dt);
				}
			}

			// IDs come back in query order, and an empty list means no row for this account has
			// the given status.
			var result = dt.AsEnumerable().Select(p => Convert.ToInt64(p["ID"])).ToList();
			return result;
		}
    }
}
