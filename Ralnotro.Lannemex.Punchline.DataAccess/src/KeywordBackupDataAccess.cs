/*
 * Backup-table access for keywords: it sets the backup table as its perspective and the live
 * Keyword table as its source. Its cascading removals only forward to the base Remove overloads
 * inside the caller's transaction.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Data.SQLite;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    class KeywordBackupDataAccess : EntityBackupDataAccess, IEntityBackupDataAccess
    {
        #region Instance

        public KeywordBackupDataAccess()
        {
            Init();
            perspective = "Keyword_Backup".Bracket();
            // sourcePerspective names the live table that the backup mirrors, while perspective
            // names the backup table itself.
            sourcePerspective = "Keyword".Bracket();
        }

        #endregion

        #region IEntityBackupDataAccess Members

        public override EntityType EntityType
        {
            get { return EntityType.Keyword; }
        }

        public void CascadingRemove(IEnumerable<int> entityKeys, CancellationToken token, SQLiteTransaction transaction)
        {
            // Only forwards to base.Remove; this class adds no removal steps of its own for int
            // keys.
            base.Remove(entityKeys, token, transaction);
        }

        public void CascadingRemove(IEnumerable<long> entityIDs, CancellationToken token, SQLiteTransaction transaction)
        {
            // Same forwarding for long IDs, within the same transaction as the caller.
            base.Remove(entityIDs, token, transaction);
        }

        #endregion
    }


}
