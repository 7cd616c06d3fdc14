/*
 * Tests the update decision. AppID strings carry a "GsDj" prefix followed by a four-part version,
 * and CheckUpdate compares that version with the installed one. The first test runs against the
 * shared ApiStandIn fixture, using a signed-in account's token to fetch update info. The second
 * feeds hand-made AppInfo values straight to CheckUpdate.
 */
using System;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Punchline.Tests.SearchEngine;
using Xunit;

namespace Ralnotro.Punchline.Tests.Feature
{
    /// <summary>
    /// The update check: the server's version against the installed Version.APP_ID (GsDj1.0.0.0).
    /// </summary>
    public class AutoUpdateManagerTests : IClassFixture<ApiStandIn>
    {
        private readonly ApiStandIn server;

        public AutoUpdateManagerTests(ApiStandIn server)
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
            // The UI signs the account in first; the check uses its cached token. At start
            // UpdateManager signs in a stored account with its saved password.
            var account = ApiStandIn.SignedInAccount();
            // Single requires exactly one account with a saved password; its sign-in must succeed
            // before GetUpdateInfo, which relies on the cached token.
            Assert.True(AccessTokenManager.CheckAuth(new AccontEntityGlobalProvider().GetAllAccount().Single(p => p.IsSavePassword), CancellationToken.None));

            AppInfo info = AutoUpdateManager.GetUpdateInfo(account.Key, CancellationToken.None);

            Assert.Equal("GsDj1.0.0.10", info.AppID);
            Assert.EndsWith("/update/", info.Url);
            Assert.True(AutoUpdateManager.CheckUpdate(info));
        }

        [Fact]
        public void OnlyAHigherVersionIsAnUpdateAndAMalformedOneIsRejected()
        {
            // An equal version is no update, while a higher second part (1.1 over 1.0) is.
            Assert.False(AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.0.0.0" }));
            Assert.True(AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.1.0.0" }));
            // A null AppID yields false instead of throwing.
            Assert.False(AutoUpdateManager.CheckUpdate(new AppInfo()));
            // Three parts, or a part that is not a number, throws InvalidCastException rather than
            // returning false.
            Assert.Throws<InvalidCastException>(() => AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.0.1" }));
            Assert.Throws<InvalidCastException>(() => AutoUpdateManager.CheckUpdate(new AppInfo { AppID = "GsDj1.0.x.0" }));
        }
    }
}
