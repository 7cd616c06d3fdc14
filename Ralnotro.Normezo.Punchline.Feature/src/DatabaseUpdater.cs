/*
 * Static pass-throughs to SqliteHelper's database version check, for the default database or a
 * named file, with an optional expected version.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    using Ralnotro.Lannemex.Punchline.DataAccess;

    public class DatabaseUpdater
    {
        public static void CheckDatabaseVersion(string expectVersion = null)
        {
            SqliteHelper.CheckDatabaseVersion(expectVersion);
        }

        public static void CheckDatabaseVersion(string fileName, string expectVersion = null)
        {
            SqliteHelper.CheckDatabaseVersion(fileName, expectVersion);
        }
    }
}
