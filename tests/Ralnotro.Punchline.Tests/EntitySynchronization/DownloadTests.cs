/*
 * Checks that EntityDownloadCenter copies the server's account tree into an empty local database,
 * run inside ApiStandIn's Run. FullDownload.Check downloads with TakeServer, compares each stored
 * row against the server's fixed IDs from 1001 to 5002, and then calls DownloadAgain on the same
 * database. DownloadAgain makes changes directly on the server and then through the local
 * providers, downloads with KeepLocal to check the conflict flag of each row, and downloads with
 * TakeServer to check parent links. The Http and File tests share Check and differ only in the
 * DownloadMode they pass. NewestThenSelected lists campaigns without storing them and then
 * downloads one campaign with only its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Punchline.Tests.SearchEngine;
using Xunit;
using static Ralnotro.Punchline.Tests.DataAccess.Store;

namespace Ralnotro.Punchline.Tests.EntitySynchronization
{
    /// <summary>
    /// The stand-in's account (2 campaigns, 2 groups, 3 keywords, 2 creatives) downloaded into a
    /// fresh database, as the UI's download managers call EntityDownloadCenter.
    /// </summary>
    public static class FullDownload
    {
        /// <summary>
        /// The same assertions hold whichever DownloadMode is passed, so both transfer paths must
        /// store identical rows.
        /// </summary>
        public static void Check(DownloadMode mode)
        {
            var account = ApiStandIn.SignedInAccount();
            var center = new EntityDownloadCenter();
            // TakeServer on an empty database should store every server item as a new row.
            center.DownloadAll(account.Key, DownloadOption.TakeServer, mode, None);

            // Single requires exactly one account row for the signed-in key.
            var stored = Rows<Account>(EntityType.Account, account.Key).Single();
            Assert.Equal(1001, stored.ID);
            Assert.Equal(500m, stored.Budget);
            // The quota header of the last answer is kept on the account.
            Assert.InRange(stored.QuotaRemained, 1, 4999);

            var flowers = Row<Campaign>(account.Key, 2001);
            var plants = Row<Campaign>(account.Key, 2002);
            Assert.Equal("Flowers", flowers.Name);
            Assert.Equal(CampaignStatus.Enabled, flowers.Status);
            Assert.Equal(CampaignStatus.Paused, plants.Status);
            // Exactly two campaign rows means the download created no duplicates.
            Assert.Equal(2, Rows<IEntity>(EntityType.Campaign, account.Key).Count);

            var roses = Row<AdGroup>(account.Key, 3001);
            var office = Row<AdGroup>(account.Key, 3002);
            // Parents are linked by local Key rather than server ID, so each group must carry the
            // Key of the campaign row it was stored under.
            Assert.Equal(flowers.Key, roses.BelongedCampaignKey);
            Assert.Equal(plants.Key, office.BelongedCampaignKey);
            Assert.Equal(AdGroupStatus.Paused, office.Status);
            Assert.Equal(1.5m, roses.Price);
            Assert.Equal("cheap rose", roses.NegativeKeywords);
            Assert.Equal("free rose", roses.ExactNegativeKeywords);

            var rose = Row<Keyword>(account.Key, 4001);
            var redRose = Row<Keyword>(account.Key, 4002);
            Assert.Equal(roses.Key, rose.BelongedAdGroupKey);
            // A keyword carries both its group's key and its campaign's key.
            Assert.Equal(flowers.Key, rose.BelongedCampaignKey);
            Assert.Equal(KeywordMatchType.Exact, rose.MatchType);
            Assert.Equal(KeywordStatus.Paused, redRose.Status);
            Assert.Equal(office.Key, Row<Keyword>(account.Key, 4003).BelongedAdGroupKey);
            Assert.Equal(3, Rows<IEntity>(EntityType.Keyword, account.Key).Count);

            var creative = Row<Ad>(account.Key, 5001);
            Assert.Equal(roses.Key, creative.BelongedAdGroupKey);
            Assert.Equal("Roses today", creative.Title);
            Assert.Equal(AdStatus.Enabled, creative.Status);
            Assert.Equal(AdStatus.Reject, Row<Ad>(account.Key, 5002).Status);
            // Every downloaded ad row must be marked UpToDate.
            Assert.All(Rows<IEntity>(EntityType.Ad, account.Key), p => Assert.Equal(SyncStatusType.UpToDate, p.SyncStatus));

            // This continues on the database filled above, so the local rows already hold the
            // server's values.
            DownloadAgain(account.Key, mode);
        }

        /// <summary>
        /// Another client adds a keyword to the first group, changes keywords 4002 and 4003 and deletes
        /// creative 5002; this one edits an item of each type, 4002 as the server did. Keeping the local
        /// edits flags only the items changed on both sides; taking the server's then keeps every row
        /// under its own parent.
        /// </summary>
        private static void DownloadAgain(int accountKey, DownloadMode mode)
        {
            // These calls go to the server services directly and bypass the local store. onServer
            // sends an entity's current in-memory values as an edit.
            var token = AccessTokenManager.GetAccessToken(accountKey, None);
            Func<ServiceBase, IEntity, long> onServer = (service, entity) => service.Edit(EntityJsonConverter.ToJsonObject(entity), token.ApiKey, token.AccessToken, DateTime.Now.Ticks.ToString(), None);
            // The new keyword is added on the server under group 3001, and its returned ID is used
            // at the end to find the downloaded row.
            long pink = new KeywordService().Add(3001, EntityJsonConverter.ToJsonObject(new[] { new Keyword { BelongedAdGroupID = 3001, Name = "pink rose", MatchType = KeywordMatchType.Exact, Price = 1m } }),
                token.ApiKey, token.AccessToken, DateTime.Now.Ticks.ToString(), None).Single();
            // Keyword 4002 becomes 2.5 on the server and gets the same price locally below, so it
            // is expected to be flagged SameChange. Keyword 4003 becomes 0.95 on the server but
            // 1.1 locally, so it is expected to be flagged Diff.
            onServer(new KeywordService(), Changed<Keyword>(accountKey, 4002, p => p.Price = 2.5m));
            onServer(new KeywordService(), Changed<Keyword>(accountKey, 4003, p => p.Price = 0.95m));
            // Creative 5002 is deleted on the server but edited locally, which is expected to flag
            // it as Deleted.
            new AdService().Remove(5002, token.ApiKey, token.AccessToken, DateTime.Now.Ticks.ToString(), None);

            // The order of this array matches the expected conflict flags: the campaign, group
            // 3001, keyword 4001 and ad 5001 change only locally and expect None.
            var locals = new IEntity[] { Changed<Campaign>(accountKey, 2001, p => p.Budget = 300m), Changed<AdGroup>(accountKey, 3001, p => p.Price = 1.8m), Changed<Keyword>(accountKey, 4001, p => p.Price = 3m),
                Changed<Keyword>(accountKey, 4002, p => p.Price = 2.5m), Changed<Keyword>(accountKey, 4003, p => p.Price = 1.1m), Changed<Ad>(accountKey, 5001, p => p.Title = "Roses here"), Changed<Ad>(accountKey, 5002, p => p.Title = "Plants here") };
            // The lambda saves one entity per Edit call through the provider for its type, the
            // same providers the upload tests use.
            locals.Everyone(p => UploadTests.Provider(p.EntityType).Edit(new List<IEntity> { p }, None));
            new EntityDownloadCenter().DownloadAll(accountKey, DownloadOption.KeepLocal, mode, None);

            // Rows are read again in the order of locals and matched by local Key.
            var rows = locals.Select(p => Rows<IEntity>(p.EntityType, accountKey).Single(q => q.Key == p.Key)).ToList();
            Assert.Equal(new[] { ConflictStatusType.None, ConflictStatusType.None, ConflictStatusType.None, ConflictStatusType.SameChange, ConflictStatusType.Diff, ConflictStatusType.None, ConflictStatusType.Deleted },
                rows.Select(p => p.ConflictStatus).ToArray());
            // rows[5] is ad 5001, whose local title survives because KeepLocal was chosen.
            Assert.Equal("Roses here", ((Ad)rows[5]).Title);

            // Taking the server's values has to keep the new keyword and 4003 under the correct
            // local parents.
            new EntityDownloadCenter().DownloadAll(accountKey, DownloadOption.TakeServer, mode, None);
            Assert.Equal(Row<AdGroup>(accountKey, 3001).Key, Row<Keyword>(accountKey, pink).BelongedAdGroupKey);
            Assert.Equal(Row<AdGroup>(accountKey, 3002).Key, Row<Keyword>(accountKey, 4003).BelongedAdGroupKey);
        }

        /// <summary>
        /// Reads the stored row, applies the change to that object in memory only and returns it;
        /// the caller decides whether to save it locally or send it to the server.
        /// </summary>
        private static T Changed<T>(int accountKey, long id, Action<T> change) where T : IEntity
        {
            var entity = Row<T>(accountKey, id);
            change(entity);
            return entity;
        }
    }

    /// <summary>A fresh stand-in and database per test.</summary>
    public class DownloadTests : IDisposable
    {
        /// <summary>
        /// A new ApiStandIn is created for every test instance and released in Dispose.
        /// </summary>
        private readonly ApiStandIn standIn = new ApiStandIn();

        public void Dispose()
        {
            standIn.Dispose();
        }

        [Fact]
        public void DownloadAll_Http_StoresTheAccountTreeWithParentsStatusesAndQuota()
        {
            standIn.Run(() => FullDownload.Check(DownloadMode.Http));
        }

        [Fact]
        public void DownloadAll_File_StoresTheAccountTreeFromTheGeneratedFile()
        {
            standIn.Run(() => FullDownload.Check(DownloadMode.File));
        }

        [Fact]
        public void NewestCampaignsAreListedWithoutStoring_SelectedCampaignIsDownloadedWithItsChildrenOnly()
        {
            standIn.Run(NewestThenSelected);
        }

        private static void NewestThenSelected()
        {
            var account = ApiStandIn.SignedInAccount();
            var center = new EntityDownloadCenter();

            // Listing the newest campaigns must not store anything, so the campaign table is
            // checked to be empty right after.
            var newest = center.GetLastetCampaigns(account.Key, None);
            Assert.Equal(new[] { "Flowers", "Plants" }, newest.OrderBy(p => p.ID).Select(p => p.Name));
            Assert.Empty(Rows<IEntity>(EntityType.Campaign, account.Key));

            // Only campaign 2002 is requested.
            center.Download(account.Key, new List<long> { 2002 }, DownloadOption.TakeServer, DownloadMode.Http, None);
            var plants = Row<Campaign>(account.Key, 2002);
            Assert.Equal("Plants", plants.Name);
            // Campaign 2001 was not requested, so Row finds nothing for it.
            Assert.Null(Row<Campaign>(account.Key, 2001));
            // Only the children of 2002 arrive: group 3002, keyword 4003 and ad 5002.
            Assert.Equal(new long[] { 3002 }, Rows<IEntity>(EntityType.AdGroup, account.Key).Select(p => p.ID));
            Assert.Equal(new long[] { 4003 }, Rows<IEntity>(EntityType.Keyword, account.Key).Select(p => p.ID));
            Assert.Equal(new long[] { 5002 }, Rows<IEntity>(EntityType.Ad, account.Key).Select(p => p.ID));
            // The ad is linked to its campaign by local Key as well as to its group.
            Assert.Equal(plants.Key, Row<Ad>(account.Key, 5002).BelongedCampaignKey);
        }
    }
}
