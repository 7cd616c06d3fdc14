using System;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Torravio.Punchline.Encryption;
using Xunit;

namespace Ralnotro.Punchline.Tests.DataAccess
{
    /// <summary>
    /// The local store through the DataAccess classes: live, _Backup and _Conflict tables, keys,
    /// sync merge. Each test works on an account of its own in the class's database.
    /// </summary>
    public class EntityDataAccessTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain program;

        public EntityDataAccessTests(DatabaseDomain program)
        {
            this.program = program;
        }

        private static void WrittenReadBackWithParentKeys()
        {
            Account account = Store.NewAccount("tree");
            Campaign campaign = Store.NewCampaign(account, 101, "campaign");
            AdGroup adGroup = Store.NewAdGroup(account, 101, 201, "group", 1.5m);
            Keyword keyword = Store.NewKeyword(account, 201, 301, "keyword", 2.25m);
            // A locally made ad knows its group by key only.
            Ad ad = Store.Add(new Ad { BelongedAccountKey = account.Key, BelongedAdGroupKey = adGroup.Key, Title = "title", Description1 = "d1", DestinationUrl = "http://a.example/", DisplayUrl = "a.example", SyncStatus = SyncStatusType.LocalNew, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });

            Assert.Equal("tree", Store.Get<Account>(EntityType.Account, "AND [Key] = " + account.Key).Single().LoginName);
            Campaign readCampaign = Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + campaign.Key).Single();
            Assert.Equal(new object[] { 101L, "campaign", 100m, CampaignStatus.Enabled }, new object[] { readCampaign.ID, readCampaign.Name, readCampaign.Budget, readCampaign.Status });
            // Downloaded children get their parent keys from the parent IDs ...
            AdGroup readGroup = Store.Get<AdGroup>(EntityType.AdGroup, "AND [Key] = " + adGroup.Key).Single();
            Assert.Equal(new object[] { campaign.Key, 1.5m }, new object[] { readGroup.BelongedCampaignKey, readGroup.Price });
            Keyword readKeyword = Store.Get<Keyword>(EntityType.Keyword, "AND [Key] = " + keyword.Key).Single();
            Assert.Equal(new object[] { campaign.Key, 101L, adGroup.Key, 2.25m, KeywordMatchType.Exact }, new object[] { readKeyword.BelongedCampaignKey, readKeyword.BelongedCampaignID, readKeyword.BelongedAdGroupKey, readKeyword.Price, readKeyword.MatchType });
            // ... and local ones their parent IDs from the parent keys.
            Ad readAd = Store.Get<Ad>(EntityType.Ad, "AND [Key] = " + ad.Key).Single();
            Assert.Equal(new object[] { campaign.Key, 101L, 201L, "title", SyncStatusType.LocalNew }, new object[] { readAd.BelongedCampaignKey, readAd.BelongedCampaignID, readAd.BelongedAdGroupID, readAd.Title, readAd.SyncStatus });
        }

        [Fact]
        public void EntitiesAreWrittenAndReadBackWithTheirParentKeys()
        {
            program.Run(WrittenReadBackWithParentKeys);
        }

        private static void EditedAndRemoved()
        {
            Account account = Store.NewAccount("edit");
            Campaign campaign = Store.NewCampaign(account, 111, "before");
            AdGroup adGroup = Store.NewAdGroup(account, 111, 211, "group");
            Keyword keyword = Store.NewKeyword(account, 211, 311, "keyword");

            campaign.Name = "after";
            campaign.Budget = 5m;
            campaign.EndDate = new DateTime(2030, 1, 2, 17, 45, 0);
            Store.InTransaction(t => DataAccessFactory.GetEntityDataAccess(EntityType.Campaign).Edit(new IEntity[] { campaign }, new[] { FieldMetadata.CAMPAIGNNAME.FieldName, FieldMetadata.CAMPAIGNENDDATE.FieldName }, CancellationToken.None, t));
            Campaign read = Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + campaign.Key).Single();
            // Only the given fields are written; the end date loses its time of day.
            Assert.Equal(new object[] { "after", 100m, new DateTime(2030, 1, 2) }, new object[] { read.Name, read.Budget, read.EndDate });

            Store.InTransaction(t => DataAccessFactory.GetEntityDataAccess(EntityType.Keyword).Remove(new IEntity[] { keyword }, CancellationToken.None, t));
            Assert.Empty(Store.Get<Keyword>(EntityType.Keyword, "AND [Key] = " + keyword.Key));
            // Removing a campaign on the foreign-key connection takes its children with it.
            Store.InTransaction(t => DataAccessFactory.GetEntityDataAccess(EntityType.Campaign).Remove(new[] { campaign.Key }, CancellationToken.None, t), true);
            Assert.Empty(Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + campaign.Key));
            Assert.Empty(Store.Get<AdGroup>(EntityType.AdGroup, "AND [Key] = " + adGroup.Key));
            Assert.Single(Store.Get<Account>(EntityType.Account, "AND [Key] = " + account.Key));
        }

        [Fact]
        public void EditWritesTheGivenFieldsAndRemoveDeletes()
        {
            program.Run(EditedAndRemoved);
        }

        private static void BackedUpAndRevoked()
        {
            Account account = Store.NewAccount("revoke");
            Campaign synced = Store.NewCampaign(account, 121, "synced");
            Campaign added = Store.Add(new Campaign { BelongedAccountKey = account.Key, Name = "added", Region = "[0]", SyncStatus = SyncStatusType.LocalNew, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
            IEntityBackupDataAccess backup = DataAccessFactory.GetEntityBackupDataAccess(EntityType.Campaign);

            Store.InTransaction(t => backup.Backup(new[] { synced.Key }, CancellationToken.None, t));
            synced.Name = "edited";
            synced.SyncStatus = SyncStatusType.LocalUpdated;
            Store.InTransaction(t => DataAccessFactory.GetEntityDataAccess(EntityType.Campaign).Edit(new IEntity[] { synced }, new[] { FieldMetadata.CAMPAIGNNAME.FieldName, FieldMetadata.CAMPAIGNSYNCSTATUS.FieldName }, CancellationToken.None, t));
            // A second backup keeps the first copy.
            Store.InTransaction(t => backup.Backup(new[] { synced.Key }, CancellationToken.None, t));
            Assert.Equal("synced", Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + synced.Key, "Campaign_Backup").Single().Name);

            Store.InTransaction(t => backup.Revoke(new[] { synced.Key, added.Key }, CancellationToken.None, t, false));

            Campaign revoked = Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + synced.Key).Single();
            Assert.Equal(new object[] { "synced", SyncStatusType.UpToDate }, new object[] { revoked.Name, revoked.SyncStatus });
            // Revoking a local addition removes it; the backup is emptied.
            Assert.Empty(Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + added.Key));
            Assert.Empty(Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + synced.Key, "Campaign_Backup"));
        }

        [Fact]
        public void RevokeRestoresTheBackupAndDropsLocalAdditions()
        {
            program.Run(BackedUpAndRevoked);
        }

        private static void ConflictCountedAndTaken()
        {
            Account account = Store.NewAccount("conflict");
            Campaign local = Store.NewCampaign(account, 131, "local");
            Store.NewCampaign(account, 132, "other");
            IEntityConflictDataAccess conflicts = DataAccessFactory.GetEntityConflictDataAccess(EntityType.Campaign);

            // What the download writes: the server copy under the same key, then the mark on the live row.
            var server = new Campaign { Key = local.Key, BelongedAccountKey = account.Key, ID = 131, Name = "server", Budget = 7m, Region = "[0]", CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now };
            Store.InTransaction(t => conflicts.Add(new IEntity[] { server }, FieldMetadata.FieldsInTables["Campaign_Conflict"].Where(p => p.Name != "ConflictStatus").Select(p => p.FieldName), CancellationToken.None, t));
            local.ConflictStatus = ConflictStatusType.Diff;
            Store.InTransaction(t => DataAccessFactory.GetEntityDataAccess(EntityType.Campaign).Edit(new IEntity[] { local }, new[] { FieldMetadata.CAMPAIGNCONFLICTSTATUS.FieldName }, CancellationToken.None, t));

            Assert.True(conflicts.CheckConflict(EntityType.Account, new[] { account.Key }, CancellationToken.None)[account.Key]);
            Assert.Equal(1, conflicts.CalculateConflict(EntityType.Account, new[] { account.Key }, CancellationToken.None)[account.Key]);

            conflicts.OverwriteEntity(new[] { local.Key }, CancellationToken.None);
            Campaign taken = Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + local.Key).Single();
            Assert.Equal(new object[] { "server", 7m, ConflictStatusType.None }, new object[] { taken.Name, taken.Budget, taken.ConflictStatus });
            Assert.Empty(conflicts.CheckConflict(EntityType.Account, new[] { account.Key }, CancellationToken.None));
        }

        [Fact]
        public void ConflictRowsAreCountedAndOverwriteTheLiveRow()
        {
            program.Run(ConflictCountedAndTaken);
        }

        private static void Merged()
        {
            Account account = Store.NewAccount("merge");
            Campaign local = Store.NewCampaign(account, 141, "local");
            Campaign kept = Store.NewCampaign(account, 142, "kept");

            var downloaded = new[]
            {
                new Campaign { BelongedAccountKey = account.Key, ID = 141, Name = "from server", Budget = 9m, Region = "[1]", CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now },
                new Campaign { BelongedAccountKey = account.Key, ID = 143, Name = "new on server", Region = "[0]", CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now },
            };
            int changed = EntitySyncDataAccessFactory.Get(EntityType.Campaign).Merge(downloaded, CancellationToken.None);

            Assert.Equal(2, changed);
            var rows = Store.Get<Campaign>(EntityType.Campaign, "AND BelongedAccountKey = " + account.Key).ToDictionary(p => p.ID);
            Assert.Equal(new[] { 141L, 142L, 143L }, rows.Keys.OrderBy(p => p));
            // The downloaded values land on the local row, which keeps its key.
            Assert.Equal(new object[] { local.Key, "from server", 9m, "[1]" }, new object[] { rows[141].Key, rows[141].Name, rows[141].Budget, rows[141].Region });
            Assert.Equal("kept", rows[142].Name);
            Assert.Equal(new[] { local.Key, rows[143].Key }, downloaded.Select(p => p.Key));
            Assert.Equal(0L, Convert.ToInt64(Store.Scalar("SELECT COUNT(*) FROM sqlite_master WHERE name = 'Campaign_Temp'")));
        }

        [Fact]
        public void MergeWritesDownloadedEntitiesOverLocalOnesByID()
        {
            program.Run(Merged);
        }

        private static void PasswordEncrypted()
        {
            Account account = Store.NewAccount("secret");

            string stored = (string)Store.Scalar("SELECT Password FROM Account WHERE [Key] = " + account.Key);
            Assert.NotEqual("pass-secret", stored);
            Assert.Equal("pass-secret", EncryptionFactory.Get(EncryptionType.AES).Decrypt(stored, EncryptionFactory.KEY, EncryptionFactory.IV));
            Assert.Equal("pass-secret", ((AccountDataAccess)DataAccessFactory.GetEntityDataAccess(EntityType.Account)).GetAccount("secret").Password);
        }

        [Fact]
        public void PasswordIsStoredEncryptedAndReadBackPlain()
        {
            program.Run(PasswordEncrypted);
        }
    }
}
