/*
 * Asks the update service for the newest app ID and download URL under the account's access token,
 * then decides whether an update applies by turning the running and the offered app IDs into
 * numeric version codes and comparing them.
 */
namespace Ralnotro.Normezo.Punchline.Feature
{
    using Ralnotro.Lannemex.Punchline.EntitySynchronization;
    using Ralnotro.Lannemex.Punchline.Json;
    using Ralnotro.Lannemex.Punchline.SearchEngine;

    using System;
    using System.Threading;

    using Enviroment = Ralnotro.Lannemex.Punchline.Enviroment;

    public class AutoUpdateManager
    {
        public static AppInfo GetUpdateInfo(int accountKey, CancellationToken cancelToken)
        {
            var token = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            var appservice = new AppService();
            var jo = appservice.CheckUpdate(token.ApiKey, token.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
            var app = new AppInfo { AppID = jo.GetString("appid"), Url = jo.GetString("url") };
            return app;
        }

        public static bool CheckUpdate(AppInfo info)
        {
            if (info == null || info.AppID == null)
            {
                return false;
            }

            long curversion = HexVersionCodeGenereter.Generate(Enviroment.Version.APP_ID.Replace("GsDj", ""));
            long newVersion = HexVersionCodeGenereter.Generate(info.AppID.Replace("GsDj", ""));

            return curversion < newVersion;
        }
    }
}
