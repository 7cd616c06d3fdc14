/*
 * Runs distribute queries through EntityQueryProvider against the shared DatabaseDomain fixture,
 * each test body passed as a static method to the fixture's Run. Seed creates one account tree on
 * its first call and stores its key in a static field, so later tests reuse the same rows.
 * Campaigns builds an account-to-campaign query that wraps an optional filter in an And group and
 * asks for a total count, and Names reduces that result to sorted campaign names. The tests cover
 * filters of each value type, ordering with paging, per-parent statistics and parent names,
 * account-level counts, and the mockup provider, which needs no database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.EntityQuery.Mockup;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Punchline.Tests.DataAccess;
using Xunit;

namespace Ralnotro.Punchline.Tests.EntityQuery
{
    /// <summary>
    /// Distribute queries through EntityQueryProvider on one account: three campaigns, two ad
    /// groups and three keywords under the first.
    /// </summary>
    public class EntityQueryTests : IClassFixture<DatabaseDomain>
    {
        /// <summary>
        /// Fixture shared by every test in the class; each test hands its static body to Run.
        /// </summary>
        private readonly DatabaseDomain program;

        public EntityQueryTests(DatabaseDomain program)
        {
            this.program = program;
        }

        /// <summary>
        /// A single provider instance, shared by all tests, answers every query in the class.
        /// </summary>
        private static readonly IEntityQueryProvider Provider = new EntityQueryProvider();
        /// <summary>
        /// Zero means nothing has been seeded yet; the field is static so the key outlives the
        /// per-test class instances that xUnit creates.
        /// </summary>
        private static int accountKey;

        private static void Seed()
        {
            // Later tests return here and query the rows the first caller created, so those rows
            // must still exist in the fixture's database.
            if (accountKey != 0)
                return;
            Account account = Store.NewAccount("query");
            accountKey = account.Key;
            // Apple's budget of 10 is below the 15.5 threshold used in Filtered, and its start
            // date is the only one inside the Between range.
            Store.Add(new Campaign { BelongedAccountKey = account.Key, ID = 501, Name = "apple", Budget = 10m, Region = "[0]", StartDate = new DateTime(2024, 1, 10), CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
            Store.Add(new Campaign { BelongedAccountKey = account.Key, ID = 502, Name = "banana", Budget = 20m, Region = "[0]", Status = CampaignStatus.Paused, StartDate = new DateTime(2024, 3, 10), CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
            // Apricot gets no budget and no start date, which makes it the only match for
            // IsNullFilter on budget and a non-match for Between; its status stays at the default.
            Store.Add(new Campaign { BelongedAccountKey = account.Key, ID = 503, Name = "apricot", Region = "[0]", CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
            // Both ad groups sit under campaign 501 (apple), so apple's statistics in Distributed
            // are 2 ad groups, of which only 601 is enabled.
            Store.NewAdGroup(account, 501, 601, "g-enabled", 1.5m);
            Store.NewAdGroup(account, 501, 602, "g-paused", 2m, AdGroupStatus.Paused);
            // Keywords 701 and 702 sit under group 601 and 703 under 602, giving apple 3 keywords,
            // one of them paused (702).
            Store.NewKeyword(account, 601, 701, "k1");
            Store.NewKeyword(account, 601, 702, "k2", 3m, KeywordStatus.Paused);
            Store.NewKeyword(account, 602, 703, "k3");
        }

        /// <summary>
        /// A null filter leaves Filter null, and any other filter becomes the sole member of an And
        /// group. The default page covers rows 0 to 99, more than the three seeded campaigns.
        /// Parent names are requested only when statistics are, and every call asks for a total
        /// count.
        /// </summary>
        private static DistributeResultSet Campaigns(IFilter filter, List<IOrderBy> orderBys = null, PageInfo page = null, List<string> statistics = null)
        {
            var query = new EntityDistributeQuery
            {
                SourceType = EntityType.Account,
                TargetType = EntityType.Campaign,
                EntityKeys = new List<int> { accountKey },
                ReturnFieldNames = FieldMetadata.CampaignFullQueryProperties,
                Filter = filter == null ? null : new FilterGroup { FilterType = FilterType.And, Filters = new List<IFilter> { filter } },
                OrderBys = orderBys,
                PageInfo = page ?? new PageInfo { Start = 0, Count = 100 },
                StatisticNames = statistics,
                WithRelativeEntityName = statistics != null,
                GetTotalCount = true,
            };
            // The cast expects a DistributeResultSet back for a distribute query; any other result
            // type throws InvalidCastException.
            return (DistributeResultSet)Provider.Query(query);
        }

        private static string[] Names(IFilter filter)
        {
            // Sorting makes the assertions independent of the order in which the provider returns
            // rows.
            return Campaigns(filter).Entries.Select(p => p.Entity.EntityName).OrderBy(p => p).ToArray();
        }

        private static void Filtered()
        {
            Seed();
            // With no filter, all three campaigns come back.
            Assert.Equal(new[] { "apple", "apricot", "banana" }, Names(null));
            Assert.Equal(new[] { "apple", "apricot" }, Names(new StartsWithFilter { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_NAME, Value = "ap" }));
            Assert.Equal(new[] { "banana" }, Names(new EqualFilter { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_STATUS, Value = CampaignStatus.Paused }));
            // Only banana's budget of 20 exceeds 15.5, since apple has 10 and apricot has none.
            Assert.Equal(new[] { "banana" }, Names(new GreaterThanFilter { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_BUDGET, Value = 15.5m }));
            Assert.Equal(new[] { "apple" }, Names(new BetweenFilter { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_STARTDATE, Start = new DateTime(2024, 1, 1), End = new DateTime(2024, 2, 1) }));
            // The IDs are given as long values; 501 and 503 select apple and apricot.
            Assert.Equal(new[] { "apple", "apricot" }, Names(new InFilter { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_ID, Values = new List<object> { 501L, 503L } }));
            Assert.Equal(new[] { "apricot" }, Names(new IsNullFilter { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_BUDGET }));
        }

        [Fact]
        public void FilterOfEachValueTypeSelectsItsRows()
        {
            program.Run(Filtered);
        }

        private static void OrderedAndPaged()
        {
            Seed();
            // Sorting by name in descending order gives banana, apricot, apple, and a page with
            // Start 1 and Count 1 takes the second of these.
            DistributeResultSet result = Campaigns(null, new List<IOrderBy> { new OrderBy { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_NAME, IsAscendingBy = false } }, new PageInfo { Start = 1, Count = 1 });

            // TotalCount counts every match before paging, so it is 3 even though the page holds
            // one row.
            Assert.Equal(3, result.TotalCount);
            Assert.Equal(new[] { "apricot" }, result.Entries.Select(p => p.Entity.EntityName));
        }

        [Fact]
        public void OrderByAndPagingGiveTheRequestedSlice()
        {
            program.Run(OrderedAndPaged);
        }

        private static void Distributed()
        {
            Seed();
            var statistics = new List<string> { FieldMetadata.FIELDNAME_STATISTIC_ADGROUPCOUNT, FieldMetadata.FIELDNAME_STATISTIC_KEYWORDCOUNT, FieldMetadata.FIELDNAME_STATISTIC_ENABLEDADGROUPCOUNT, FieldMetadata.FIELDNAME_STATISTIC_DISABLEDKEYWORDCOUNT };
            // Single throws unless the name filter matches exactly one campaign.
            IDistributeEntry apple = Campaigns(new EqualFilter { FieldName = FieldMetadata.FIELDNAME_CAMPAIGN_NAME, Value = "apple" }, statistics: statistics).Entries.Single();

            // The values come back in the order of the statistics list: 2 ad groups, 3 keywords, 1
            // enabled group (601) and 1 disabled keyword (702).
            Assert.Equal(new[] { 2d, 3d, 1d, 1d }, statistics.Select(p => apple.EntityStatisticMetrics[p]));
            // The Account navigation is filled because passing statistics set
            // WithRelativeEntityName; its display name is the one given to NewAccount in Seed.
            Assert.Equal("query", ((Campaign)apple.Entity).Account.DisplayName);

            // Keywords by the keys of their ad groups, with the parents' names, statuses and price.
            int[] adGroupKeys = Store.Get<AdGroup>(EntityType.AdGroup, "AND BelongedAccountKey = " + accountKey).Select(p => p.Key).ToArray();
            // This query goes from ad groups down to keywords, with no filter and no total count;
            // a page of 10 holds all three keywords.
            var query = new EntityDistributeQuery
            {
                SourceType = EntityType.AdGroup,
                TargetType = EntityType.Keyword,
                EntityKeys = adGroupKeys.ToList(),
                ReturnFieldNames = FieldMetadata.KeywordFullQueryProperties,
                PageInfo = new PageInfo { Start = 0, Count = 10 },
                WithRelativeEntityName = true,
            };
            // ToDictionary would throw on a duplicate name; k1, k2 and k3 are distinct.
            var keywords = ((DistributeResultSet)Provider.Query(query)).Entries.Select(p => (Keyword)p.Entity).ToDictionary(p => p.Name);
            Assert.Equal(new[] { "k1", "k2", "k3" }, keywords.Keys.OrderBy(p => p));
            // k3 belongs to group 602 ("g-paused", price 2) under campaign apple, so its parent
            // fields have to come from that group and that campaign.
            Assert.Equal(new object[] { "apple", "g-paused", 2m, SyncStatusType.UpToDate }, new object[] { keywords["k3"].Campaign.Name, keywords["k3"].AdGroup.Name, keywords["k3"].AdGroup.Price, keywords["k3"].AdGroup.SyncStatus });
        }

        [Fact]
        public void DistributeQueryGivesPerParentRowsParentNamesAndStatistics()
        {
            program.Run(Distributed);
        }

        private static void AccountCounted()
        {
            Seed();
            // The account tab asks for the account's default statistics plus the three lower-level counts.
            var statistics = FieldMetadata.AccountFullQueryStatistics.ToList();
            // These three names are added as literals on top of the account's default statistic
            // list.
            statistics.AddRange(new[] { "AdGroupCount", "KeywordCount", "AdCount" });
            var query = new EntityDistributeQuery
            {
                SourceType = EntityType.Account,
                TargetType = EntityType.Account,
                EntityKeys = new List<int> { accountKey },
                ReturnFieldNames = FieldMetadata.AccountFullQueryProperties,
                PageInfo = new PageInfo { Start = 0, Count = 10 },
                StatisticNames = statistics,
            };
            IDistributeEntry account = ((DistributeResultSet)Provider.Query(query)).Entries.Single();

            // Seed makes 3 campaigns, 2 ad groups, 3 keywords and no ads, hence 3, 2, 3, 0.
            Assert.Equal(new[] { 3d, 2d, 3d, 0d }, new[] { "CampaignCount", "AdGroupCount", "KeywordCount", "AdCount" }.Select(p => account.EntityStatisticMetrics[p]));
        }

        [Fact]
        public void AccountTabCountsQueryGivesEachCountOnce()
        {
            program.Run(AccountCounted);
        }

        [Fact]
        public void MockupProviderAnswersAQuery()
        {
            // This test does not use the fixture; account key 1 is passed straight to the mockup
            // provider, and the page asks for 4 rows.
            var query = new EntityDistributeQuery { SourceType = EntityType.Account, TargetType = EntityType.Campaign, EntityKeys = new List<int> { 1 }, PageInfo = new PageInfo { Start = 0, Count = 4 } };

            var result = (DistributeResultSet)((IEntityQueryProvider)new MockupQueryProvider()).Query(query);

            // The mockup reports a total of 10 but returns only the 4 rows the page asked for,
            // each tied to the requested account key.
            Assert.Equal(10, result.TotalCount);
            Assert.Equal(4, result.Entries.Count);
            Assert.All(result.Entries, p => Assert.Equal(1, ((Campaign)p.Entity).BelongedAccountKey));
        }
    }
}
