using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Https;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Punchline.Tests.SearchEngine;
using Xunit;

namespace Ralnotro.Punchline.Tests.Feature
{
    /// <summary>
    /// The update check: the server's version against the installed Version.APP_ID (GsDj1.0.0.0);
    /// then the updater's download of the executable it offers.
    /// </summary>
    public class AutoUpdateManagerTests : IClassFixture<ApiStandIn>
    {
        private readonly ApiStandIn server;

        public AutoUpdateManagerTests(ApiStandIn server)
        {
            this.server = server;
        }

        [Fact]
        public void ServerOfferingANewerVersionIsAnUpdateWhoseExecutableDownloadsResumed()
        {
            server.Run(AskTheServer);
        }

        private static void AskTheServer()
        {
            // The UI signs the account in first; the check uses its cached token.
            var account = ApiStandIn.SignedInAccount();

            AppInfo info = AutoUpdateManager.GetUpdateInfo(account.Key, CancellationToken.None);

            Assert.Equal("GsDj1.0.0.10", info.AppID);
            Assert.EndsWith("/update/", info.Url);
            Assert.True(AutoUpdateManager.CheckUpdate(info));

            // The updater is started with info.Url and info.AppID and downloads "{Url}{AppID}.exe"
            // (AutoUpdateUtility) with the client DownloadUpdateExeViewModel uses, here resuming a
            // partial file.
            string dataFolder = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            byte[] expected = File.ReadAllBytes(Path.Combine(dataFolder, "setup.exe"));
            string target = Path.Combine(dataFolder, "downloaded.exe");
            File.WriteAllBytes(target, expected.Take(30000).ToArray());
            DownloadEventArgs completed = null;
            var done = new ManualResetEvent(false);
            var client = new BreakpointContinousDownloadClient();
            client.DownloadCompeleted += (sender, e) => { completed = e; done.Set(); };

            client.DownloadAsync(info.Url + info.AppID + ".exe", target, null);

            Assert.True(done.WaitOne(10000));
            Assert.Null(completed.Error);
            Assert.Equal(expected, File.ReadAllBytes(target));
        }

        [Fact]
        public void OnlyAHigherVersionIsAnUpdateAndAMalformedOneIsRejected()
        {
            Assert.False(AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.0.0.0" }));
            Assert.False(AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj0.9.99.99999" }));
            Assert.True(AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.1.0.0" }));
            Assert.False(AutoUpdateManager.CheckUpdate(new AppInfo()));
            Assert.Throws<InvalidCastException>(() => AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.0.1" }));
            Assert.Throws<InvalidCastException>(() => AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.0.x.0" }));
        }
    }
}
