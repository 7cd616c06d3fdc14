/*
 * Maps an EntityType to a freshly built data-access object for live, backup or conflict storage.
 * All three methods cover the same five entity types and throw for any other value, so a new
 * entity type has to be added to every switch. Every call returns a new instance, so callers share
 * no state through this class.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    /// <summary>
    /// Data Access Factory
    /// </summary>
    public static class DataAccessFactory
    {

        /// <summary>
        /// Get Data Access by type
        /// </summary>
        public static IEntityDataAccess GetEntityDataAccess(EntityType entityType)
        {
            // Account, Campaign, AdGroup, Ad and Keyword each get their own class, and each call
            // constructs a new object.
            switch (entityType)
            {                
                case EntityType.Account:
                    return new AccountDataAccess();
                case EntityType.Campaign:
                    return new CampaignDataAccess();
                case EntityType.AdGroup:
                    return new AdGroupDataAccess();
                case EntityType.Ad:
                    return new AdDataAccess();
                case EntityType.Keyword:
                    return new KeywordDataAccess();
                default:
                    // Any EntityType not listed above ends here, and the message names the value
                    // that was passed.
                    throw new InvalidOperationException(String.Format("No valid data access for EntityType: {0}", entityType));
            }
        }

        /// <summary>
        /// Get Backup Data Access by type
        /// </summary>
        public static IEntityBackupDataAccess GetEntityBackupDataAccess(EntityType entityType)
        {
            // Same five cases as GetEntityDataAccess, but each returns the matching backup-table
            // access class.
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountBackupDataAccess();
                case EntityType.Campaign:
                    return new CampaignBackupDataAccess();
                case EntityType.AdGroup:
                    return new AdGroupBackupDataAccess();
                case EntityType.Ad:
                    return new AdBackupDataAccess();
                case EntityType.Keyword:
                    return new KeywordBackupDataAccess();
                default:
                    // Uses the same message text as the live-data lookup, so the exception alone
                    // does not tell which of the three lookups failed.
                    throw new InvalidOperationException(String.Format("No valid data access for EntityType: {0}", entityType));
            }
        }

        /// <summary>
        /// Get Conflict Data Access by type
        /// </summary>
        public static IEntityConflictDataAccess GetEntityConflictDataAccess(EntityType entityType)
        {
            // Same five cases again, but each returns the class that works on that entity type's
            // conflict table.
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountConflictDataAccess();
                case EntityType.Campaign:
                    return new CampaignConflictDataAccess();
                case EntityType.AdGroup:
                    return new AdGroupConflictDataAccess();
                case EntityType.Ad:
                    return new AdConflictDataAccess();
                case EntityType.Keyword:
                    return new KeywordConflictDataAccess();
                default:
                    // Unlisted types throw here too, instead of returning null.
                    throw new InvalidOperationException(String.Format("No valid data access for EntityType: {0}", entityType));
            }
        }
    }
}
