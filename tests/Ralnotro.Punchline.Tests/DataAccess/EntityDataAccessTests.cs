/*
 * Runs Store jobs inside the DatabaseDomain fixture, where the program's database lives. An
 * account, campaign, group, keyword and ad are written and read back to check that parent keys and
 * parent IDs are filled in both directions. An account's password is checked to be stored
 * encrypted yet read back plain.
 */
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
    /// The local store through the DataAccess classes: parent keys, the encrypted password. Each
    /// test works on an account of its own in the class's database.
    /// </summary>
    public class EntityDataAccessTests : IClassFixture<DatabaseDomain>
    {
        /// <summary>
        /// There is one fixture per test class, so both tests share its domain and database.
        /// </summary>
        private readonly DatabaseDomain program;

        public EntityDataAccessTests(DatabaseDomain program)
        {
            this.program = program;
        }

        /// <summary>
        /// Static, so the delegate handed to Run holds no test-class instance when it crosses into
        /// the program's domain.
        /// </summary>
        private static void WrittenReadBackWithParentKeys()
        {
            Account account = Store.NewAccount("tree");
            Campaign campaign = Store.NewCampaign(account, 101, "campaign");
            AdGroup adGroup = Store.NewAdGroup(account, 101, 201, "group", 1.5m);
            // The IDs chain the tree: campaign 101, group 201 under it, and keyword 301 under
            // group 201.
            Keyword keyword = Store.NewKeyword(account, 201, 301, "keyword", 2.25m);
            // A locally made ad knows its group by key only.
            Ad ad = Store.Add(new Ad { BelongedAccountKey = account.Key, BelongedAdGroupKey = adGroup.Key, Title = "title", Description1 = "d1", DestinationUrl = "http://a.example/", DisplayUrl = "a.example", SyncStatus = SyncStatusType.LocalNew, CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });

            Assert.Equal("tree", Store.Get<Account>(EntityType.Account, "AND [Key] = " + account.Key).Single().LoginName);
            Campaign readCampaign = Store.Get<Campaign>(EntityType.Campaign, "AND [Key] = " + campaign.Key).Single();
            // Budget 100 and status Enabled are not passed here; the test expects them as the
            // values NewCampaign gives.
            Assert.Equal(new object[] { 101L, "campaign", 100m, CampaignStatus.Enabled }, new object[] { readCampaign.ID, readCampaign.Name, readCampaign.Budget, readCampaign.Status });
            // Downloaded children get their parent keys from the parent IDs ...
            AdGroup readGroup = Store.Get<AdGroup>(EntityType.AdGroup, "AND [Key] = " + adGroup.Key).Single();
            // The group was given campaign ID 101 and comes back with the campaign's key.
            Assert.Equal(new object[] { campaign.Key, 1.5m }, new object[] { readGroup.BelongedCampaignKey, readGroup.Price });
            Keyword readKeyword = Store.Get<Keyword>(EntityType.Keyword, "AND [Key] = " + keyword.Key).Single();
            Assert.Equal(new object[] { campaign.Key, 101L, adGroup.Key, 2.25m, KeywordMatchType.Exact }, new object[] { readKeyword.BelongedCampaignKey, readKeyword.BelongedCampaignID, readKeyword.BelongedAdGroupKey, readKeyword.Price, readKeyword.MatchType });
            // ... and local ones their parent IDs from the parent keys.
            Ad readAd = Store.Get<Ad>(EntityType.Ad, "AND [Key] = " + ad.Key).Single();
            // The ad was given only the group's key, yet it reads back campaign ID 101 and group
            // ID 201.
            Assert.Equal(new object[] { campaign.Key, 101L, 201L, "title", SyncStatusType.LocalNew }, new object[] { readAd.BelongedCampaignKey, readAd.BelongedCampaignID, readAd.BelongedAdGroupID, readAd.Title, readAd.SyncStatus });
        }

        [Fact]
        public void EntitiesAreWrittenAndReadBackWithTheirParentKeys()
        {
            // Run fails the test with the job's exception text if the job throws inside the
            // domain.
            program.Run(WrittenReadBackWithParentKeys);
        }

        private static void PasswordEncrypted()
        {
            Account account = Store.NewAccount("secret");

            // This is the raw column value, not read through AccountDataAccess.
            string stored = (string)Store.Scalar("SELECT Password FROM Account WHERE [Key] = " + account.Key);
            Assert.NotEqual("pass-secret", stored);
            // NewAccount gives login secret the password pass-secret; AES with the factory's key
            // and IV turns the stored text back into it.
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
