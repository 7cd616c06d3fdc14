using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.Https;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Punchline.Tests.DataAccess;
using Xunit;

namespace Ralnotro.Punchline.Tests.Updater
{
    /// <summary>
    /// The updater's job against the API stand-in: the server answers the check with the installed
    /// version (GsDj1.0.0.0, so no update) and serves the update executable under the address it
    /// gives, which the updater's download (BreakpointContinousDownloadClient, as
    /// DownloadUpdateExeViewModel uses it) resumes from a partial file.
    /// </summary>
    public class UpdateDownloadTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "punchline-updater-" + Guid.NewGuid().ToString("N"));
        private readonly global::ApiServer.ApiServer server;
        private readonly AppDomain domain;

        public UpdateDownloadTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "setup.exe"), Enumerable.Range(0, 100000).Select(i => (byte)(i % 251)).ToArray());
            File.WriteAllText(Path.Combine(folder, "data.json"), @"{ ""update"": { ""appid"": ""GsDj1.0.0.0"", ""exe"": ""setup.exe"" },
  ""accounts"": [ { ""uid"": 1001, ""userName"": ""alice"", ""password"": ""pw-alice"", ""campaigns"": [] } ] }");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new global::ApiServer.ApiServer(Path.Combine(folder, "data.json"));
            server.Start(port);
            string configFile = Path.Combine(folder, "program.exe.config");
            File.WriteAllText(configFile, string.Format(@"<configuration><appSettings>
  <add key=""ApiBaseUrl"" value=""{0}/1.0"" />
  <add key=""AuthBaseUrl"" value=""{0}/oauth2/authorize"" />
  <add key=""AccessTokenBaseUrl"" value=""{0}/oauth2/access_token"" />
  <add key=""BaseDataPath"" value=""{1}"" />
</appSettings></configuration>", server.BaseAddress, folder));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            domain = AppDomain.CreateDomain("updater-" + Path.GetFileName(folder), null, setup);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            server.Stop();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SameVersionIsNoUpdateAndTheServedExecutableDownloadsResumed()
        {
            var runner = (DatabaseDomain.Runner)domain.CreateInstanceAndUnwrap(typeof(DatabaseDomain.Runner).Assembly.FullName, typeof(DatabaseDomain.Runner).FullName);
            string error = runner.Run(CheckAndDownload);
            Assert.True(error == null, error);
        }

        private static void CheckAndDownload()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EntityProviderFactory.Initialize();
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            var account = new Account { LoginName = "alice", DisplayName = "alice", Password = "pw-alice", IsSavePassword = true };
            EntityProviderFactory.GetEntityProvider(EntityType.Account).Add(new List<IEntity> { account }, CancellationToken.None);
            Assert.True(AccessTokenManager.CheckAuth("alice", "pw-alice", CancellationToken.None));

            AppInfo info = AutoUpdateManager.GetUpdateInfo(account.Key, CancellationToken.None);
            Assert.False(AutoUpdateManager.CheckUpdate(info));

            // The updater is started with info.Url and info.AppID; AutoUpdateUtility's default
            // address of the executable is "{Url}{AppID}.exe".
            string exeUrl = string.Format("{0}{1}.exe", info.Url, info.AppID);
            string dataFolder = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            byte[] expected = File.ReadAllBytes(Path.Combine(dataFolder, "setup.exe"));
            string target = Path.Combine(dataFolder, "downloaded.exe");
            File.WriteAllBytes(target, expected.Take(30000).ToArray());
            DownloadEventArgs completed = null;
            var done = new ManualResetEvent(false);
            var client = new BreakpointContinousDownloadClient();
            client.DownloadCompeleted += (sender, e) => { completed = e; done.Set(); };

            client.DownloadAsync(exeUrl, target, null);

            Assert.True(done.WaitOne(10000));
            Assert.Null(completed.Error);
            Assert.Equal(expected, File.ReadAllBytes(target));
        }
    }
}
