/*
 * Exports one account with two campaigns, each holding a group, a keyword and an ad, into a
 * temporary folder through ExportProvider.ExportAll. Every one of the five files must start with a
 * header built from the field display names and hold the expected number of data rows. A campaign
 * of another account must not appear, and a second export to the same file name must throw
 * IOException. The folder is deleted in the finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Export;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Punchline.Tests.DataAccess;
using Ralnotro.Punchline.Tests.EntityProvider;
using Xunit;

namespace Ralnotro.Punchline.Tests.Export
{
    public class FullAccountExporterTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain data;

        public FullAccountExporterTests(DatabaseDomain data)
        {
            this.data = data;
        }

        [Fact]
        public void AnAccountWithTwoCampaignsIsWrittenToFiveFiles()
        {
            data.Run(ExportAccount);
        }

        private static void ExportAccount()
        {
            var account = Store.Account("export");
            // Each name yields one campaign, group, keyword and ad, so every file except the
            // account file gets two data rows.
            foreach (var name in new[] { "北京", "上海" })
            {
                var adGroup = Store.AdGroup(Store.Campaign(account, name), name + "组");
                Store.Keyword(adGroup, name + "手机");
                Store.Ad(adGroup, name + "创意");
            }
            // This campaign belongs to a different account, and the export must leave it out.
            Store.Campaign(Store.Account("other"), "不导出");
            // The GUID gives each run its own folder.
            string folder = Path.Combine(Path.GetTempPath(), "punchline-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var types = new[] { EntityType.Account, EntityType.Campaign, EntityType.AdGroup, EntityType.Keyword, EntityType.Ad };
                new ExportProvider().ExportAll(account.Key, folder, "full", types);

                foreach (var type in types)
                {
                    string file = Path.Combine(folder, ExportFileNameGenerater.GetName(type, "full"));
                    // Blank lines are dropped before counting, so a trailing empty line does not
                    // count as a row.
                    var lines = File.ReadAllLines(file, Encoding.Default).Where(p => p.Length > 0).ToList();
                    // Each display name is followed by a comma, including the last, so the
                    // expected header ends with a comma.
                    string header = string.Concat(ExportFiledNames.GetFieldNames(type).Select(p => FieldMetadata.FieldInfos[p].DisplayName + ","));
                    Assert.Equal(header, lines[0]);
                    // The first line is the header; the account file holds one data row and every
                    // other file two.
                    Assert.Equal(type == EntityType.Account ? 1 : 2, lines.Count - 1);
                }
                // The file is read by its literal name, and its first data row must begin with the
                // first campaign's name, quoted.
                var campaignLines = File.ReadAllLines(Path.Combine(folder, "full_推广计划.csv"), Encoding.Default);
                Assert.StartsWith("\"北京\",", campaignLines[1]);
                Assert.DoesNotContain(campaignLines, p => p.Contains("不导出"));
                // A second export to the same name does not overwrite the first.
                Assert.Throws<IOException>(() => new ExportProvider().ExportAll(account.Key, folder, "full", types));
            }
            finally
            {
                // The recursive delete runs even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
