using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Punchline.Tests.DataAccess
{
    /// <summary>
    /// The calls the providers make on the data access classes, for the tests' own rows.
    /// </summary>
    public static class Store
    {
        public static void Init()
        {
            new EntityDataAccessCache().Initialize();
        }

        /// <summary>Every column of the table but its key.</summary>
        public static List<string> Fields(string table)
        {
            return FieldMetadata.FieldsInTables[table].Where(p => !p.IsPrimaryKey).Select(p => p.FieldName).ToList();
        }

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
            InTransaction(t => DataAccessFactory.GetEntityDataAccess(entity.EntityType).Add(new IEntity[] { entity }, Fields(EntityDataAccessCache.EntityTypeNames[entity.EntityType]), CancellationToken.None, t));
            return entity;
        }

        /// <summary>Rows of the type by a WHERE fragment, from the given table or view (default: the type's view).</summary>
        public static List<T> Get<T>(EntityType type, string where, string perspective = null) where T : IEntity
        {
            string table = perspective ?? EntityDataAccessCache.PrimaryFields[type].QueryPerspective;
            string fieldTable = perspective == null ? EntityDataAccessCache.EntityTypeNames[type] : perspective;
            int count;
            return DataAccessFactory.GetEntityDataAccess(type).Get(FieldMetadata.FieldsInTables[fieldTable].Select(p => p.FieldName), where, table, "Key", 0, int.MaxValue, out count, false, CancellationToken.None).Cast<T>().ToList();
        }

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
            return Add(new Account { LoginName = loginName, DisplayName = loginName, Password = "pass-" + loginName, IsSavePassword = true, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }

        public static Campaign NewCampaign(Account account, long id, string name, CampaignStatus status = CampaignStatus.Enabled)
        {
            return Add(new Campaign { BelongedAccountKey = account.Key, ID = id, Name = name, Budget = 100m, Region = "[0]", Status = status, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }

        /// <summary>An ad group as a download brings it: parent by server ID only.</summary>
        public static AdGroup NewAdGroup(Account account, long campaignID, long id, string name, decimal price = 1m, AdGroupStatus status = AdGroupStatus.Enabled)
        {
            return Add(new AdGroup { BelongedAccountKey = account.Key, BelongedCampaignID = campaignID, ID = id, Name = name, Price = price, Status = status, SyncStatus = SyncStatusType.UpToDate, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }

        public static Keyword NewKeyword(Account account, long adGroupID, long id, string name, decimal? price = null, KeywordStatus status = KeywordStatus.Enabled)
        {
            return Add(new Keyword { BelongedAccountKey = account.Key, BelongedAdGroupID = adGroupID, ID = id, Name = name, Price = price, Status = status, MatchType = KeywordMatchType.Exact, SyncStatus = SyncStatusType.UpToDate, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
        }
    }
}
