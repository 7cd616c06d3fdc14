/*
 * Declares operations that each take the caller's SQLiteTransaction and a CancellationToken, so
 * the work joins a transaction the caller owns. Entities are named by int keys or, in the Remove
 * and CascadingRemove overloads, by long IDs; Revoke also takes an isCascading flag.
 */
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
	public interface IEntityBackupDataAccess
	{
		void Backup(IEnumerable<int> entityKeys, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void Revoke(IEnumerable<int> entityKeys, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction, bool isCascading);
		void Remove(IEnumerable<int> entityKeys, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void Remove(IEnumerable<long> entityIDs, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void CascadingRemove(IEnumerable<int> entityKeys, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
		void CascadingRemove(IEnumerable<long> entityIDs, CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction);
	}
}
