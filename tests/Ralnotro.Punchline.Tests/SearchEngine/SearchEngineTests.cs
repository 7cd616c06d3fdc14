using System;
using System.Net;
using System.Text;
using System.Threading;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.Https;
using Ralnotro.Lannemex.Punchline.Json;
using Xunit;

namespace Ralnotro.Punchline.Tests.SearchEngine
{
    /// <summary>
    /// 015's services against the API stand-in, signed in as the accounts of ApiStandIn.Data.
    /// </summary>
    public class SearchEngineTests : IClassFixture<ApiStandIn>
    {
        /// <summary>
        /// The xUnit class fixture is shared by every test in this class, so store changes made by
        /// one test are visible to the later ones.
        /// </summary>
        private readonly ApiStandIn standIn;

        public SearchEngineTests(ApiStandIn standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Leaves the client holding the account's token; a refused sign-in throws here.
        /// </summary>
        private Client SignedIn(string userName, string password)
        {
            var client = standIn.Create<Client>();
            client.SignIn(userName, password);
            return client;
        }

        [Fact]
        public void SignIn_RightPasswordCachesToken_WrongPasswordIsRefused()
        {
            var client = standIn.Create<Client>();
            client.SignIn("alice", "pw-alice");
            Assert.True(client.HasCachedAccessToken("alice"));

            // The refused sign-in throws without replacing the client's alice token, and it must
            // not cache a token for bob.
            var ex = Assert.Throws<InvalidOperationException>(() => client.SignIn("bob", "wrong"));
            Assert.StartsWith("AuthorizationException", ex.Message);
            Assert.False(client.HasCachedAccessToken("bob"));

            standIn.Run(SignInInTheBrowser);
        }

        /// <summary>Inside the domain: the authorization dialog's browser lands on the page it watches for, and its code is taken.</summary>
        private static void SignInInTheBrowser()
        {
            byte[] form = Encoding.UTF8.GetBytes("username=alice&password=pw-alice");
            // POSTs alice's credentials to the authorization URL; page.ResponseUri is the address
            // the response finally came from.
            using (HttpWebResponse page = Http.Req(AccessTokenManager.GetAuthUrl(), "POST", form, 60, null, new ManualResetEvent(false), "application/x-www-form-urlencoded"))
            {
                Assert.Contains(AccessTokenManager.AUTH_SUCCEED_URL, page.ResponseUri.AbsoluteUri);
                // The code query parameter of that final address completes the authorization.
                AccessTokenManager.CompleteAuthorization(System.Web.HttpUtility.ParseQueryString(page.ResponseUri.Query)["code"], CancellationToken.None);
            }
        }

        [Fact]
        public void Keyword_AddedEditedAndDeleted_InTheServerStore()
        {
            var client = SignedIn("alice", "pw-alice");

            // Keywords are grouped by match type; the single phrase entry yields exactly one id.
            long[] ids = client.AddKeywords(3001, "{\"groupId\":3001,\"keywords\":{\"phrase\":[{\"word\":\"pink rose\",\"price\":2,\"url\":\"http://www.example.com/r\"}]}}");
            long id = Assert.Single(ids);
            Assert.Equal("pink rose", standIn.Server.Find("keyword", id)["word"]);

            Assert.Equal(id, client.EditKeyword("{\"id\":" + id + ",\"status\":\"pause\",\"price\":3}"));
            var keyword = JsonObject.Parse(client.GetKeywords(new[] { id })).GetArray("keywordList").GetObject(0);
            Assert.Equal("pause", keyword.GetString("status"));
            // The price comes back as the string "3" although the edit sent the number 3.
            Assert.Equal("3", keyword.GetString("price"));

            Assert.Equal(1, client.RemoveKeywords(new[] { id }));
            // After removal the server store no longer holds the id.
            Assert.Null(standIn.Server.Find("keyword", id));
            Assert.Empty(client.TakeErrors());
        }

        [Fact]
        public void RejectedItems_ReportTheirFailuresThroughFailed()
        {
            var client = SignedIn("alice", "pw-alice");

            // alice already has a campaign named Flowers (2001), so the add returns 0 and reports
            // one 30301 error.
            Assert.Equal(0, client.AddCampaign("{\"id\":0,\"name\":\"Flowers\",\"status\":\"enable\"}"));
            string error = Assert.Single(client.TakeErrors());
            Assert.StartsWith("30301|", error);

            // The first exact keyword, "rose", already exists in group 3001 as 4001, so its id is
            // 0 and its error names index 0; "white rose" still gets a new id.
            long[] ids = client.AddKeywords(3001, "{\"groupId\":3001,\"keywords\":{\"exact\":[{\"word\":\"rose\",\"price\":1},{\"word\":\"white rose\",\"price\":1}]}}");
            Assert.Equal(0, ids[0]);
            Assert.NotEqual(0, ids[1]);
            Assert.StartsWith("60304|_param.keywords.exact.0", Assert.Single(client.TakeErrors()));

            // A refused call answers with a code of its own, the account's budget stays.
            client.UpdateBudget(-1);
            Assert.StartsWith("20302|", Assert.Single(client.TakeErrors()));
            Assert.Equal("500", JsonObject.Parse(client.AccountInfo()).GetString("budget"));
        }

        [Fact]
        public void Quota_IsReadFromTheResponseHeaders_UntilItRunsOut()
        {
            // bob's seeded quota is 2.
            var client = SignedIn("bob", "pw-bob");

            Assert.Equal(new long[] { 2101 }, client.CampaignIds());
            // Each call uses one unit of quota: 2 - 1 = 1 after this call, and 0 after the next.
            Assert.Equal(1, client.RemainedQuota);
            client.CampaignIds();
            Assert.Equal(0, client.RemainedQuota);

            // With 0 left the third call fails, and Guard passes the exception on as
            // InvalidOperationException with the type name first.
            var ex = Assert.Throws<InvalidOperationException>(() => client.CampaignIds());
            Assert.StartsWith("QuotaNotEnoughException", ex.Message);
        }
    }
}
