/*
 * Backs the database up to a file with SystemMantainance.Export, changes the live data and
 * restores it with Import. A second test gives Import a backup whose stored version was altered
 * and then a plain text file, and checks that both are refused while the live data stays.
 * AccountNames reads the login names of the stored accounts for the before and after checks.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Punchline.Tests.DataAccess;
using Ralnotro.Punchline.Tests.EntityProvider;
using Xunit;

namespace Ralnotro.Punchline.Tests.Feature
{
    /// <summary>
    /// Backing up the whole local database and restoring it, as the program's backup dialog does.
    /// </summary>
    public class SystemMantainanceTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain data;

        public SystemMantainanceTests(DatabaseDomain data)
        {
            this.data = data;
        }

        private static List<string> AccountNames()
        {
            return Store.Get<Account>(EntityType.Account, string.Empty, "Account").Select(p => p.LoginName).ToList();
        }

        [Fact]
        public void RestoreBringsBackTheBackedUpData()
        {
            data.Run(BackupChangeRestore);
        }

        private static void BackupChangeRestore()
        {
            Store.Account("kept");
            // The backup is written under BASE_DATA_PATH and holds only the "kept" account, since
            // the second account is added after Export.
            string backup = Path.Combine(AppVariables.BASE_DATA_PATH, "backup.s3db");
            new SystemMantainance().Export(backup);

            Store.Account("added later");
            Assert.Equal(new[] { "kept", "added later" }, AccountNames());

            new SystemMantainance().Import(backup);
            // The restore replaces the data, so the account added after the backup is gone.
            Assert.Equal(new[] { "kept" }, AccountNames());
        }

        [Fact]
        public void RestoreRefusesAnotherVersionOrAnotherFileAndKeepsTheDatabase()
        {
            data.Run(RefusedRestores);
        }

        private static void RefusedRestores()
        {
            Store.Account("live");
            string old = Path.Combine(AppVariables.BASE_DATA_PATH, "old.s3db");
            new SystemMantainance().Export(old);
            // The backup is opened as a plain SQLite file and its dbVersion row in SystemConfig is
            // set to 0.9; the using block closes the connection before Import reads the file.
            using (var connection = new SQLiteConnection("Data Source=" + old + ";Version=3;"))
            {
                connection.Open();
                new SQLiteCommand("UPDATE SystemConfig SET [Value] = '0.9' WHERE Code = 'dbVersion'", connection).ExecuteNonQuery();
            }
            string text = Path.Combine(AppVariables.BASE_DATA_PATH, "notes.txt");
            File.WriteAllText(text, "not a database");

            // The wrong version and the non-database file each raise their own exception type.
            Assert.Throws<InvalidDatabaseVersionException>(() => new SystemMantainance().Import(old));
            Assert.Throws<InvalidDatabaseFileException>(() => new SystemMantainance().Import(text));
            Assert.Contains("live", AccountNames());
        }
    }
}
