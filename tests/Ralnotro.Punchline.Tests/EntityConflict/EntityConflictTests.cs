/*
 * Stores ad groups as a download leaves a conflict: a locally edited row, a differing copy in
 * AdGroup_Conflict, and the live row marked Diff. Conflict counts are then checked at campaign and
 * account level. Both resolve options run in one call and the test checks what each leaves in the
 * live, backup and conflict tables. Store builds the rows and data.Run runs the scenario on the
 * shared DatabaseDomain fixture.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Punchline.Tests.DataAccess;
using Ralnotro.Punchline.Tests.EntityProvider;
using Xunit;

namespace Ralnotro.Punchline.Tests.EntityConflict
{
    public class EntityConflictTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain data;

        public EntityConflictTests(DatabaseDomain data)
        {
            this.data = data;
        }

        /// <summary>
        /// A synchronized ad group edited locally (price 2) whose server copy differs (price 9), as
        /// the download stores it: the server copy in AdGroup_Conflict and the live row marked.
        /// </summary>
        private static AdGroup Conflicting(Campaign campaign, string name, long id)
        {
            // The order matters: provider add, then MarkSynced, then an edit, so the price 2 edit
            // counts as a local update of a synchronized row.
            var adGroup = Store.AdGroup(campaign, name);
            Store.MarkSynced(adGroup, id);
            adGroup.Price = 2m;
            EntityProviderFactory.GetEntityProvider(EntityType.AdGroup).Edit(new List<IEntity> { adGroup }, Store.None);

            // The server copy is built from the stored row, so it shares that row's key and ID and
            // differs only in price.
            var server = (AdGroup)Store.Load(EntityType.AdGroup, adGroup.Key);
            server.Price = 9m;
            // The copy is written through the conflict data access into AdGroup_Conflict, with all
            // its columns except ConflictStatus.
            Store.InTransaction(t => DataAccessFactory.GetEntityConflictDataAccess(EntityType.AdGroup).Add(new List<IEntity> { server },
                FieldMetadata.FieldsInTables["AdGroup_Conflict"].Where(p => p.Name != "ConflictStatus").Select(p => p.FieldName).ToList(), Store.None, t));
            adGroup.ConflictStatus = ConflictStatusType.Diff;
            // Only the ConflictStatus column is written, so the local price of 2 is not touched by
            // this edit.
            EntityProviderFactory.GetEntityProvider(EntityType.AdGroup).Edit(new List<IEntity> { adGroup }, Store.None,
                FieldMetadata.FieldsInTables["AdGroup"].Where(p => p.Name == "ConflictStatus").Select(p => p.FieldName), false, false, false, false, false);
            return adGroup;
        }

        [Fact]
        public void AServerCopyDifferingFromALocalEditIsCountedAndEachOptionResolvesIt()
        {
            data.Run(DetectAndResolve);
        }

        private static void DetectAndResolve()
        {
            var account = Store.Account("conflict");
            var campaign = Store.Campaign(account, "c");
            // This campaign has no ad groups, so its check must come back false.
            var clean = Store.Campaign(account, "clean");
            var takeServer = Conflicting(campaign, "server", 501);
            var keepLocal = Conflicting(campaign, "local", 502);

            var campaignConflict = EntityConflictFactory.GetEntityConflict(EntityType.Campaign);
            var check = campaignConflict.CheckSubsetConflict(new[] { campaign.Key, clean.Key }, Store.None);
            Assert.True(check[campaign.Key]);
            Assert.False(check[clean.Key]);
            // Both conflicting groups sit under one campaign, so the count is 2 for that campaign
            // and also for the account above it.
            Assert.Equal(2, campaignConflict.CalculateSubsetConflict(new[] { campaign.Key }, Store.None)[campaign.Key][EntityType.AdGroup]);
            Assert.Equal(2, EntityConflictFactory.GetEntityConflict(EntityType.Account).CalculateSubsetConflict(new[] { account.Key }, Store.None)[account.Key][EntityType.AdGroup]);

            // One call resolves both groups, one option each, with scope Self limited to the
            // groups named.
            EntityConflictFactory.GetEntityConflict(EntityType.AdGroup).ResolveConflict(new Dictionary<ConflictResolveOption, IEnumerable<int>>
                {
                    { ConflictResolveOption.TakeServer, new[] { takeServer.Key } },
                    { ConflictResolveOption.KeepLocal, new[] { keepLocal.Key } }
                }, ConflictResolveScopeOption.Self, Store.None);

            var server = (AdGroup)Store.Load(EntityType.AdGroup, takeServer.Key);
            // TakeServer copies the price of 9 into the live row, clears the mark and leaves no
            // backup row.
            Assert.Equal(9m, server.Price);
            Assert.Equal(ConflictStatusType.None, server.ConflictStatus);
            Assert.Null(Store.Load(EntityType.AdGroup, takeServer.Key, "AdGroup_Backup"));

            // Keeping the local edit leaves it to upload, against the server copy as its backup.
            var local = (AdGroup)Store.Load(EntityType.AdGroup, keepLocal.Key);
            Assert.Equal(2m, local.Price);
            Assert.Equal(ConflictStatusType.None, local.ConflictStatus);
            Assert.Equal(SyncStatusType.LocalUpdated, local.SyncStatus);
            Assert.Equal(9m, ((AdGroup)Store.Load(EntityType.AdGroup, keepLocal.Key, "AdGroup_Backup")).Price);

            // Once both groups are resolved the campaign has no conflict left, and the conflict
            // row of the kept group is gone.
            Assert.False(campaignConflict.CheckSubsetConflict(new[] { campaign.Key }, Store.None)[campaign.Key]);
            Assert.Null(Store.Load(EntityType.AdGroup, keepLocal.Key, "AdGroup_Conflict"));
        }
    }
}
