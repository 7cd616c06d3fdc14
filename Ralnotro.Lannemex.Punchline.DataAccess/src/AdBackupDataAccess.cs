/*
 * Binds the shared backup logic to the Ad_Backup and Ad tables; ads have no child backup tables,
 * so both CascadingRemove overloads only delete the ad backup rows themselves, by key or by ID,
 * and Revoke keeps the base behaviour unchanged.
 */
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{    
    internal class AdBackupDataAccess : EntityBackupDataAccess, IEntityBackupDataAccess
    {
        public AdBackupDataAccess()
        {
            Init();
            perspective = "Ad_Backup".Bracket();
            sourcePerspective = "Ad".Bracket();
        }

        public override Entities.EntityType EntityType
        {
            get { return Entities.EntityType.Ad; }
        }

        public void CascadingRemove(System.Collections.Generic.IEnumerable<int> entityKeys, System.Threading.CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction)
        {
            // There is no null or empty check here; base.Remove returns early on either.
            base.Remove(entityKeys, token, transaction);
        }

        public void CascadingRemove(System.Collections.Generic.IEnumerable<long> entityIDs, System.Threading.CancellationToken token, System.Data.SQLite.SQLiteTransaction transaction)
        {
            base.Remove(entityIDs, token, transaction);
        }
    }
}
