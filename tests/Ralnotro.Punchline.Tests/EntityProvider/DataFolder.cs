using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Punchline.Tests.DataAccess;

namespace Ralnotro.Punchline.Tests.EntityProvider
{
    /// <summary>
    /// A fresh data folder per test class, with the providers initialized as at program start.
    /// </summary>
    public sealed class DataFolder : DatabaseDomain
    {
        public DataFolder()
        {
            Run(EntityProviderFactory.Initialize);
        }
    }

    /// <summary>Entities built and stored the way the UI's add dialogs and the sync do.</summary>
    public static class Store
    {
        public static readonly CancellationToken None = CancellationToken.None;

        public static T Add<T>(T entity) where T : IEntity
        {
            EntityProviderFactory.GetEntityProvider(entity.EntityType).Add(new List<IEntity> { entity }, None);
            return entity;
        }

        public static Account Account(string name)
        {
            return Add(new Account { LoginName = name, DisplayName = name, Password = "secret", IsSavePassword = true, Budget = 100 });
        }

        public static Campaign Campaign(Account account, string name)
        {
            return Add(new Campaign { BelongedAccountKey = account.Key, Name = name, Budget = 50, StartDate = DateTime.Today, Status = CampaignStatus.Enabled });
        }

        public static AdGroup AdGroup(Campaign campaign, string name)
        {
            return Add(new AdGroup { BelongedAccountKey = campaign.BelongedAccountKey, BelongedCampaignKey = campaign.Key, Name = name, Price = 1.5m, Status = AdGroupStatus.Enabled, NegativeKeywords = "", ExactNegativeKeywords = "" });
        }

        public static Keyword Keyword(AdGroup adGroup, string name)
        {
            return Add(new Keyword { BelongedAccountKey = adGroup.BelongedAccountKey, BelongedCampaignKey = adGroup.BelongedCampaignKey, BelongedAdGroupKey = adGroup.Key, Name = name, MatchType = KeywordMatchType.Exact, Price = 2m, DestinationUrl = "http://www.example.com/k", Status = KeywordStatus.Enabled });
        }

        public static Ad Ad(AdGroup adGroup, string title)
        {
            return Add(new Ad { BelongedAccountKey = adGroup.BelongedAccountKey, BelongedCampaignKey = adGroup.BelongedCampaignKey, BelongedAdGroupKey = adGroup.Key, Title = title, Description1 = "description", Description2 = "", DestinationUrl = "http://www.example.com/a", DisplayUrl = "www.example.com", Status = AdStatus.Enabled });
        }

        /// <summary>What an upload leaves: the server's ID and an up-to-date row, backup cleared.</summary>
        public static void MarkSynced(IEntity entity, long id)
        {
            entity.ID = id;
            entity.SyncStatus = SyncStatusType.UpToDate;
            string typeName = EntityDataAccessCache.EntityTypeNames[entity.EntityType];
            EntityProviderFactory.GetEntityProvider(entity.EntityType).Edit(new List<IEntity> { entity }, None,
                FieldMetadata.FieldsInTables[typeName].Where(p => p.Name == "ID" || p.Name == "SyncStatus").Select(p => p.FieldName), false);
        }

        /// <summary>The stored row of one entity, or null when it is gone.</summary>
        public static IEntity Load(EntityType type, int key, string perspective = null)
        {
            int total;
            string typeName = EntityDataAccessCache.EntityTypeNames[type];
            return DataAccessFactory.GetEntityDataAccess(type).Get(FieldMetadata.FieldsInTables[typeName].Select(p => p.FieldName),
                    string.Format("AND [Key] = {0}", key), perspective ?? typeName, "[Key]", 0, 10, out total, false, None)
                .FirstOrDefault();
        }
    }
}
