using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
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
        public static void Check(DownloadMode mode)
        {
            var account = ApiStandIn.SignedInAccount();
            var center = new EntityDownloadCenter();
            center.DownloadAll(account.Key, DownloadOption.TakeServer, mode, None);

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
            Assert.Equal(2, Rows<IEntity>(EntityType.Campaign, account.Key).Count);

            var roses = Row<AdGroup>(account.Key, 3001);
            var office = Row<AdGroup>(account.Key, 3002);
            Assert.Equal(flowers.Key, roses.BelongedCampaignKey);
            Assert.Equal(plants.Key, office.BelongedCampaignKey);
            Assert.Equal(AdGroupStatus.Paused, office.Status);
            Assert.Equal(1.5m, roses.Price);

            var rose = Row<Keyword>(account.Key, 4001);
            var redRose = Row<Keyword>(account.Key, 4002);
            Assert.Equal(roses.Key, rose.BelongedAdGroupKey);
            Assert.Equal(flowers.Key, rose.BelongedCampaignKey);
            Assert.Equal(KeywordMatchType.Exact, rose.MatchType);
            Assert.Equal(KeywordStatus.Paused, redRose.Status);
            Assert.Equal(office.Key, Row<Keyword>(account.Key, 4003).BelongedAdGroupKey);
            Assert.Equal(3, Rows<IEntity>(EntityType.Keyword, account.Key).Count);

            var creative = Row<Ad>(account.Key, 5001);
            Assert.Equal(roses.Key, creative.BelongedAdGroupKey);
            Assert.Equal("Roses today", creative.Title);
            Assert.Equal(AdStatus.Enabled, creative.Status);
            Assert.Equal(AdStatus.Paused, Row<Ad>(account.Key, 5002).Status);
            Assert.All(Rows<IEntity>(EntityType.Ad, account.Key), p => Assert.Equal(SyncStatusType.UpToDate, p.SyncStatus));
        }
    }

    /// <summary>A fresh stand-in and database per test.</summary>
    public class DownloadTests : IDisposable
    {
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

            var newest = center.GetLastetCampaigns(account.Key, None);
            Assert.Equal(new[] { "Flowers", "Plants" }, newest.OrderBy(p => p.ID).Select(p => p.Name));
            Assert.Empty(Rows<IEntity>(EntityType.Campaign, account.Key));

            center.Download(account.Key, new List<long> { 2002 }, DownloadOption.TakeServer, DownloadMode.Http, None);
            var plants = Row<Campaign>(account.Key, 2002);
            Assert.Equal("Plants", plants.Name);
            Assert.Null(Row<Campaign>(account.Key, 2001));
            Assert.Equal(new long[] { 3002 }, Rows<IEntity>(EntityType.AdGroup, account.Key).Select(p => p.ID));
            Assert.Equal(new long[] { 4003 }, Rows<IEntity>(EntityType.Keyword, account.Key).Select(p => p.ID));
            Assert.Equal(new long[] { 5002 }, Rows<IEntity>(EntityType.Ad, account.Key).Select(p => p.ID));
            Assert.Equal(plants.Key, Row<Ad>(account.Key, 5002).BelongedCampaignKey);
        }
    }
}
