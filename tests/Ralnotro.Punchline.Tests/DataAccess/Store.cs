/*
 * Writes test rows to the local SQLite database and reads them back. The New... methods go
 * straight to the data access classes inside InTransaction and set fields such as ID and
 * SyncStatus by hand. The methods in the providers region go through the entity providers, so the
 * providers' own add handling runs, including the per-parent limit that AddPastLimit hits. Every
 * read goes through Get; Load, Rows and Row only build its WHERE fragment and pick the table or
 * view. Tests call MarkSynced on a provider-added entity before any edit that must count as a
 * local update.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Punchline.Tests.DataAccess
{
    /// <summary>
    /// The tests' own rows: written with the calls the providers make on the data access classes
    /// (New...), or through the providers as the UI's add dialogs and the sync do; and read back.
    /// </summary>
    public static class Store
    {
        /// <summary>
        /// Shorthand for the cancellation argument every data access and provider call takes;
        /// CancellationToken.None can never be cancelled, so no call made with it stops early.
        /// </summary>
        public static readonly CancellationToken None = CancellationToken.None;

        /// <summary>Every column of the table but its key.</summary>
        public static List<string> Fields(string table)
        {
            // Looks up the table's column metadata, drops the primary key and keeps the column
            // names. Add passes this list, so the key column is never written by the tests' direct
            // inserts.
            return FieldMetadata.FieldsInTables[table].Where(p => !p.IsPrimaryKey).Select(p => p.FieldName).ToList();
        }

        /// <summary>
        /// Each call opens its own connection and runs the work in one transaction. Commit is
        /// reached only if work returns; if work throws, the using blocks dispose the transaction
        /// uncommitted, so none of its writes stay. foreignKeys switches to
        /// SqliteHelper.CreateConnectionWithForeign, but every caller in these tests leaves it
        /// false.
        /// </summary>
        public static void InTransaction(Action<SQLiteTransaction> work, bool foreignKeys = false)
        {
            using (SQLiteConnection connection = foreignKeys ? SqliteHelper.CreateConnectionWithForeign() : SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    work(transaction);
                    transaction.Commit();
                }
            }
        }

        public static T Add<T>(T entity) where T : IEntity
        {
            // The column list comes from the table named for the entity's type, through the type's
            // own data access, with no provider in between. The same instance is returned so a
            // call can be nested or chained.
            InTransaction(t => DataAccessFactory.GetEntityDataAccess(entity.EntityType).Add(new IEntity[] { entity }, Fields(EntityDataAccessCache.EntityTypeNames[entity.EntityType]), CancellationToken.None, t));
            return entity;
        }

        /// <summary>Rows of the type by a WHERE fragment, from the given table or view (default: the type's view).</summary>
        public static List<T> Get<T>(EntityType type, string where, string perspective = null) where T : IEntity
        {
            // With no perspective, rows come from the type's query view but the column list comes
            // from the type's table. With a perspective such as AdGroup_Backup, that one name
            // serves as both the source and the column list.
            string table = perspective ?? EntityDataAccessCache.PrimaryFields[type].QueryPerspective;
            string fieldTable = perspective == null ? EntityDataAccessCache.EntityTypeNames[type] : perspective;
            int count;
            // The Cast to T needs the data access to return instances of T. The count output is
            // not used.
            return DataAccessFactory.GetEntityDataAccess(type).Get(FieldMetadata.FieldsInTables[fieldTable].Select(p => p.FieldName), where, table, "Key", 0, int.MaxValue, out count, false, CancellationToken.None).Cast<T>().ToList();
        }

        /// <summary>The stored row of one entity in its table (or another), or null when it is gone.</summary>
        public static IEntity Load(EntityType type, int key, string perspective = null)
        {
            // Defaults to the type's own table rather than the query view Get would use. Key 12
            // gives the fragment "AND [Key] = 12". FirstOrDefault gives null when no row matches,
            // which is how the tests check that a row was deleted.
            return Get<IEntity>(type, "AND [Key] = " + key, perspective ?? EntityDataAccessCache.EntityTypeNames[type]).FirstOrDefault();
        }

        /// <summary>The stored rows of one type in an account, from its table.</summary>
        public static List<T> Rows<T>(EntityType type, int accountKey) where T : IEntity
        {
            // An account row is matched by its own key, every other type by BelongedAccountKey.
            // For account 5 and Keyword the fragment is "AND [BelongedAccountKey] = 5".
            return Get<T>(type, (type == EntityType.Account ? "AND [Key] = " : "AND [BelongedAccountKey] = ") + accountKey, EntityDataAccessCache.EntityTypeNames[type]);
        }

        /// <summary>The stored row of an account's campaign, ad group, keyword or ad by its server ID.</summary>
        public static T Row<T>(int accountKey, long id) where T : IEntity
        {
            // Maps T to its entity type, and any T other than Campaign, AdGroup or Keyword falls
            // through to Ad. SingleOrDefault returns null when no row of the account has the ID
            // and throws when two do.
            return Rows<T>(typeof(T) == typeof(Campaign) ? EntityType.Campaign : typeof(T) == typeof(AdGroup) ? EntityType.AdGroup : typeof(T) == typeof(Keyword) ? EntityType.Keyword : EntityType.Ad, accountKey)
                .SingleOrDefault(p => p.ID == id);
        }

        /// <summary>
        /// Runs raw SQL on a fresh connection with no transaction. ExecuteScalar returns the first
        /// column of the first row, or null when the query yields no rows.
        /// </summary>
        public static object Scalar(string sql)
        {
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        public static Account NewAccount(string loginName)
        {
            // The login name doubles as the display name. The password is marked as saved and both
            // dates are set, since this bypasses the providers.
            return Add(new Account { LoginName = loginName, DisplayName = loginName, Password = "pass-" + loginName, IsSavePassword = true, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }

        public static Campaign NewCampaign(Account account, long id, string name, CampaignStatus status = CampaignStatus.Enabled)
        {
            // The parent is linked by account.Key, so the account must already carry its key. No
            // SyncStatus is set here, unlike NewAdGroup and NewKeyword.
            return Add(new Campaign { BelongedAccountKey = account.Key, ID = id, Name = name, Budget = 100m, Region = "[0]", Status = status, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }

        /// <summary>An ad group as a download brings it: parent by server ID only.</summary>
        public static AdGroup NewAdGroup(Account account, long campaignID, long id, string name, decimal price = 1m, AdGroupStatus status = AdGroupStatus.Enabled)
        {
            // SyncStatus UpToDate makes a later provider edit treat this row as synchronized
            // rather than new.
            return Add(new AdGroup { BelongedAccountKey = account.Key, BelongedCampaignID = campaignID, ID = id, Name = name, Price = price, Status = status, SyncStatus = SyncStatusType.UpToDate, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }

        public static Keyword NewKeyword(Account account, long adGroupID, long id, string name, decimal? price = null, KeywordStatus status = KeywordStatus.Enabled)
        {
            // The parent is linked only by the ad group's server ID, and the match type is Exact.
            // The price defaults to null, which the validation tests accept as using the group's
            // bid.
            return Add(new Keyword { BelongedAccountKey = account.Key, BelongedAdGroupID = adGroupID, ID = id, Name = name, Price = price, Status = status, MatchType = KeywordMatchType.Exact, SyncStatus = SyncStatusType.UpToDate, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }
    
        #region Through the providers
        private static T Provided<T>(T entity) where T : IEntity
        {
            // The entity goes in as a one-item list. Any exception from the provider, such as
            // EntityExcessException past the limit, reaches the caller. Callers then read
            // entity.Key to link children, so they rely on the add to fill it.
            EntityProviderFactory.GetEntityProvider(entity.EntityType).Add(new List<IEntity> { entity }, None);
            return entity;
        }

        public static Account Account(string name)
        {
            // Unlike NewAccount no dates are set. The budget of 100 is a multiple of 10, which the
            // account budget rule requires.
            return Provided(new Account { LoginName = name, DisplayName = name, Password = "secret", IsSavePassword = true, Budget = 100 });
        }

        public static Campaign Campaign(Account account, string name)
        {
            // No server ID is set, so the campaign stays local until MarkSynced. The start date of
            // today passes the rule that rejects a start before today.
            return Provided(new Campaign { BelongedAccountKey = account.Key, Name = name, Budget = 50, StartDate = DateTime.Today, Status = CampaignStatus.Enabled });
        }

        public static AdGroup AdGroup(Campaign campaign, string name)
        {
            // The parent is linked by key, not by server ID as in NewAdGroup. The account key is
            // copied from the campaign.
            return Provided(new AdGroup { BelongedAccountKey = campaign.BelongedAccountKey, BelongedCampaignKey = campaign.Key, Name = name, Price = 1.5m, Status = AdGroupStatus.Enabled, NegativeKeywords = "", ExactNegativeKeywords = "" });
        }

        public static Keyword Keyword(AdGroup adGroup, string name)
        {
            // The account, campaign and ad group keys are all copied down from the group, because
            // the keyword validators require the parent keys.
            return Provided(new Keyword { BelongedAccountKey = adGroup.BelongedAccountKey, BelongedCampaignKey = adGroup.BelongedCampaignKey, BelongedAdGroupKey = adGroup.Key, Name = name, MatchType = KeywordMatchType.Exact, Price = 2m, DestinationUrl = "http://www.example.com/k", Status = KeywordStatus.Enabled });
        }

        public static Ad Ad(AdGroup adGroup, string title)
        {
            // Like Keyword, this carries all three parent keys. Description2 is empty, since only
            // Description1 is required.
            return Provided(new Ad { BelongedAccountKey = adGroup.BelongedAccountKey, BelongedCampaignKey = adGroup.BelongedCampaignKey, BelongedAdGroupKey = adGroup.Key, Title = title, Description1 = "description", Description2 = "", DestinationUrl = "http://www.example.com/a", DisplayUrl = "www.example.com", Status = AdStatus.Enabled });
        }

        /// <summary>What an upload leaves: the server's ID and an up-to-date row, backup cleared.</summary>
        public static void MarkSynced(IEntity entity, long id)
        {
            // The properties are set first so the provider writes these values. The field list
            // that follows limits the edit to the ID and SyncStatus columns, so other in-memory
            // changes are not written. Columns are picked by property Name and passed by
            // FieldName.
            entity.ID = id;
            entity.SyncStatus = SyncStatusType.UpToDate;
            string typeName = EntityDataAccessCache.EntityTypeNames[entity.EntityType];
            EntityProviderFactory.GetEntityProvider(entity.EntityType).Edit(new List<IEntity> { entity }, None,
                FieldMetadata.FieldsInTables[typeName].Where(p => p.Name == "ID" || p.Name == "SyncStatus").Select(p => p.FieldName), false);
        }
        #endregion
    }
}
