/*
 * Builds the download addresses for the update program and its log by appending the AppID and a
 * fixed extension to AppInfo.Url. No separator is inserted, so with a Url ending in a slash and
 * AppID "42", the program address ends in "/42.exe" and the log address in "/42.txt".
 */
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     自动更新地址：更新程序与更新日志都在更新服务地址（AppInfo.Url）下，以版本号（AppInfo.AppID）命名
    /// </summary>
    public static class AutoUpdateUtility
    {
        #region Fields

        /// <summary>
        ///     {0} 为 AppInfo.Url，{1} 为 AppInfo.AppID
        /// </summary>
        private const string UpdateExeUrlFormat = "{0}{1}.exe";

        /// <summary>
        ///     {0} 为 AppInfo.Url，{1} 为 AppInfo.AppID
        /// </summary>
        private const string UpdateLogUrlFormat = "{0}{1}.txt";

        #endregion Fields

        #region Methods

        /// <summary>
        ///     获取更新程序的下载地址
        /// </summary>
        public static string GetUpdateExeUrl(AppInfo appInfo)
        {
            return GetUrl(appInfo, AutoUpdateInfoType.UpdateExe);
        }

        /// <summary>
        ///     获取更新日志的地址
        /// </summary>
        public static string GetUpdateLogUrl(AppInfo appInfo)
        {
            return GetUrl(appInfo, AutoUpdateInfoType.UpdateLog);
        }

        private static string GetUrl(AppInfo appInfo, AutoUpdateInfoType type)
        {
            // Any type other than UpdateExe falls through to the log format.
            string format = type == AutoUpdateInfoType.UpdateExe ? UpdateExeUrlFormat : UpdateLogUrlFormat;
            return string.Format(format, appInfo.Url, appInfo.AppID);
        }

        #endregion Methods
    }
}
