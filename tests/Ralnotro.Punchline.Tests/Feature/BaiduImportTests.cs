/*
 * Writes a tab-separated export of six rows under a fixed 22-column header and imports it twice
 * into one account with BaiduEntityImporter. After each import it checks the per-type counts in
 * ImportResult, the stored campaign, groups, keywords and ad, and the result file the importer
 * writes. The second run reads an identical file and shows which rows are matched to what the
 * first run stored and which are added anew. WriteExport and Counts are the helpers both runs
 * share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Punchline.Tests.DataAccess;
using Ralnotro.Punchline.Tests.EntityProvider;
using Xunit;

namespace Ralnotro.Punchline.Tests.Feature
{
    /// <summary>
    /// The other vendor's bulk export imported into an account, as the UI's import dialog runs it.
    /// </summary>
    public class BaiduImportTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain data;

        public BaiduImportTests(DatabaseDomain data)
        {
            this.data = data;
        }

        /// <summary>
        /// Each row array in WriteExport follows this column order, and the result file repeats it
        /// after its two leading columns.
        /// </summary>
        private static readonly string[] Header =
        {
            "推广计划名称", "推广计划每日预算", "推广计划推广地域", "推广计划暂停推广时段", "推广计划启用/暂停信息",
            "推广单元名称", "推广单元出价", "推广单元状态", "推广单元启用/暂停信息", "推广单元否定关键词", "推广单元精确否定关键词",
            "关键词名称", "关键词匹配模式", "关键词出价", "关键词访问URL", "关键词启用/暂停信息",
            "创意标题", "创意描述1", "创意描述2", "创意默认访问URL", "创意默认显示URL", "创意启用/暂停信息"
        };

        /// <summary>A campaign, a group, three keywords (one under a group the file doesn't hold), a creative and a keyword without a name.</summary>
        private static string WriteExport()
        {
            // Rows fill only the columns of their level: row 1 the campaign, row 2 the group 单元1
            // with negatives split by '|', rows 3, 4 and 6 keywords, row 5 a creative; row 4 names
            // 单元2, which no row defines, and gives its price as "<1.2>", and row 6 has no keyword
            // name.
            var rows = new List<string[]>
            {
                new[] { "计划A", "100", "全部地域", "星期一0-8", "启用", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" },
                new[] { "计划A", "100", "", "", "", "单元1", "1.5", "启用", "启用", "便宜|二手", "免费", "", "", "", "", "", "", "", "", "", "", "" },
                new[] { "计划A", "", "", "", "", "单元1", "", "", "", "", "", "鲜花", "精确", "2.5", "http://www.example.com/k", "启用", "", "", "", "", "", "" },
                new[] { "计划A", "", "", "", "", "单元2", "", "", "", "", "", "鲜花快递", "短语", "<1.2>", "http://www.example.com/k2", "暂停", "", "", "", "", "", "" },
                new[] { "计划A", "", "", "", "", "单元1", "", "", "", "", "", "", "", "", "", "", "送花上门", "当天送达", "全城配送", "http://www.example.com/a", "www.example.com", "启用" },
                new[] { "计划A", "", "", "", "", "单元1", "", "", "", "", "", "", "广泛", "1", "http://www.example.com/k3", "启用", "", "", "", "", "", "" },
            };
            // The same path is written on each call, so the second import reads the same content
            // as the first.
            string file = Path.Combine(AppVariables.BASE_DATA_PATH, "export.txt");
            // Lines end with "\n", and the file is UTF-8 without a byte order mark.
            File.WriteAllText(file, string.Join("\n", new[] { Header }.Concat(rows).Select(p => string.Join("\t", p))) + "\n", new UTF8Encoding(false));
            return file;
        }

        /// <summary>
        /// Comparing the four counts as one array makes a failure print all of them at once, in the
        /// order total, added, edited, failed.
        /// </summary>
        private static void Counts(ImportResult result, EntityType type, int total, int added, int edited, int failed)
        {
            ImportResultItem item = result.Results[type];
            Assert.Equal(new[] { total, added, edited, failed }, new[] { item.TotalCount, item.AddedCount, item.EditedCount, item.FailedCount });
        }

        [Fact]
        public void ImportAddsNewRowsThenEditsThemAndReportsEachRow()
        {
            data.Run(ImportTwice);
        }

        private static void ImportTwice()
        {
            Account account = Store.Account("imported");

            ImportResult first = new BaiduEntityImporter().Import(account.Key, WriteExport(), CancellationToken.None);

            Counts(first, EntityType.Campaign, 1, 1, 0, 0);
            Counts(first, EntityType.AdGroup, 1, 1, 0, 0);
            Counts(first, EntityType.Keyword, 3, 2, 0, 1);
            Counts(first, EntityType.Ad, 1, 1, 0, 0);
            Campaign campaign = Store.Rows<Campaign>(EntityType.Campaign, account.Key).Single();
            // A freshly imported campaign is stored as Enabled and marked LocalNew.
            Assert.Equal(new object[] { "计划A", 100m, CampaignStatus.Enabled, SyncStatusType.LocalNew }, new object[] { campaign.Name, campaign.Budget, campaign.Status, campaign.SyncStatus });
            // Spaces are removed before the prefix check; the span 0-8 on day one leaves hours 0
            // to 7 at 0 and sets hour 8 to 1, which the eight zeros before the 1 assert.
            Assert.StartsWith("[{\"week\":1,\"hour\":[0,0,0,0,0,0,0,0,1,", campaign.Schedule.Replace(" ", ""));
            // 单元2 is not in the file: the keyword's import makes it under 计划A.
            List<AdGroup> groups = Store.Rows<AdGroup>(EntityType.AdGroup, account.Key);
            Assert.Equal(new[] { "单元1", "单元2" }, groups.Select(p => p.Name).OrderBy(p => p));
            Assert.All(groups, p => Assert.Equal(campaign.Key, p.BelongedCampaignKey));
            AdGroup group1 = groups.Single(p => p.Name == "单元1");
            // The '|' between the negatives in the file comes back as ',' in the stored value.
            Assert.Equal(new object[] { 1.5m, "便宜,二手", "免费" }, new object[] { group1.Price, group1.NegativeKeywords, group1.ExactNegativeKeywords });
            List<Keyword> keywords = Store.Rows<Keyword>(EntityType.Keyword, account.Key).OrderBy(p => p.Name).ToList();
            Assert.Equal(new object[] { "鲜花", KeywordMatchType.Exact, 2.5m, KeywordStatus.Enabled, group1.Key },
                new object[] { keywords[0].Name, keywords[0].MatchType, keywords[0].Price, keywords[0].Status, keywords[0].BelongedAdGroupKey });
            // The angle brackets around the price are stripped on import: "<1.2>" is stored as
            // 1.2.
            Assert.Equal(new object[] { "鲜花快递", KeywordMatchType.Phrase, 1.2m, KeywordStatus.Paused, groups.Single(p => p.Name == "单元2").Key },
                new object[] { keywords[1].Name, keywords[1].MatchType, keywords[1].Price, keywords[1].Status, keywords[1].BelongedAdGroupKey });
            Ad ad = Store.Rows<Ad>(EntityType.Ad, account.Key).Single();
            // The two description columns of row 5 end up joined by '^' in Description1.
            Assert.Equal(new object[] { "送花上门", "当天送达^全城配送", group1.Key }, new object[] { ad.Title, ad.Description1, ad.BelongedAdGroupKey });

            // The report: the header, then each row with its outcome and the reason of a failure.
            string[] report = File.ReadAllLines(first.ResultFileName, Encoding.GetEncoding("gb2312"));
            Assert.Equal("结果,原因," + string.Join(",", Header), report[0]);
            // The seven lines are the header and one line per data row; rows 1 to 5 succeed with
            // an empty reason, and only row 6, the nameless keyword, fails with a non-empty one.
            Assert.Equal(7, report.Length);
            Assert.All(report.Skip(1).Take(5), p => Assert.StartsWith("成功,,", p));
            Assert.StartsWith("失败,", report[6]);
            Assert.NotEqual("", report[6].Split(',')[1]);
            // The failed row's values are written quoted, as the URL of row 6 shows.
            Assert.Contains("\"http://www.example.com/k3\"", report[6]);

            ImportResult second = new BaiduEntityImporter().Import(account.Key, WriteExport(), CancellationToken.None);

            // The edited counts equal the first run's added counts, and the keys checked below are
            // unchanged, so the campaign, group and keywords were found again, not duplicated.
            Counts(second, EntityType.Campaign, 1, 0, 1, 0);
            Counts(second, EntityType.AdGroup, 1, 0, 1, 0);
            Counts(second, EntityType.Keyword, 3, 0, 2, 1);
            // Ads are matched by their server ID only, which the export doesn't carry: added again.
            Counts(second, EntityType.Ad, 1, 1, 0, 0);
            Assert.Equal(campaign.Key, Store.Rows<Campaign>(EntityType.Campaign, account.Key).Single().Key);
            Assert.Equal(2, Store.Rows<AdGroup>(EntityType.AdGroup, account.Key).Count);
            Assert.Equal(keywords.Select(p => p.Key), Store.Rows<Keyword>(EntityType.Keyword, account.Key).OrderBy(p => p.Name).Select(p => p.Key));
            Assert.Equal(2, Store.Rows<Ad>(EntityType.Ad, account.Key).Count);
            // Each import writes its own result file.
            Assert.NotEqual(first.ResultFileName, second.ResultFileName);
        }
    }
}
