namespace Ralnotro.Lannemex.Punchline.Enviroment
{
    /// <summary>
    /// 版本信息. APP_ID is the prefix "GsDj" and the version a.b.c.d, the form the update check
    /// compares (AutoUpdateManager, HexVersionCodeGenereter); DATABASE_VERSION must equal the
    /// dbVersion row of SystemConfig in the database template.
    /// </summary>
    public static class Version
    {
        public const string DATABASE_VERSION = "1.0";

        public const string FULL_VERSION_NUMBER = "1.0.0.0";

        public const string VERSION = "正式版";

        public const string APP_ID = "GsDj" + FULL_VERSION_NUMBER;
    }
}
