using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Punchline.Tests.EntityProvider
{
    /// <summary>
    /// A fresh data folder per test class: the program's static database location is read once
    /// from BaseDataPath, so each class runs its bodies in its own AppDomain configured for it.
    /// </summary>
    public sealed class DataFolder : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "punchline-provider-" + Guid.NewGuid().ToString("N"));
        private readonly AppDomain domain;
        private readonly Runner runner;

        public DataFolder()
        {
            Directory.CreateDirectory(folder);
            string configFile = Path.Combine(folder, "program.exe.config");
            File.WriteAllText(configFile, "<configuration><appSettings><add key=\"BaseDataPath\" value=\"" + folder + "\" /></appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = configFile };
            domain = AppDomain.CreateDomain("data-" + Path.GetFileName(folder), null, setup);
            domain.DoCallBack(Initialize);
            runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
        }

        /// <summary>Runs a body in the data folder's domain; assertion failures come back as text.</summary>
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
            // The template is copied from the working folder, as the program does at start.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            EntityProviderFactory.Initialize();
        }

        public void Run(Action body)
        {
            string error = runner.Run(body);
            if (error != null)
            {
                throw new Xunit.Sdk.XunitException(error);
            }
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
            Directory.Delete(folder, true);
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
