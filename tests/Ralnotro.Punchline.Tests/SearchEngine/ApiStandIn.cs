using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.Lannemex.Punchline.SearchEngine;

namespace Ralnotro.Punchline.Tests.SearchEngine
{
    /// <summary>
    /// The API stand-in on 127.0.0.1 at a free port, loaded from a data file in a temp folder, and
    /// an AppDomain whose configuration (appSettings ApiBaseUrl, AuthBaseUrl, AccessTokenBaseUrl,
    /// CaptchaUrlTemplate) points 015 at it; Connect gives a client running in that domain.
    /// </summary>
    public sealed class ApiStandIn : IDisposable
    {
        public const string Data = @"{ ""accounts"": [
  { ""uid"": 1001, ""userName"": ""alice"", ""password"": ""pw-alice"", ""budget"": ""500"", ""quota"": 1000, ""excludeIp"": [],
    ""campaigns"": [
      { ""id"": 2001, ""name"": ""Flowers"", ""budget"": ""200"", ""status"": ""enable"", ""startDate"": ""2024-01-01"", ""endDate"": ""2030-12-31"",
        ""groups"": [
          { ""id"": 3001, ""name"": ""Roses"", ""price"": ""1.50"", ""status"": ""enable"", ""updateTime"": ""2024-03-01 10:00:00"",
            ""keywords"": [ { ""id"": 4001, ""word"": ""rose"", ""matchType"": ""exact"", ""price"": ""1.20"", ""status"": ""enable"" } ] },
          { ""id"": 3002, ""name"": ""Tulips"", ""price"": ""1.00"", ""status"": ""pause"", ""updateTime"": ""2023-01-01 10:00:00"" } ] },
      { ""id"": 2002, ""name"": ""Plants"", ""status"": ""pause"", ""startDate"": ""2024-01-01"", ""endDate"": ""2030-12-31"" } ] },
  { ""uid"": 1002, ""userName"": ""bob"", ""password"": ""pw-bob"", ""quota"": 2,
    ""campaigns"": [ { ""id"": 2101, ""name"": ""Bob's"", ""status"": ""enable"", ""startDate"": ""2024-01-01"", ""endDate"": ""2030-12-31"" } ] } ] }";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "ApiStandIn" + Guid.NewGuid().ToString("N"));
        private readonly AppDomain domain;

        public ApiStandIn()
        {
            Directory.CreateDirectory(folder);
            string dataFile = Path.Combine(folder, "data.json");
            File.WriteAllText(dataFile, Data);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new global::ApiServer.ApiServer(dataFile);
            Server.Start(port);

            string config = Path.Combine(folder, "client.config");
            File.WriteAllText(config, string.Format(@"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration><appSettings>
  <add key=""ApiBaseUrl"" value=""{0}/1.0"" />
  <add key=""AuthBaseUrl"" value=""{0}/oauth2/authorize"" />
  <add key=""AccessTokenBaseUrl"" value=""{0}/oauth2/access_token"" />
  <add key=""CaptchaUrlTemplate"" value=""{0}/image.php?app=i360&amp;r={{0}}"" />
</appSettings></configuration>", Server.BaseAddress));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            domain = AppDomain.CreateDomain("SearchEngineClient", null, setup);
        }

        public global::ApiServer.ApiServer Server { get; private set; }

        public Client Connect()
        {
            return (Client)domain.CreateInstanceAndUnwrap(typeof(Client).Assembly.FullName, typeof(Client).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            Server.Stop();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Makes 015's calls the way 009 does, in the configured AppDomain. Errors raised through Failed
    /// are collected as "code|description"; an exception comes back as InvalidOperationException
    /// with "TypeName: message".
    /// </summary>
    public class Client : MarshalByRefObject
    {
        private readonly List<string> errors = new List<string>();
        private AccessTokenInfo token;

        public Client()
        {
            // Under Mono, once System.Web is in use the appSettings of a second AppDomain read as
            // empty, so the addresses are read before the first call.
            RuntimeHelpers.RunClassConstructor(typeof(ServiceBase).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(UrlResource).TypeHandle);
        }

        private ServiceBase lastService;

        public long? RemainedQuota
        {
            get { return lastService.RemainedQuota; }
        }

        public string[] TakeErrors()
        {
            var result = errors.ToArray();
            errors.Clear();
            return result;
        }

        public void SignIn(string userName, string password)
        {
            Guard(() => token = Security.GetAccessToken("YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET", userName, password, CancellationToken.None));
        }

        public bool HasCachedAccessToken(string userName)
        {
            return Security.HasCachedAccessToken(userName);
        }

        public long[] CampaignIds()
        {
            return Guard(() => Service<AccountService>().GetCampaignIDList(token.ApiKey, token.AccessToken, Ticks, CancellationToken.None).ToArray());
        }

        public long[] GroupIds(long campaignId, DateTime? fromTime)
        {
            return Guard(() => Service<AdGroupService>().GetIDList(campaignId, token.ApiKey, token.AccessToken, Ticks, CancellationToken.None, fromTime: fromTime).ToArray());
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
            Guard(() => { Service<AccountService>().UpdateBudget(budget, token.ApiKey, token.AccessToken, Ticks, CancellationToken.None); return 0; });
        }

        public void UpdateExcludeIP(string excludeIp)
        {
            Guard(() => { Service<AccountService>().UpdateExcludeIP(excludeIp, token.ApiKey, token.AccessToken, Ticks, CancellationToken.None); return 0; });
        }

        public string AccountInfo()
        {
            return Guard(() => Service<AccountService>().Get(token.ApiKey, token.AccessToken, Ticks, CancellationToken.None).ToString());
        }

        public string ExcludeIP()
        {
            return Guard(() => Service<AccountService>().GetExcludeIP(token.ApiKey, token.AccessToken, Ticks, CancellationToken.None).ToString());
        }

        private static string Ticks
        {
            get { return DateTime.Now.Ticks.ToString(); }
        }

        private T Service<T>() where T : ServiceBase, new()
        {
            var service = new T();
            service.Failed += (sender, e) => errors.AddRange(e.Errors.Select(p => (int)p.Code + "|" + p.Description));
            lastService = service;
            return service;
        }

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
