/*
 * Runs local edits through the providers against the shared database fixture. Each scenario
 * creates its own account through Store and then checks stored rows with Store.Load. One loop
 * covers campaigns, ad groups, keywords and ads alike by reading and setting Status by reflection.
 * Further scenarios cover deletion of rows never uploaded, the 50-ad limit, tab-separated keyword
 * upload with partial failure and re-upload as an edit, and rejection of a header made for another
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Punchline.Tests.DataAccess;
using Xunit;

namespace Ralnotro.Punchline.Tests.EntityProvider
{
    /// <summary>
    /// Local add, edit, remove and revoke through the providers as the UI's managers call them.
    /// </summary>
    public class EntityProviderTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain data;

        public EntityProviderTests(DatabaseDomain data)
        {
            this.data = data;
        }

        [Fact]
        public void EachTypeAddEditRemoveRevokeLeavesTheSyncStatus()
        {
            data.Run(AddEditRemoveRevoke);
        }

        private static void AddEditRemoveRevoke()
        {
            // Each entity is added through a provider, and its key is then used for the next level
            // down.
            var account = Store.Account("status");
            var campaign = Store.Campaign(account, "c1");
            var adGroup = Store.AdGroup(campaign, "g1");
            var entities = new List<IEntity> { campaign, adGroup, Store.Keyword(adGroup, "k1"), Store.Ad(adGroup, "t1") };
            // The pre-increment hands out server IDs 1001 to 1004, one per entity.
            long id = 1000;
            foreach (var entity in entities)
            {
                var provider = EntityProviderFactory.GetEntityProvider(entity.EntityType);
                Assert.Equal(SyncStatusType.LocalNew, Store.Load(entity.EntityType, entity.Key).SyncStatus);

                // A new entity stays new when edited; a synchronized one becomes locally updated
                // and keeps its last synced state as the backup.
                provider.Edit(new List<IEntity> { entity }, Store.None);
                Assert.Equal(SyncStatusType.LocalNew, Store.Load(entity.EntityType, entity.Key).SyncStatus);
                Store.MarkSynced(entity, ++id);
                // The name is kept from before the local edit so the test can check that Revoke
                // restores it.
                string before = Store.Load(entity.EntityType, entity.Key).EntityName;
                Assert.Equal(0, Status(Store.Load(entity.EntityType, entity.Key)));
                // Setting the status to Paused is the local change; the backup row must keep the
                // old value of 0.
                SetPaused(entity);
                provider.Edit(new List<IEntity> { entity }, Store.None);
                var edited = Store.Load(entity.EntityType, entity.Key);
                Assert.Equal(SyncStatusType.LocalUpdated, edited.SyncStatus);
                Assert.Equal(1, Status(edited));
                string backupTable = EntityTypeName(entity) + "_Backup";
                Assert.Equal(0, Status(Store.Load(entity.EntityType, entity.Key, backupTable)));

                // Revoke takes keys, not entities. It restores the backup values, sets the row
                // UpToDate and removes the backup row.
                provider.Revoke(new List<int> { entity.Key }, Store.None, false);
                var revoked = Store.Load(entity.EntityType, entity.Key);
                Assert.Equal(SyncStatusType.UpToDate, revoked.SyncStatus);
                Assert.Equal(0, Status(revoked));
                Assert.Equal(before, revoked.EntityName);
                Assert.Null(Store.Load(entity.EntityType, entity.Key, backupTable));

                // Removing a synchronized entity only marks it; revoking brings it back.
                provider.Remove(new List<IEntity> { revoked }, Store.None);
                Assert.Equal(SyncStatusType.LocalDeleted, Store.Load(entity.EntityType, entity.Key).SyncStatus);
                provider.Revoke(new List<int> { entity.Key }, Store.None, false);
                Assert.Equal(SyncStatusType.UpToDate, Store.Load(entity.EntityType, entity.Key).SyncStatus);
            }

            // Removing or revoking an entity never uploaded deletes it.
            var fresh = Store.Keyword(adGroup, "k2");
            EntityProviderFactory.GetEntityProvider(EntityType.Keyword).Remove(new List<IEntity> { fresh }, Store.None);
            Assert.Null(Store.Load(EntityType.Keyword, fresh.Key));
            var fresh2 = Store.Ad(adGroup, "t2");
            EntityProviderFactory.GetEntityProvider(EntityType.Ad).Revoke(new List<int> { fresh2.Key }, Store.None, false);
            Assert.Null(Store.Load(EntityType.Ad, fresh2.Key));

            // Accounts are removed at once.
            var other = Store.Account("removed");
            // A second account is used so that removing it can be checked against the one still in
            // use.
            EntityProviderFactory.GetEntityProvider(EntityType.Account).Remove(new List<IEntity> { other }, Store.None);
            Assert.Null(Store.Load(EntityType.Account, other.Key));
            Assert.NotNull(Store.Load(EntityType.Account, account.Key));
        }

        private static string EntityTypeName(IEntity entity)
        {
            return Ralnotro.Lannemex.Punchline.DataAccess.EntityDataAccessCache.EntityTypeNames[entity.EntityType];
        }

        /// <summary>Status is an edit field of all four types; 0 is Enabled and 1 Paused in each.</summary>
        private static int Status(IEntity entity)
        {
            // GetProperty returns null when a type has no Status property, and this line would
            // then throw. Convert turns each type's own enum into an int.
            return Convert.ToInt32(entity.GetType().GetProperty("Status").GetValue(entity, null));
        }

        private static void SetPaused(IEntity entity)
        {
            var property = entity.GetType().GetProperty("Status");
            // Enum.ToObject builds the value 1 in each type's own enum, because the property type
            // differs from one entity type to the next.
            property.SetValue(entity, Enum.ToObject(property.PropertyType, 1), null);
        }

        [Fact]
        public void AddingPastTheLimitThrowsAndAddsNothing_AHeaderOfAnotherTypeIsRejected()
        {
            // The two scenarios run one after the other on separate accounts.
            data.Run(AddPastLimit);
            data.Run(RejectHeader);
        }

        private static void AddPastLimit()
        {
            var account = Store.Account("limit");
            var adGroup = Store.AdGroup(Store.Campaign(account, "c"), "g");
            // Fills the ad group to 50 ads, so the next add is the 51st.
            for (int i = 0; i < 50; i++)
            {
                Store.Ad(adGroup, "ad" + i);
            }
            var provider = EntityProviderFactory.GetEntityProvider(EntityType.Ad);
            var ex = Assert.Throws<EntityExcessException>(() => Store.Ad(adGroup, "one too many"));
            Assert.Equal(50, ex.Max);
            Assert.Equal(51, ex.Actual);
            Assert.Equal(EntityType.Ad, ex.EntityType);
            // The count is still 50 after the throw, so the failed add wrote nothing.
            Assert.Equal(50, provider.GetTotalCountByParent(adGroup.Key));
        }

        [Fact]
        public void PastedKeywordsAreAddedThenEditedAndTheBadRowIsReported()
        {
            data.Run(UploadKeywords);
        }

        private static void UploadKeywords()
        {
            var account = Store.Account("upload");
            var names = new[] { "ParentCampaignName", "ParentAdGroupName", "Keyword.Name", "Keyword.Price", "Keyword.Status" };
            // The header uses the display names of five fields joined by tabs, and the status
            // cells use the status's display text.
            string header = string.Join("\t", names.Select(p => FieldMetadata.FieldDisplayNames[p]));
            string enabled = EntityDisplayNameProvider.KeywordStatuses.GetValue(KeywordStatus.Enabled);
            // The first and third rows are valid, and the second has the price "abc". The third
            // sits under a different ad group in the same campaign.
            string content = header + "\r\n"
                             + "华北\t北京\t手机\t1.5\t" + enabled + "\r\n"
                             + "华北\t北京\t电脑\tabc\t" + enabled + "\r\n"
                             + "华北\t上海\t手机\t2\t" + enabled + "\r\n";
            var provider = EntityProviderFactory.GetEntityProvider(EntityType.Keyword);

            var result = provider.Upload(account.Key, content, Store.None, null, true);

            Assert.Equal(ErrorCode.PartialSuccess, result.ErrorCode);
            // Only the middle result has an error, and the second data row reports Position 2.
            Assert.Equal(new[] { false, true, false }, result.Results.Select(p => p.Entity.HasError).ToArray());
            Assert.Equal(2, result.Results[1].Position);
            // The missing campaign and both ad groups were created on the way.
            Assert.Equal(1, EntityProviderFactory.GetEntityProvider(EntityType.Campaign).GetTotalCount(account.Key));
            Assert.Equal(2, EntityProviderFactory.GetEntityProvider(EntityType.AdGroup).GetTotalCount(account.Key));
            Assert.Equal(2, provider.GetTotalCount(account.Key));
            var added = result.Results[0].Entity;
            Assert.Equal(SyncStatusType.LocalNew, Store.Load(EntityType.Keyword, added.Key).SyncStatus);

            // The same rows again edit the stored keywords instead of adding; empty cells keep the stored values.
            Store.MarkSynced(Store.Load(EntityType.Keyword, added.Key), 77);
            // The first row changes the price to 3. The second row leaves price and status empty.
            var again = EntityProviderFactory.GetEntityProvider(EntityType.Keyword).Upload(account.Key, header + "\r\n华北\t北京\t手机\t3\t" + enabled + "\r\n华北\t上海\t手机\t\t\r\n", Store.None, null, true);
            Assert.Equal(ErrorCode.Success, again.ErrorCode);
            // The total stays at 2, so the rows matched the stored keywords by campaign, group and
            // name instead of adding new ones.
            Assert.Equal(2, provider.GetTotalCount(account.Key));
            var edited = (Keyword)Store.Load(EntityType.Keyword, added.Key);
            Assert.Equal(3m, edited.Price);
            Assert.Equal(SyncStatusType.LocalUpdated, edited.SyncStatus);
            var kept = (Keyword)Store.Load(EntityType.Keyword, result.Results[2].Entity.Key);
            Assert.Equal(2m, kept.Price);

            // An edit naming its fields doesn't narrow the next one, which names none (all are written).
            edited.ChangedFieldNames.Add("Keyword.Price");
            kept.Status = KeywordStatus.Paused;
            provider.Edit(new List<IEntity> { edited, kept }, Store.None);
            Assert.Equal(KeywordStatus.Paused, ((Keyword)Store.Load(EntityType.Keyword, kept.Key)).Status);
        }

        private static void RejectHeader()
        {
            var account = Store.Account("header");
            string content = FieldMetadata.FieldDisplayNames["Ad.Title"] + "\r\nx\r\n";
            // A header taken from an ad field does not fit a campaign upload. The result is
            // ContentTemplateError and no campaign is added.
            var result = EntityProviderFactory.GetEntityProvider(EntityType.Campaign).Upload(account.Key, content, Store.None, new CampaignUploadParameter(), true);
            Assert.Equal(ErrorCode.ContentTemplateError, result.ErrorCode);
            Assert.Equal(0, EntityProviderFactory.GetEntityProvider(EntityType.Campaign).GetTotalCount(account.Key));
        }
    }
}
