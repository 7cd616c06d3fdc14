using System;
using System.Data.SQLite;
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

        private static object Scalar(string sql)
        {
            using (SQLiteConnection connection = SqliteHelper.CreateConnection())
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        private static void CreatedFromTheTemplate()
        {
            string file = SqliteHelper.GetDataSource();

            Assert.True(File.Exists(file));
            Assert.StartsWith(Path.Combine(AppVariables.BASE_DATA_PATH, "db"), file);
            SqliteHelper.CheckDatabaseVersion();
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM Account")));
        }

        [Fact]
        public void GetDataSourceCreatesTheDatabaseFromTheTemplate()
        {
            program.Run(CreatedFromTheTemplate);
        }

        private static void LeaveAnOldDatabase()
        {
            SqliteHelper.GetDataSource();
            Scalar("UPDATE SystemConfig SET [Value] = 'old' WHERE Code = 'dbVersion'; INSERT INTO Account (LoginName) VALUES ('left over')");
            Assert.Throws<InvalidDatabaseVersionException>(() => SqliteHelper.CheckDatabaseVersion());
        }

        [Fact]
        public void DatabaseOfAnotherVersionIsDeletedAndMadeAnew()
        {
            program.Run(LeaveAnOldDatabase);
            program.Restart();

            program.Run(CreatedFromTheTemplate);
        }
    }
}
