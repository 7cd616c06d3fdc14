using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Punchline.Tests.EntitySynchronization
{
    /// <summary>
    /// A fresh data folder and API stand-in (127.0.0.1, free port) per test class. The program reads
    /// its addresses and data folder once from its configuration, so the bodies run in an AppDomain
    /// configured for this class. The stand-in stays in the test's own domain: under Mono, System.Web
    /// loaded by a listener in the client's domain hides that domain's appSettings.
    /// </summary>
    public sealed class SyncStandIn : IDisposable
    {
        public const string Data = @"{ ""accounts"": [
  { ""uid"": 1001, ""userName"": ""alice"", ""password"": ""pw-alice"", ""balance"": ""3000.00"", ""budget"": ""500"", ""quota"": 5000, ""allowDomain"": ""example.com"",
    ""campaigns"": [
      { ""id"": 2001, ""name"": ""Flowers"", ""budget"": ""200"", ""region"": ""[]"", ""schedule"": ""null"", ""startDate"": ""2024-01-01"", ""endDate"": ""2030-12-31"", ""status"": ""enable"",
        ""groups"": [
          { ""id"": 3001, ""name"": ""Roses"", ""price"": ""1.50"", ""status"": ""enable"",
            ""keywords"": [ { ""id"": 4001, ""word"": ""rose"", ""matchType"": ""exact"", ""price"": ""1.20"", ""destinationUrl"": ""http://www.example.com/rose"", ""status"": ""enable"" },
                           { ""id"": 4002, ""word"": ""red rose"", ""matchType"": ""phrase"", ""price"": ""2.00"", ""destinationUrl"": ""http://www.example.com/rose"", ""status"": ""pause"" } ],
            ""creatives"": [ { ""id"": 5001, ""title"": ""Roses today"", ""description1"": ""Fresh roses"", ""description2"": ""Free card"", ""destinationUrl"": ""http://www.example.com/rose"", ""displayUrl"": ""www.example.com"", ""status"": ""enable"" } ] } ] },
      { ""id"": 2002, ""name"": ""Plants"", ""budget"": ""100"", ""region"": ""[]"", ""schedule"": ""null"", ""startDate"": ""2024-02-01"", ""endDate"": ""2030-12-31"", ""status"": ""pause"",
        ""groups"": [
          { ""id"": 3002, ""name"": ""Office"", ""price"": ""0.80"", ""status"": ""pause"",
            ""keywords"": [ { ""id"": 4003, ""word"": ""office plant"", ""matchType"": ""broad"", ""price"": ""0.90"", ""destinationUrl"": ""http://www.example.com/plant"", ""status"": ""enable"" } ],
            ""creatives"": [ { ""id"": 5002, ""title"": ""Office plants"", ""description1"": ""Monthly care"", ""destinationUrl"": ""http://www.example.com/plant"", ""displayUrl"": ""www.example.com"", ""status"": ""pause"" } ] } ] } ] } ] }";

        public const string Login = "alice";
        public const string Password = "pw-alice";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "punchline-sync-" + Guid.NewGuid().ToString("N"));
        private readonly AppDomain domain;
        private readonly Runner runner;

        public global::ApiServer.ApiServer Server { get; private set; }

        public SyncStandIn()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "data.json"), Data);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new global::ApiServer.ApiServer(Path.Combine(folder, "data.json"));
            Server.Start(port);
            string address = Server.BaseAddress;
            string configFile = Path.Combine(folder, "program.exe.config");
            File.WriteAllText(configFile, string.Format(@"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration><appSettings>
  <add key=""ApiBaseUrl"" value=""{0}/1.0"" />
  <add key=""AuthBaseUrl"" value=""{0}/oauth2/authorize"" />
  <add key=""AccessTokenBaseUrl"" value=""{0}/oauth2/access_token"" />
  <add key=""CaptchaUrlTemplate"" value=""{0}/image.php?r={{0}}"" />
  <add key=""BaseDataPath"" value=""{1}"" />
  <add key=""IsTest"" value=""true"" />
</appSettings></configuration>", address, folder));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            domain = AppDomain.CreateDomain("sync-" + Path.GetFileName(folder), null, setup);
            domain.DoCallBack(Initialize);
            runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
        }

        /// <summary>Runs a body in the class's domain; assertion failures come back as text.</summary>
        public class Runner : MarshalByRefObject
        {
            public string Run(Action body)
            {
                try
                {
                    body();
                    return null;
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
            }
        }

        private static void Initialize()
        {
            // The database template is copied from the working folder, as the program does at start.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EntityProviderFactory.Initialize();
            // Under Mono the first HttpUtility call looks up its encoder in the web configuration,
            // which then replaces this domain's appSettings; giving it the default encoder first
            // keeps the program's settings readable.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
        }

        public void Run(Action body)
        {
            string error = runner.Run(body);
            if (error != null)
            {
                throw new Xunit.Sdk.XunitException(error);
            }
        }

        /// <summary>A value a body left with Keep.</summary>
        public T Kept<T>(string name)
        {
            return (T)domain.GetData(name);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            Server.Stop();
            Directory.Delete(folder, true);
        }

        #region Helpers used inside the domain
        /// <summary>Leaves a value for the test to read with Kept.</summary>
        public static void Keep(string name, object value)
        {
            AppDomain.CurrentDomain.SetData(name, value);
        }

        public static readonly CancellationToken None = CancellationToken.None;

        /// <summary>The account as the UI adds it, signed in (token cached) as the UI does first.</summary>
        public static Account SignedInAccount()
        {
            var account = new Account { LoginName = Login, DisplayName = Login, Password = Password, IsSavePassword = true };
            EntityProviderFactory.GetEntityProvider(EntityType.Account).Add(new List<IEntity> { account }, None);
            if (!AccessTokenManager.CheckAuth(Login, Password, None)) throw new InvalidOperationException("sign-in refused");
            return account;
        }

        /// <summary>The stored rows of one type in an account (live table or another perspective).</summary>
        public static List<IEntity> Rows(EntityType type, int accountKey, string perspective = null)
        {
            int total;
            string typeName = EntityDataAccessCache.EntityTypeNames[type];
            string where = type == EntityType.Account ? "AND [Key] = " + accountKey : "AND [BelongedAccountKey] = " + accountKey;
            return DataAccessFactory.GetEntityDataAccess(type).Get(FieldMetadata.FieldsInTables[perspective ?? typeName].Select(p => p.FieldName),
                where, perspective ?? typeName, "[Key]", 0, int.MaxValue, out total, false, None);
        }

        public static T Row<T>(int accountKey, long id) where T : IEntity
        {
            return Rows(typeof(T) == typeof(Campaign) ? EntityType.Campaign : typeof(T) == typeof(AdGroup) ? EntityType.AdGroup : typeof(T) == typeof(Keyword) ? EntityType.Keyword : EntityType.Ad, accountKey)
                .OfType<T>().SingleOrDefault(p => p.ID == id);
        }
        #endregion
    }
}
