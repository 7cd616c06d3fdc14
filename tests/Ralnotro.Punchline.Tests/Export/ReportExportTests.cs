/*
 * Inserts three campaigns under a new account and queries them back through EntityQueryProvider
 * with a page of two. The returned entities go to an EntityListCsvResultBuilder inside a
 * CsvBuilder. The test then reads the written file to check the header, the row count and the
 * quoting of a value that holds a double quote. All of it runs inside the shared DatabaseDomain
 * fixture's Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Export;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Punchline.Tests.DataAccess;
using Xunit;

namespace Ralnotro.Punchline.Tests.Export
{
    /// <summary>
    /// The report export of a tab: the grid's query, cut to the chosen amount, is written through
    /// CsvBuilder with one column per queried field.
    /// </summary>
    public class ReportExportTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain program;

        public ReportExportTests(DatabaseDomain program)
        {
            this.program = program;
        }

        [Fact]
        public void TheFirstRowsOfTheGridQueryAreWrittenWithEveryQueriedField()
        {
            program.Run(ExportReport);
        }

        private static void ExportReport()
        {
            Account account = Store.NewAccount("report");
            // The second name carries a double quote so the CSV escaping shows in the output: the
            // asserted "ban""ana" is that value with its quote doubled and the field quoted.
            foreach (var name in new[] { "apple", "ban\"ana", "cherry" })
            {
                Store.Add(new Campaign { BelongedAccountKey = account.Key, Name = name, Budget = 10m, Region = "[0]", CreatedDate = DateTime.Now, ModifiedDate = DateTime.Now });
            }
            // Count = 2 against three stored campaigns is what proves the cut: the file must hold
            // two data rows, not three.
            var query = new EntityDistributeQuery
            {
                SourceType = EntityType.Account,
                TargetType = EntityType.Campaign,
                EntityKeys = new List<int> { account.Key },
                ReturnFieldNames = FieldMetadata.CampaignFullQueryProperties.ToList(),
                Filter = new FilterGroup(),
                PageInfo = new PageInfo { Start = 0, Count = 2 },
            };
            // The query runs through the IEntityQueryProvider interface, and the result is cast to
            // IDistributeResultSet, whose Entries carry the entities.
            var resultSet = (IDistributeResultSet)((IEntityQueryProvider)new EntityQueryProvider()).Query(query);
            var csvBuilder = new CsvBuilder();
            csvBuilder.AddBuilder(new EntityListCsvResultBuilder(query.TargetType, query.ReturnFieldNames, resultSet.Entries.Select(p => p.Entity)));
            // A GUID in the name keeps runs from sharing a file; the finally block removes it even
            // when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "punchline-report-" + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                csvBuilder.BuildCsv(file);
                // Empty lines are dropped before counting, so a trailing newline is not taken for
                // a row.
                var lines = File.ReadAllLines(file, Encoding.Default).Where(p => p.Length > 0).ToList();
                // The expected header is each queried field's display name followed by a comma,
                // trailing comma included, in ReturnFieldNames order.
                string header = string.Concat(query.ReturnFieldNames.Select(p => FieldMetadata.FieldInfos[p].DisplayName + ","));
                Assert.Equal(header, lines[0]);
                Assert.Equal(2, lines.Count - 1);
                Assert.Contains("\"apple\",", lines[1]);
                Assert.Contains("\"ban\"\"ana\",", lines[2]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
