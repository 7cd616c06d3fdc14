/*
 * Sets up an isolated data domain whose URL settings point at a local ApiServer seeded from the
 * JSON in Data, and provides Client, a cross-domain object that makes the service calls inside
 * that domain. The constructor picks one port, puts it into the four URL settings, writes the seed
 * to data.json in the domain folder, starts the server and then runs Initialize inside the domain.
 * Client keeps the token from SignIn and collects the errors raised by each service it builds, so
 * a test must sign in before any other call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Punchline.Tests.DataAccess;

namespace Ralnotro.Punchline.Tests.SearchEngine
{
    /// <summary>
    /// A data folder (DatabaseDomain) with the API stand-in on 127.0.0.1 at a free port, loaded from
    /// Data; the domain's appSettings (ApiBaseUrl, AuthBaseUrl,
    /// AccessTokenBaseUrl, CaptchaUrlTemplate) point 015 at it. The stand-in stays in the test's
    /// own domain: under Mono, System.Web loaded by a listener in the client's domain hides that
    /// domain's appSettings.
    /// </summary>
    public sealed class ApiStandIn : DatabaseDomain
    {
        /// <summary>
        /// Seed store for the server; the tests rely on alice's budget "500", her campaign named
        /// "Flowers", her group 3001 that already holds the exact keyword "rose", and bob's quota
        /// of 2 with his single campaign 2101.
        /// </summary>
        public const string Data = @"{ ""update"": { ""appid"": ""GsDj1.0.0.10"" },
  ""accounts"": [
  { ""uid"": 1001, ""userName"": ""alice"", ""password"": ""pw-alice"", ""balance"": ""3000.00"", ""budget"": ""500"", ""quota"": 5000, ""allowDomain"": ""example.com"",
    ""campaigns"": [
      { ""id"": 2001, ""name"": ""Flowers"", ""budget"": ""200"", ""region"": ""[]"", ""schedule"": ""null"", ""startDate"": ""2024-01-01"", ""endDate"": ""2030-12-31"", ""status"": ""enable"",
        ""groups"": [
          { ""id"": 3001, ""name"": ""Roses"", ""price"": ""1.50"", ""negativeWords"": ""cheap rose"", ""exactNegativeWords"": ""free rose"", ""status"": ""enable"",
            ""keywords"": [ { ""id"": 4001, ""word"": ""rose"", ""matchType"": ""exact"", ""price"": ""1.20"", ""destinationUrl"": ""http://www.example.com/rose"", ""status"": ""enable"" },
                           { ""id"": 4002, ""word"": ""red rose"", ""matchType"": ""phrase"", ""price"": ""2.00"", ""destinationUrl"": ""http://www.example.com/rose"", ""status"": ""pause"" } ],
            ""creatives"": [ { ""id"": 5001, ""title"": ""Roses today"", ""description1"": ""Fresh roses"", ""description2"": ""Free card"", ""destinationUrl"": ""http://www.example.com/rose"", ""displayUrl"": ""www.example.com"", ""status"": ""enable"" } ] } ] },
      { ""id"": 2002, ""name"": ""Plants"", ""budget"": ""100"", ""region"": ""[]"", ""schedule"": ""null"", ""startDate"": ""2024-02-01"", ""endDate"": ""2030-12-31"", ""status"": ""pause"",
        ""groups"": [
          { ""id"": 3002, ""name"": ""Office"", ""price"": ""0.80"", ""status"": ""pause"", ""updateTime"": ""2023-01-01 10:00:00"",
            ""keywords"": [ { ""id"": 4003, ""word"": ""office plant"", ""matchType"": ""broad"", ""price"": ""0.90"", ""destinationUrl"": ""http://www.example.com/plant"", ""status"": ""enable"" } ],
            ""creatives"": [ { ""id"": 5002, ""title"": ""Office plants"", ""description1"": ""Monthly care"", ""destinationUrl"": ""http://www.example.com/plant"", ""displayUrl"": ""www.example.com"", ""status"": ""reject"" } ] } ] } ] },
  { ""uid"": 1002, ""userName"": ""bob"", ""password"": ""pw-bob"", ""quota"": 2,
    ""campaigns"": [ { ""id"": 2101, ""name"": ""Bob's"", ""status"": ""enable"", ""startDate"": ""2024-01-01"", ""endDate"": ""2030-12-31"" } ] } ] }";

        /// <summary>
        /// Public so tests can read the server's store directly through Server.Find and check what
        /// a call changed.
        /// </summary>
        public global::ApiServer.ApiServer Server { get; private set; }

        /// <summary>
        /// Takes a free port once and hands it to the private constructor, so the settings and the
        /// listener use the same number.
        /// </summary>
        public ApiStandIn() : this(Https.LocalHttpServer.FreePort())
        {
        }

        private ApiStandIn(int port) : base(
            "ApiBaseUrl", "http://127.0.0.1:" + port + "/1.0",
            "AuthBaseUrl", "http://127.0.0.1:" + port + "/oauth2/authorize",
            "AccessTokenBaseUrl", "http://127.0.0.1:" + port + "/oauth2/access_token",
            "CaptchaUrlTemplate", "http://127.0.0.1:" + port + "/image.php?r={0}")
        {
            string dataFile = Path.Combine(Folder, "data.json");
            File.WriteAllText(dataFile, Data);
            // The server is created and started before Initialize runs, so the listener is up
            // before any code in the domain can call it.
            Server = new global::ApiServer.ApiServer(dataFile);
            Server.Start(port);
            // Runs in the constructor so the encoder is set before any test code in the domain
            // touches HttpUtility.
            Run(Initialize);
        }

        private static void Initialize()
        {
            // Under Mono the first HttpUtility call looks up its encoder in the web configuration,
            // which then replaces this domain's appSettings; giving it the default encoder first
            // keeps the program's settings readable.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
        }

        public override void Dispose()
        {
            base.Dispose();
            Server.Stop();
        }

        /// <summary>Inside the domain: alice added as the UI adds her, signed in (token cached) as the UI does first.</summary>
        public static Account SignedInAccount()
        {
            var account = new Account { LoginName = "alice", DisplayName = "alice", Password = "pw-alice", IsSavePassword = true };
            EntityProviderFactory.GetEntityProvider(EntityType.Account).Add(new List<IEntity> { account }, Store.None);
            // A false result means the credentials were refused; throwing stops a test from going
            // on with an account that has no token.
            if (!AccessTokenManager.CheckAuth("alice", "pw-alice", Store.None)) throw new InvalidOperationException("sign-in refused");
            return account;
        }
    }

    /// <summary>
    /// Makes 015's calls the way 009 does, in the stand-in's domain (ApiStandIn.Create). Errors raised through Failed
    /// are collected as "code|description"; an exception comes back as InvalidOperationException
    /// with "TypeName: message".
    /// </summary>
    public class Client : MarshalByRefObject
    {
        /// <summary>
        /// Filled by every service's Failed handler and emptied only by TakeErrors, so errors from
        /// several calls pile up until they are taken.
        /// </summary>
        private readonly List<string> errors = new List<string>();
        /// <summary>
        /// Null until a SignIn succeeds, and every service call reads ApiKey and AccessToken from
        /// it. A failed SignIn keeps the earlier token because the assignment happens inside the
        /// guarded call.
        /// </summary>
        private AccessTokenInfo token;

        /// <summary>
        /// Holds the service of the most recent call, so RemainedQuota reports what that call's
        /// response left; it is unset until the first call.
        /// </summary>
        private ServiceBase lastService;

        public long? RemainedQuota
        {
            get { return lastService.RemainedQuota; }
        }

        public string[] TakeErrors()
        {
            // Copies before clearing, so the returned array survives the clear and each take sees
            // only the errors since the previous take.
            var result = errors.ToArray();
            errors.Clear();
            return result;
        }

        public void SignIn(string userName, string password)
        {
            // A refused password comes back as an AuthorizationException, wrapped by Guard.
            Guard(() => token = Security.GetAccessToken("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET", userName, password, CancellationToken.None));
        }

        public bool HasCachedAccessToken(string userName)
        {
            return Security.HasCachedAccessToken(userName);
        }

        public long[] CampaignIds()
        {
            // Each call builds a new service through Service<T>, so each Failed handler is
            // attached to exactly one instance.
            return Guard(() => Service<AccountService>().GetCampaignIDList(token.ApiKey, token.AccessToken, Ticks, CancellationToken.None).ToArray());
        }

        public string GetKeywords(long[] ids)
        {
            return Guard(() => Service<KeywordService>().Get(ids.ToList(), token.ApiKey, token.AccessToken, Ticks, CancellationToken.None).ToString());
        }

        public long AddCampaign(string json)
        {
            return Guard(() => Service<CampaignService>().Add(JsonObject.Parse(json), token.ApiKey, token.AccessToken, Ticks, CancellationToken.None));
        }

        public long[] AddKeywords(long groupId, string json)
        {
            return Guard(() => Service<KeywordService>().Add(groupId, JsonObject.Parse(json), token.ApiKey, token.AccessToken, Ticks, CancellationToken.None).ToArray());
        }

        public long EditKeyword(string json)
        {
            return Guard(() => Service<KeywordService>().Edit(JsonObject.Parse(json), token.ApiKey, token.AccessToken, Ticks, CancellationToken.None));
        }

        public int RemoveKeywords(long[] ids)
        {
            return Guard(() => Service<KeywordService>().RemoveList(ids, token.ApiKey, token.AccessToken, Ticks, CancellationToken.None));
        }

        public void UpdateBudget(double budget)
        {
            // Guard needs a result, so the lambda returns 0, which is discarded.
            Guard(() => { Service<AccountService>().UpdateBudget(budget, token.ApiKey, token.AccessToken, Ticks, CancellationToken.None); return 0; });
        }

        public string AccountInfo()
        {
            return Guard(() => Service<AccountService>().Get(token.ApiKey, token.AccessToken, Ticks, CancellationToken.None).ToString());
        }

        private static string Ticks
        {
            // Local time in 100-nanosecond ticks, so each call sends a fresh value.
            get { return DateTime.Now.Ticks.ToString(); }
        }

        private T Service<T>() where T : ServiceBase, new()
        {
            var service = new T();
            // Each error becomes its numeric code and its description joined by '|', for example
            // "30301|...", which is the prefix the tests match.
            service.Failed += (sender, e) => errors.AddRange(e.Errors.Select(p => (int)p.Code + "|" + p.Description));
            lastService = service;
            return service;
        }

        /// <summary>
        /// Callers across the domain boundary only ever see InvalidOperationException. The original
        /// type survives as the message prefix, for example "QuotaNotEnoughException: ...", which
        /// the tests check with StartsWith.
        /// </summary>
        private static T Guard<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
