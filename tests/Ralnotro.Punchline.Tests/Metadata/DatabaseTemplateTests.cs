using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Metadata;
using Xunit;

namespace Ralnotro.Punchline.Tests.Metadata
{
    /// <summary>
    /// The template the build makes from Database.sql against FieldMetadata: every query, insert
    /// and copy between live, backup and conflict tables rests on the two agreeing.
    /// </summary>
    public class DatabaseTemplateTests : IDisposable
    {
        private static readonly string[] EntityTables = { "Account", "Campaign", "AdGroup", "Keyword", "Ad" };
        private readonly string folder = Path.Combine(Path.GetTempPath(), "punchline-template-" + Guid.NewGuid().ToString("N"));
        private readonly SQLiteConnection connection;

        public DatabaseTemplateTests()
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "template.s3db");
            // The file beside the test assembly under this .dll name is opened as an SQLite
            // database; copying it keeps every test off that file.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(DatabaseTemplateTests).Assembly.Location), "Ralnotro.Lannemex.Punchline.Database.dll"), file);
            connection = new SQLiteConnection(string.Format("Data Source={0};Version=3;", file));
            connection.Open();
        }

        public void Dispose()
        {
            connection.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>Column name and declared type, in table order.</summary>
        private List<Tuple<string, string>> Columns(string tableOrView)
        {
            var result = new List<Tuple<string, string>>();
            using (var command = new SQLiteCommand(string.Format("PRAGMA table_info([{0}])", tableOrView), connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Types are lower-cased so they compare with FieldInfo.DataType values such as
                    // "int".
                    result.Add(Tuple.Create(reader["name"].ToString(), reader["type"].ToString().ToLowerInvariant()));
                }
            }
            return result;
        }

        [Fact]
        public void EveryFieldInfoNamesAColumnOfItsTableOrView()
        {
            // Parent and statistic fields have no table: they are read from the VM_ view of each
            // entity whose ParentFieldNames or FullQueryStatistics list names them.
            var viewFields = new Dictionary<string, List<string>>
            {
                {"Account", FieldMetadata.AccountFullQueryStatistics},
                {"Campaign", FieldMetadata.CampaignFullQueryStatistics},
                {"AdGroup", FieldMetadata.AdGroupFullQueryStatistics},
                {"Keyword", FieldMetadata.KeywordFullQueryStatistics},
                {"Ad", FieldMetadata.AdFullQueryStatistics},
            }.ToDictionary(p => FieldMetadata.FieldsInTables[p.Key][0].QueryPerspective, p => p.Value.Concat(FieldMetadata.ParentFieldNames[p.Key]).ToList());
            // Column lists are cached per table or view name, since many fields look up the same
            // few.
            var columns = new Dictionary<string, Dictionary<string, string>>();
            Func<string, Dictionary<string, string>> columnsOf = name =>
            {
                if (!columns.ContainsKey(name))
                    columns[name] = Columns(name).ToDictionary(p => p.Item1, p => p.Item2);
                return columns[name];
            };

            var missing = new List<string>();
            foreach (FieldInfo field in FieldMetadata.FieldInfos.Values)
            {
                // A field with a ParentName is looked for there only; any other field is looked
                // for in every view whose list names its FieldName, and in each case the column
                // sought is its Name.
                var places = field.ParentName != null
                    ? new List<string> { field.ParentName }
                    : viewFields.Where(p => p.Value.Contains(field.FieldName)).Select(p => p.Key).ToList();
                // A field found in no list is reported instead of skipped, so a field with no
                // place fails the test.
                if (places.Count == 0)
                    missing.Add(field.FieldName + " (read from no table or view)");
                foreach (string place in places)
                {
                    var placeColumns = columnsOf(place);
                    // Only a parent-table field or an int field whose name starts with Parent gets
                    // its type checked, and the declared type must equal DataType exactly; a
                    // column declared "integer" against "int" is reported.
                    if (!placeColumns.ContainsKey(field.Name))
                        missing.Add(place + "." + field.Name);
                    // The declared type decides the CLR type the entity property gets; parent
                    // statuses are unboxed straight to enums, so they must come back as Int32.
                    else if ((field.ParentName != null || field.DataType == "int" && field.Name.StartsWith("Parent")) && field.DataType != placeColumns[field.Name])
                        missing.Add(place + "." + field.Name + " declared " + placeColumns[field.Name] + ", not " + field.DataType);
                }
            }
            // Queries read the live columns through the view of QueryPerspective.
            foreach (FieldInfo field in EntityTables.SelectMany(p => FieldMetadata.FieldsInTables[p]))
            {
                // Each column listed for the five entity tables must also appear in the view named
                // by its QueryPerspective.
                if (!columnsOf(field.QueryPerspective).ContainsKey(field.Name))
                    missing.Add(field.QueryPerspective + "." + field.Name);
            }
            // All mismatches are gathered first, so a single failure lists every one of them.
            Assert.Empty(missing);
        }

        [Fact]
        public void BackupAndConflictTablesHaveTheLiveColumnsInTheSameOrder()
        {
            foreach (string table in EntityTables)
            {
                var live = Columns(table).Select(p => p.Item1).ToList();
                // NotEmpty guards against a missing live table, whose empty list would otherwise
                // match missing backup and conflict tables.
                Assert.NotEmpty(live);
                // Names are compared in order, so a reordered column fails even when the set of
                // names is the same.
                Assert.Equal(live, Columns(table + "_Backup").Select(p => p.Item1));
                Assert.Equal(live, Columns(table + "_Conflict").Select(p => p.Item1));
            }
        }

        [Fact]
        public void EveryDisplayNameComesFromTheResources()
        {
            Assert.All(FieldMetadata.FieldDisplayNames, p =>
            {
                // The key is passed as the message so that a failure names the field.
                Assert.True(FieldMetadata.FieldInfos.ContainsKey(p.Key), p.Key);
                Assert.False(string.IsNullOrEmpty(p.Value), p.Key);
            });
        }
    }
}
