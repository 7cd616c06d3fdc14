#region

using System;
using System.Configuration;
using System.IO;

#endregion

namespace Ralnotro.Lannemex.Punchline.Enviroment
{
    /// <summary>
    /// 程序变量, read from the appSettings of the program's configuration on every use:
    /// BaseDataPath (the data folder, default %LOCALAPPDATA%\Ralnotro\Punchline; the db and import
    /// subfolders are made under it), IsTest, QueryLogEnabled and HttpLogEnabled (default false).
    /// </summary>
    public static class AppVariables
    {
        public static string BASE_DATA_PATH
        {
            get
            {
                string path = ConfigurationManager.AppSettings["BaseDataPath"];
                if (string.IsNullOrEmpty(path))
                {
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ralnotro", "Punchline");
                }
                return Environment.ExpandEnvironmentVariables(path);
            }
        }

        /// <summary>
        /// 测试模式: the downloaded account file is kept instead of deleted.
        /// </summary>
        public static bool IsTest
        {
            get { return GetBoolean("IsTest"); }
        }

        /// <summary>
        /// Every query is written to the "Query" log with its duration.
        /// </summary>
        public static bool QueryLogEnabled
        {
            get { return GetBoolean("QueryLogEnabled"); }
        }

        /// <summary>
        /// HttpLogger lines are also written to the "Http" log.
        /// </summary>
        public static bool HttpLogEnabled
        {
            get { return GetBoolean("HttpLogEnabled"); }
        }

        private static bool GetBoolean(string key)
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) && value;
        }
    }
}
