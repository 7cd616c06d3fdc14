using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Punchline.Tests.DataAccess;
using Xunit;

namespace Ralnotro.Punchline.Tests.Feature
{
    /// <summary>
    /// A data folder and the API stand-in (127.0.0.1, free port) whose update record names a newer
    /// version; the program's domain is configured for both.
    /// </summary>
    public sealed class UpdateStandIn : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "punchline-update-" + Guid.NewGuid().ToString("N"));
        private readonly AppDomain domain;

        public global::ApiServer.ApiServer Server { get; private set; }

        public UpdateStandIn()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "data.json"), @"{ ""update"": { ""appid"": ""GsDj1.0.0.10"" },
  ""accounts"": [ { ""uid"": 1001, ""userName"": ""alice"", ""password"": ""pw-alice"", ""campaigns"": [] } ] }");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new global::ApiServer.ApiServer(Path.Combine(folder, "data.json"));
            Server.Start(port);
            string configFile = Path.Combine(folder, "program.exe.config");
            File.WriteAllText(configFile, string.Format(@"<configuration><appSettings>
  <add key=""ApiBaseUrl"" value=""{0}/1.0"" />
  <add key=""AuthBaseUrl"" value=""{0}/oauth2/authorize"" />
  <add key=""AccessTokenBaseUrl"" value=""{0}/oauth2/access_token"" />
  <add key=""BaseDataPath"" value=""{1}"" />
</appSettings></configuration>", Server.BaseAddress, folder));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            domain = AppDomain.CreateDomain("update-" + Path.GetFileName(folder), null, setup);
            domain.DoCallBack(Initialize);
        }

        private static void Initialize()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EntityProviderFactory.Initialize();
            // Under Mono the first HttpUtility call would replace this domain's appSettings with the
            // web configuration's unless an encoder is set first.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
        }

        public void Run(Action body)
        {
            var runner = (DatabaseDomain.Runner)domain.CreateInstanceAndUnwrap(typeof(DatabaseDomain.Runner).Assembly.FullName, typeof(DatabaseDomain.Runner).FullName);
            string error = runner.Run(body);
            Assert.True(error == null, error);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            Server.Stop();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// The update check: the server's version against the installed Version.APP_ID (GsDj1.0.0.0).
    /// </summary>
    public class AutoUpdateManagerTests : IClassFixture<UpdateStandIn>
    {
        private readonly UpdateStandIn server;

        public AutoUpdateManagerTests(UpdateStandIn server)
        {
            this.server = server;
        }

        [Fact]
        public void ServerOfferingANewerVersionIsAnUpdate()
        {
            server.Run(AskTheServer);
        }

        private static void AskTheServer()
        {
            // The UI signs the account in first; the check uses its cached token.
            var account = new Account { LoginName = "alice", DisplayName = "alice", Password = "pw-alice", IsSavePassword = true };
            EntityProviderFactory.GetEntityProvider(EntityType.Account).Add(new List<IEntity> { account }, CancellationToken.None);
            Assert.True(AccessTokenManager.CheckAuth("alice", "pw-alice", CancellationToken.None));

            AppInfo info = AutoUpdateManager.GetUpdateInfo(account.Key, CancellationToken.None);

            Assert.Equal("GsDj1.0.0.10", info.AppID);
            Assert.EndsWith("/update/", info.Url);
            Assert.True(AutoUpdateManager.CheckUpdate(info));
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
