/*
 * Checks that local changes made through the providers reach the server through
 * EntityUploadCenter, each test in a fresh ApiStandIn. ChangeAndUpload downloads the tree, adds
 * local entities with Store helpers, edits one keyword, removes one ad and uploads. It then checks
 * that the new rows got server IDs and are UpToDate, and stores their IDs with the static
 * ApiStandIn.Keep. After Run returns, the test method reads these back through standIn.Kept and
 * looks up the server's records. UploadDuplicate and EditAccount cover a rejected add and account
 * edits, and both use Upload to capture the last progress event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Punchline.Tests.SearchEngine;
using Xunit;
using static Ralnotro.Punchline.Tests.DataAccess.Store;

namespace Ralnotro.Punchline.Tests.EntitySynchronization
{
    /// <summary>
    /// Local adds, edits and deletes made through the providers (as the UI does) and sent with
    /// EntityUploadCenter, as the UI's upload managers call it; a fresh stand-in and database per test.
    /// </summary>
    public class UploadTests : IDisposable
    {
        /// <summary>
        /// A new ApiStandIn is created per test instance and disposed in Dispose.
        /// </summary>
        private readonly ApiStandIn standIn = new ApiStandIn();

        public void Dispose()
        {
            standIn.Dispose();
        }

        [Fact]
        public void LocalAddsEditsAndDeletes_ReachTheServer_NewIdsComeBack()
        {
            // Run must finish before Kept is read, because the static body stores the IDs while it
            // runs.
            standIn.Run(ChangeAndUpload);

            long campaignId = standIn.Kept<long>("campaign"), groupId = standIn.Kept<long>("group");
            long[] keywordIds = standIn.Kept<long[]>("keywords");
            // Server.Find returns the server's record for a kind and ID, indexed by the server's
            // field names.
            Assert.Equal("Trees", standIn.Server.Find("campaign", campaignId)["name"]);
            Assert.Equal(campaignId, Convert.ToInt64(standIn.Server.Find("group", groupId)["campaignId"]));
            Assert.Equal(new object[] { "oak", "fern", "acorn" }, keywordIds.Select(p => standIn.Server.Find("keyword", p)["word"]));
            // The expected parent groups follow the order in which the keywords were added: oak
            // under the new group, fern under group 3001, acorn under the new group again.
            Assert.Equal(new[] { groupId, 3001, groupId }, keywordIds.Select(p => Convert.ToInt64(standIn.Server.Find("keyword", p)["groupId"])));
            // The local price edit to keyword 4001 must have reached the server.
            Assert.Equal(3.5m, Convert.ToDecimal(standIn.Server.Find("keyword", 4001)["price"]));
            // The local delete of creative 5002 must have reached the server.
            Assert.Null(standIn.Server.Find("creative", 5002));
            // More than ten groups are sent by several workers; each keeps the ID of its own name.
            Assert.Equal(Enumerable.Range(1, 11).Select(i => (object)("Grove" + i)), standIn.Kept<long[]>("groves").Select(p => standIn.Server.Find("group", p)["name"]));
        }

        private static void ChangeAndUpload()
        {
            var account = ApiStandIn.SignedInAccount();
            // The download comes first so that group 3001, keyword 4001 and ad 5002 exist locally
            // to be changed.
            new EntityDownloadCenter().DownloadAll(account.Key, DownloadOption.TakeServer, DownloadMode.Http, None);

            // Campaign, AdGroup and Keyword here are the Store helpers imported by using static;
            // the rows they create start without a server ID.
            var campaign = Campaign(account, "Trees");
            var group = AdGroup(campaign, "Oaks");
            var keyword = Keyword(group, "oak");
            // New keywords under one group, another, then the first again.
            var others = new[] { Keyword(Row<AdGroup>(account.Key, 3001), "fern"), Keyword(group, "acorn") };
            var groves = Enumerable.Range(1, 11).Select(i => AdGroup(campaign, "Grove" + i)).ToList();

            var rose = Row<Keyword>(account.Key, 4001);
            rose.Price = 3.5m;
            // Edit saves the price change locally; nothing is sent until Upload runs.
            Provider(EntityType.Keyword).Edit(new List<IEntity> { rose }, None);
            Provider(EntityType.Ad).Remove(new List<IEntity> { Row<Ad>(account.Key, 5002) }, None);

            // A single Upload call sends the adds, the edit and the delete together.
            new EntityUploadCenter().Upload(account.Key, None);

            // Rows are read again by local Key, because their IDs change during the upload.
            var trees = Rows<IEntity>(EntityType.Campaign, account.Key).Single(p => p.Key == campaign.Key);
            var oaks = Rows<IEntity>(EntityType.AdGroup, account.Key).Single(p => p.Key == group.Key);
            var oak = Rows<IEntity>(EntityType.Keyword, account.Key).Single(p => p.Key == keyword.Key);
            // A nonzero ID shows that the server assigned one to each new row.
            Assert.All(new[] { trees, oaks, oak }, p => Assert.NotEqual(0, p.ID));
            Assert.All(new[] { trees, oaks, oak, Row<Keyword>(account.Key, 4001) }, p => Assert.Equal(SyncStatusType.UpToDate, p.SyncStatus));
            // The new group must carry the new campaign's server ID, so the parent's ID has to be
            // known before the child is sent.
            Assert.Equal(trees.ID, ((AdGroup)oaks).BelongedCampaignID);
            Assert.Null(Row<Ad>(account.Key, 5002));
            // The body is static and cannot reach the test instance, so the values go through the
            // static Keep.
            ApiStandIn.Keep("campaign", trees.ID);
            ApiStandIn.Keep("group", oaks.ID);
            // The grove IDs are stored in the order Grove1 to Grove11, matching the name check in
            // the test method.
            ApiStandIn.Keep("groves", groves.Select(g => Rows<IEntity>(EntityType.AdGroup, account.Key).Single(p => p.Key == g.Key).ID).ToArray());
            ApiStandIn.Keep("keywords", new[] { keyword }.Concat(others).Select(k => Rows<IEntity>(EntityType.Keyword, account.Key).Single(p => p.Key == k.Key).ID).ToArray());
        }

        /// <summary>
        /// This is public because DownloadTests saves its local edits through it too.
        /// </summary>
        public static IEntityProvider Provider(EntityType type)
        {
            return EntityProviderFactory.GetEntityProvider(type);
        }

        [Fact]
        public void AnItemTheServerRejects_KeepsNoIdAndCarriesTheFailure()
        {
            standIn.Run(UploadDuplicate);
        }

        private static void UploadDuplicate()
        {
            var account = ApiStandIn.SignedInAccount();
            // Another client names a campaign "Shrubs" on the server after this one downloaded.
            var token = AccessTokenManager.GetAccessToken(account.Key, None);
            // The server already holds a campaign named Shrubs before the local add with that name
            // is uploaded.
            new CampaignService().Add(EntityJsonConverter.ToJsonObject(new Campaign { Name = "Shrubs", Budget = 50, StartDate = DateTime.Today, Region = "[]" }),
                token.ApiKey, token.AccessToken, DateTime.Now.Ticks.ToString(), None);

            var campaign = Campaign(account, "Shrubs");
            var progress = Upload(account.Key);

            // The failed add is counted on the campaigns' progress; the entity stays unsent.
            Assert.Equal(1, progress.CampaignUploadProgress.AddFailedCount);
            var stored = Rows<IEntity>(EntityType.Campaign, account.Key).Single(p => p.Key == campaign.Key);
            // The rejected campaign keeps ID 0 and the LocalNew status.
            Assert.Equal(0, stored.ID);
            Assert.Equal(SyncStatusType.LocalNew, stored.SyncStatus);
            Assert.Equal(0, progress.CampaignUploadProgress.AddCompletedCount);
        }

        /// <summary>Uploads as the UI's upload managers do and gives the last progress reported.</summary>
        private static UploadProcessingEventArgs Upload(int accountKey)
        {
            // The handler is attached before Upload so that no event is missed; each event
            // overwrites progress, so the last one wins.
            var center = new EntityUploadCenter();
            UploadProcessingEventArgs progress = null;
            center.Uploading += (sender, e) => progress = e;
            center.Upload(accountKey, None);
            // If no event has arrived yet, this waits up to 50 times 100 ms, five seconds in all,
            // and then returns whatever it has, possibly null.
            for (int i = 0; i < 50 && progress == null; i++) System.Threading.Thread.Sleep(100);
            return progress;
        }

        [Fact]
        public void BudgetAndExcludedIps_ReachTheServer()
        {
            standIn.Run(EditAccount);
        }

        private static void EditAccount()
        {
            var account = ApiStandIn.SignedInAccount();
            // A token that is not cached yet is requested with the saved password.
            Security.AccessTokenInfosCache.Clear();
            new EntityDownloadCenter().DownloadAll(account.Key, DownloadOption.TakeServer, DownloadMode.Http, None);
            // The account is read again after the download so that it holds the server's current
            // values.
            account = Rows<Account>(EntityType.Account, account.Key).Single();
            var token = AccessTokenManager.GetAccessToken(account.Key, None);
            var service = new AccountService();

            // EditBudget sends the budget straight to the server, and the value is read back
            // through AccountService.
            new AccountUploader().EditBudget(account, 777, None);
            Assert.Equal(777m, Convert.ToDecimal(service.Get(token.ApiKey, token.AccessToken, "1", None).GetString("budget")));

            account.Budget = 600;
            // The IPs are given as one comma-separated string, and the server returns them as a
            // list of two.
            account.ExcludeIP = "1.2.3.4,5.6.7.8";
            Provider(EntityType.Account).Edit(new List<IEntity> { account }, None);
            new EntityUploadCenter().Upload(account.Key, None);

            Assert.Equal(600m, Convert.ToDecimal(service.Get(token.ApiKey, token.AccessToken, "1", None).GetString("budget")));
            var ips = service.GetExcludeIP(token.ApiKey, token.AccessToken, "1", None).GetArray("excludeIpList");
            Assert.Equal(new object[] { "1.2.3.4", "5.6.7.8" }, ips.Cast<object>().ToArray());
            // A successful upload leaves no errors on the account.
            Assert.Empty(account.Errors);

            // A refused update (not a step of 10) is counted as failed and leaves the server as it was.
            account.Budget = 655;
            Provider(EntityType.Account).Edit(new List<IEntity> { account }, None);
            // The failed update shows up in the account progress of the last event.
            Assert.Equal(1, Upload(account.Key).AccountUploadProgress.UpdateFailedCount);
            Assert.Equal(600m, Convert.ToDecimal(service.Get(token.ApiKey, token.AccessToken, "1", None).GetString("budget")));
        }
    }
}
