/*
 * Declares the query, edit and conflict operations of one entity type. Get and GetData take the
 * same select fields, where clause, table name, order clause and paging window (start, count).
 * They return entities or a DataTable, with totalCount as an out value and returnTotalCount as a
 * flag. Add, Edit and Remove take the caller's SQLiteTransaction; Remove accepts entities, int
 * keys or long IDs.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
	public interface IEntityConflictDataAccess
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
		/// <summary>
		/// Unlike the edit members above, OverwriteBackup and OverwriteEntity take no transaction.
		/// CheckConflict returns an int-to-bool map and CalculateConflict an int-to-int map.
		/// </summary>
		void OverwriteBackup(IEnumerable<int> entityKeys, CancellationToken token);
		void OverwriteEntity(IEnumerable<int> entityKeys, CancellationToken token);
		Dictionary<int, bool> CheckConflict(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken);
		Dictionary<int, int> CalculateConflict(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken);
	}
}
