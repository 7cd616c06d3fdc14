using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Xunit;
using static Ralnotro.Punchline.Tests.EntitySynchronization.SyncStandIn;

namespace Ralnotro.Punchline.Tests.EntitySynchronization
{
    /// <summary>
    /// Local adds, edits and deletes made through the providers (as the UI does) and sent with
    /// EntityUploadCenter, as the UI's upload managers call it.
    /// </summary>
    public class UploadTests : IClassFixture<SyncStandIn>
    {
        private readonly SyncStandIn standIn;

        public UploadTests(SyncStandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void LocalAddsEditsAndDeletes_ReachTheServer_NewIdsComeBack()
        {
            standIn.Run(ChangeAndUpload);

            long campaignId = standIn.Kept<long>("campaign"), groupId = standIn.Kept<long>("group"), keywordId = standIn.Kept<long>("keyword");
            Assert.Equal("Trees", standIn.Server.Find("campaign", campaignId)["name"]);
            Assert.Equal(campaignId, Convert.ToInt64(standIn.Server.Find("group", groupId)["campaignId"]));
            var oak = standIn.Server.Find("keyword", keywordId);
            Assert.Equal("oak", oak["word"]);
            Assert.Equal(groupId, Convert.ToInt64(oak["groupId"]));
            Assert.Equal(3.5m, Convert.ToDecimal(standIn.Server.Find("keyword", 4001)["price"]));
            Assert.Null(standIn.Server.Find("creative", 5002));
        }

        private static void ChangeAndUpload()
        {
            var account = SignedInAccount();
            new EntityDownloadCenter().DownloadAll(account.Key, DownloadOption.TakeServer, DownloadMode.Http, None);

            var campaign = new Campaign { BelongedAccountKey = account.Key, Name = "Trees", Budget = 80, StartDate = DateTime.Today, Status = CampaignStatus.Paused, Region = "[]" };
            Provider(EntityType.Campaign).Add(new List<IEntity> { campaign }, None);
            var group = new AdGroup { BelongedAccountKey = account.Key, BelongedCampaignKey = campaign.Key, Name = "Oaks", Price = 1m, Status = AdGroupStatus.Enabled, NegativeKeywords = "", ExactNegativeKeywords = "" };
            Provider(EntityType.AdGroup).Add(new List<IEntity> { group }, None);
            var keyword = new Keyword { BelongedAccountKey = account.Key, BelongedCampaignKey = campaign.Key, BelongedAdGroupKey = group.Key, Name = "oak", MatchType = KeywordMatchType.Exact, Price = 2m, DestinationUrl = "http://www.example.com/oak", Status = KeywordStatus.Enabled };
            Provider(EntityType.Keyword).Add(new List<IEntity> { keyword }, None);

            var rose = Row<Keyword>(account.Key, 4001);
            rose.Price = 3.5m;
            Provider(EntityType.Keyword).Edit(new List<IEntity> { rose }, None);
            Provider(EntityType.Ad).Remove(new List<IEntity> { Row<Ad>(account.Key, 5002) }, None);

            new EntityUploadCenter().Upload(account.Key, None);

            var trees = Rows(EntityType.Campaign, account.Key).Single(p => p.Key == campaign.Key);
            var oaks = Rows(EntityType.AdGroup, account.Key).Single(p => p.Key == group.Key);
            var oak = Rows(EntityType.Keyword, account.Key).Single(p => p.Key == keyword.Key);
            Assert.All(new[] { trees, oaks, oak }, p => Assert.NotEqual(0, p.ID));
            Assert.All(new[] { trees, oaks, oak, Row<Keyword>(account.Key, 4001) }, p => Assert.Equal(SyncStatusType.UpToDate, p.SyncStatus));
            Assert.Equal(trees.ID, ((AdGroup)oaks).BelongedCampaignID);
            Assert.Null(Row<Ad>(account.Key, 5002));
            Keep("campaign", trees.ID);
            Keep("group", oaks.ID);
            Keep("keyword", oak.ID);
        }

        public static IEntityProvider Provider(EntityType type)
        {
            return EntityProviderFactory.GetEntityProvider(type);
        }
    }

    public class RejectedUploadTests : IClassFixture<SyncStandIn>
    {
        private readonly SyncStandIn standIn;

        public RejectedUploadTests(SyncStandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void AnItemTheServerRejects_KeepsNoIdAndCarriesTheFailure()
        {
            standIn.Run(UploadDuplicate);
        }

        private static void UploadDuplicate()
        {
            var account = SignedInAccount();
            // Another client names a campaign "Shrubs" on the server after this one downloaded.
            var token = AccessTokenManager.GetAccessToken(account.Key, None);
            new CampaignService().Add(EntityJsonConverter.ToJsonObject(new Campaign { Name = "Shrubs", Budget = 50, StartDate = DateTime.Today, Region = "[]" }),
                token.ApiKey, token.AccessToken, DateTime.Now.Ticks.ToString(), None);

            var campaign = new Campaign { BelongedAccountKey = account.Key, Name = "Shrubs", Budget = 80, StartDate = DateTime.Today, Status = CampaignStatus.Paused, Region = "[]" };
            UploadTests.Provider(EntityType.Campaign).Add(new List<IEntity> { campaign }, None);
            var center = new EntityUploadCenter();
            UploadProcessingEventArgs progress = null;
            center.Uploading += (sender, e) => progress = e;
            center.Upload(account.Key, None);

            // The failed add is counted on the campaigns' progress; the entity stays unsent.
            for (int i = 0; i < 50 && progress == null; i++) System.Threading.Thread.Sleep(100);
            Assert.Equal(1, progress.CampaignUploadProgress.AddFailedCount);
            var stored = Rows(EntityType.Campaign, account.Key).Single(p => p.Key == campaign.Key);
            Assert.Equal(0, stored.ID);
            Assert.Equal(SyncStatusType.LocalNew, stored.SyncStatus);
            Assert.Equal(0, progress.CampaignUploadProgress.AddCompletedCount);
        }
    }

    public class AccountUploadTests : IClassFixture<SyncStandIn>
    {
        private readonly SyncStandIn standIn;

        public AccountUploadTests(SyncStandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void BudgetAndExcludedIps_ReachTheServer()
        {
            standIn.Run(EditAccount);
        }

        private static void EditAccount()
        {
            var account = SignedInAccount();
            new EntityDownloadCenter().DownloadAll(account.Key, DownloadOption.TakeServer, DownloadMode.Http, None);
            account = (Account)Rows(EntityType.Account, account.Key).Single();
            var token = AccessTokenManager.GetAccessToken(account.Key, None);
            var service = new AccountService();

            new AccountUploader().EditBudget(account, 777, None);
            Assert.Equal(777m, Convert.ToDecimal(service.Get(token.ApiKey, token.AccessToken, "1", None).GetString("budget")));

            account.Budget = 600;
            account.ExcludeIP = "1.2.3.4,5.6.7.8";
            UploadTests.Provider(EntityType.Account).Edit(new List<IEntity> { account }, None);
            new EntityUploadCenter().Upload(account.Key, None);

            Assert.Equal(600m, Convert.ToDecimal(service.Get(token.ApiKey, token.AccessToken, "1", None).GetString("budget")));
            var ips = service.GetExcludeIP(token.ApiKey, token.AccessToken, "1", None).GetArray("excludeIpList");
            Assert.Equal(new object[] { "1.2.3.4", "5.6.7.8" }, ips.Cast<object>().ToArray());
            Assert.Empty(account.Errors);
        }
    }
}
