/*
 * Runs inside a separate program domain that has its own data folder. It checks that the database
 * file is copied from the template under the data path, passes the version check, and that paged
 * queries count only the rows the filter lets through. It also checks that a database whose stored
 * version was changed fails the check and, after a restart, is replaced by a fresh copy.
 */
using System;
using System.IO;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Xunit;

namespace Ralnotro.Punchline.Tests.DataAccess
{
    public class SqliteHelperTests : IDisposable
    {
        private readonly DatabaseDomain program = new DatabaseDomain();

        public void Dispose()
        {
            program.Dispose();
        }

        /// <summary>
        /// Static, because DatabaseDomain.Run executes it inside the program domain; it is also the
        /// first step of LeaveAnOldDatabase.
        /// </summary>
        private static void CreatedFromTheTemplate()
        {
            string file = SqliteHelper.GetDataSource();

            Assert.True(File.Exists(file));
            Assert.StartsWith(Path.Combine(AppVariables.BASE_DATA_PATH, "db"), file);
            SqliteHelper.CheckDatabaseVersion();
            // Zero accounts shows a fresh copy; after the restart this proves the 'left over' row
            // is gone.
            Assert.Equal(0L, Convert.ToInt64(Store.Scalar("SELECT COUNT(*) FROM Account")));

            // A page of filtered rows counts only the rows that the filter lets through.
            Store.Scalar("INSERT INTO Account (LoginName) VALUES ('rose'); INSERT INTO Account (LoginName) VALUES ('tulip')");
            int count;
            // Of the two rows inserted, only 'tulip' passes the filter, so page 1 of size 10 holds
            // one row and count is 1, not 2.
            Assert.Single(SqliteHelper.SelectPaging(SqliteHelper.CONNECTION_STRING, "Account", "LoginName", "LoginName = 'tulip'", "LoginName", 10, 1, out count).Rows);
            Assert.Equal(1, count);
        }

        private static void LeaveAnOldDatabase()
        {
            CreatedFromTheTemplate();
            Store.Scalar("UPDATE SystemConfig SET [Value] = 'old' WHERE Code = 'dbVersion'; INSERT INTO Account (LoginName) VALUES ('left over')");
            Assert.Throws<InvalidDatabaseVersionException>(() => SqliteHelper.CheckDatabaseVersion());
        }

        [Fact]
        public void DatabaseIsMadeFromTheTemplate_AnotherVersionIsDeletedAndMadeAnew()
        {
            program.Run(LeaveAnOldDatabase);
            // Same folder, new domain, so SqliteHelper meets the old file as at program start.
            program.Restart();

            program.Run(CreatedFromTheTemplate);
        }
    }
}
