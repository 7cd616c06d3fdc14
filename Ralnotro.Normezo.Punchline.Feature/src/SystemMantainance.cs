using System.IO;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public class SystemMantainance
    {
        /// <summary>
        /// The database file sits at a fixed location under the "db" folder of the application's
        /// data path, and both export and import work against it.
        /// </summary>
        private static readonly string SYSTEM_DB_NAME = Ralnotro.Lannemex.Punchline.DataAccess.SqliteHelper.GetDataSource();

        public void Export(string targetFileFullName)
        {
            if (File.Exists(targetFileFullName))
            {
                File.Delete(targetFileFullName);
            }
            File.Copy(SYSTEM_DB_NAME, targetFileFullName);
        }

        /// <summary>
        /// The version check runs before anything touches the live database, so a rejected source
        /// file leaves the current database as it was.
        /// </summary>
        public void Import(string sourceFillFullName)
        {
            try
            {
                DatabaseUpdater.CheckDatabaseVersion(sourceFillFullName, null);
            }
            catch (InvalidDatabaseVersionException)
            {
                // A version mismatch is rethrown unchanged so that callers can tell it apart from
                // an unreadable file.
                throw;
            }
            catch 
            {
                // Any other failure while reading the source is reported as an invalid or damaged
                // file, and the original exception is not kept.
                throw new InvalidDatabaseFileException(string.Format("Cannot read database file {0}, it might be format error or damaged", sourceFillFullName));
            }

            // The source is first copied beside the live database, so a failed copy leaves the
            // current database in place. The existing database is then deleted because File.Move
            // throws when the target exists.
            string tempDbName = SYSTEM_DB_NAME + ".tmp";
            File.Copy(sourceFillFullName, tempDbName, true);

            if (File.Exists(SYSTEM_DB_NAME))
            {
                File.Delete(SYSTEM_DB_NAME);
            }

            File.Move(tempDbName, SYSTEM_DB_NAME);
        }
    }
}
