/*
 * Declares the query, edit and count operations of one entity type; its first nine members have
 * the same signatures as those of IEntityConflictDataAccess. Its Add signature matches the call
 * EntitySyncDataAccess makes: entities, the field names to write, a token and the caller's
 * transaction. GetTotalCount takes an account key and GetTotalCountByParent a parent key.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
	public interface IEntityDataAccess
	{
		EntityType EntityType { get; }
		List<IEntity> Get(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token);
		DataTable GetData(IEnumerable<string> returnFieldNames, string whereClause, string perspective, string orderByClause, int start, int count, out int totalCount, bool returnTotalCount, CancellationToken token);
		List<IEntity> Add(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		List<IEntity> Edit(IEnumerable<IEntity> entities, IEnumerable<string> fieldNames, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void Remove(IEnumerable<IEntity> entities, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void Remove(IEnumerable<int> entityKeys, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void Remove(IEnumerable<long> entityIDs, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		int GetTotalCount(int accountKey);
		int GetTotalCountByParent(int parentKey);
		/// <summary>
		/// Returns an int-to-bool map for the given source type; ResolveChildren and SetSubConflict
		/// act on entity keys within the caller's transaction.
		/// </summary>
		Dictionary<int, bool> CheckLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken);
		void ResolveChildren(IEnumerable<int> entityKeys, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void SetSubConflict(IEnumerable<int> entityKeys, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
	}
}
