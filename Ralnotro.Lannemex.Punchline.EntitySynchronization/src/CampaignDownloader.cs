/*
 * Synchronizes one account's campaigns between a remote service and the local store.
 * GetChangesByParent takes the server's campaign ID list from GetEntityIDs and compares it with
 * locally stored IDs, giving add, delete and update sets. GetServerEntities then fetches those
 * campaigns in parallel chunks and marks each with the account key and an up-to-date status.
 * CheckSubLocalChange reports which campaigns have local changes in their ad groups, ads or
 * keyword conflicts, and the remaining queries pass the campaign field list to the base class. The
 * inherited service field is reassigned by several methods, so its runtime type depends on which
 * call ran last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    class CampaignDownloader : DownloaderBase, IEntityDownloader
    {
        public CampaignDownloader()
        {
            // The field starts as a CampaignService, but GetEntityIDs replaces it with an
            // AccountService.
            service = new CampaignService();
        }


        /// <summary>
        /// Both parentID and fromTime are ignored; the list comes from the account's access token
        /// alone, with the current tick count passed as a string argument.
        /// </summary>
        public virtual List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            var config = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            // The campaign ID list comes from the account service, so the field is replaced here
            // and later casts must not assume a CampaignService.
            service = new AccountService();
            var datas = ((AccountService)this.service).GetCampaignIDList(config.ApiKey, config.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
            return datas;
        }

        /// <summary>
        /// parentIDs is ignored. For example, server IDs {1,2,3} and local IDs {2,3,4} give add
        /// {1}, delete {4} and update {2,3}.
        /// </summary>
        public virtual EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext result = new EntityDownloadContext();
            // accountKey is passed as the parent ID, which GetEntityIDs does not use.
            List<long> serverIDs = GetEntityIDs(accountKey, accountKey, cancelToken);
            var clientIDs = EntityKeyDataAccess.GetEntityIDs(EntityType.Account, EntityType.Campaign, accountKey, new List<int> { accountKey });

            result.EntityToBeAdded = serverIDs.Except(clientIDs).ToList();
            result.EntityToBeDeleted = clientIDs.Except(serverIDs).ToList();
            result.EntityToBeUpdated = serverIDs.Intersect(clientIDs).ToList();
            return result;
        }

        public virtual List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            List<IEntity> result = new List<IEntity>();
            object objLock = new object();
            int totalCount = entityIDs.Count();
            // Each worker takes a chunk of ceil(total / threads) IDs at its Index. For example, 10
            // IDs on 3 threads give chunks of 4: indexes 0, 1 and 2 take IDs 0-3, 4-7 and 8-9.
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            ThreadHelper.RunMultithreading(state =>
                {
                    var p = (ThreadHelperContext)state;
                    cancelToken.ThrowIfCancellationRequested();
                    var config = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                    cancelToken.ThrowIfCancellationRequested();
                    // The worker sets the field back to a CampaignService before the cast below,
                    // because GetEntityIDs may have left an AccountService in it.
                    this.service = new CampaignService();
                    List<long> streamIDs = entityIDs
                        .Skip((int)Math.Ceiling(1D * totalCount / threadCount) * p.Index)
                        .Take((int)Math.Ceiling(1D * totalCount / threadCount)).ToList();

                    var resultData = ((CampaignService)this.service).Get(streamIDs, config.ApiKey, config.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                    var resultList = EntityJsonConverter.ToEntity(resultData, EntityType.Campaign);
                    // Downloaded campaigns are tagged with the owning account and marked up to
                    // date, so they match the server.
                    resultList.Everyone(h =>
                    {
                        ((Campaign)h).BelongedAccountKey = accountKey;
                        ((Campaign)h).SyncStatus = SyncStatusType.UpToDate;
                    });
                    // Workers append concurrently, and List<T> is not synchronized, so additions
                    // go through the shared lock.
                    lock (objLock)
                    {
                        result.AddRange(resultList);
                    }

                    // This worker's event is signalled only after its results are added; an
                    // exception thrown above skips the signal.
                    p.AutoResetEvent.Set();

                }, cancelToken, threadCount);

            return result;
        }

        /// <summary>
        /// sourceType is ignored. Each check queries only when campaigns are still unflagged. For
        /// example, with keys {1,2,3}, ad groups flag 1; ads are queried for all three keys and
        /// flag 2; conflicts are then queried for {3} only.
        /// </summary>
        public Dictionary<int, bool> CheckSubLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            Dictionary<int, bool> result = new Dictionary<int, bool>();
            var allAdGroups = DataAccessFactory.GetEntityDataAccess(EntityType.AdGroup).CheckLocalChange(EntityType.Campaign, sourceKeys, cancelToken);
            var allAds = new Dictionary<int, bool>();
            var allConflicts = new Dictionary<int, bool>();

            var restCampaigns = sourceKeys.Except(allAdGroups.Where(p => p.Value).Select(p => p.Key)).ToList();
            if (restCampaigns.Count > 0)
            {
                // The ad query receives the full sourceKeys, not just the campaigns left after the
                // ad group check.
                allAds = DataAccessFactory.GetEntityDataAccess(EntityType.Ad).CheckLocalChange(EntityType.Campaign, sourceKeys, cancelToken);
                restCampaigns = restCampaigns.Except(allAds.Where(p => p.Value).Select(p => p.Key)).ToList();
                if (restCampaigns.Count > 0)
                {
                    allConflicts = DataAccessFactory.GetEntityDataAccess(EntityType.KeywordConflict).CheckLocalChange(EntityType.Campaign, restCampaigns, cancelToken);
                }
            }

            sourceKeys.Everyone(p =>
                {
                    // A campaign counts as changed when its key appears in any of the three
                    // results with a stored value of true.
                    bool hasChange = (allAdGroups.ContainsKey(p) && allAdGroups[p])
                        || (allAds.ContainsKey(p) && allAds[p])
                        || (allConflicts.ContainsKey(p) && allConflicts[p]);
                    // Every source key gets an entry, and Add throws if sourceKeys contains a
                    // duplicate.
                    result.Add(p, hasChange);
                });
            return result;
        }

        public List<long> GetEntityIDsBySyncStatus(int accountKey, CancellationToken cancelToken, SyncStatusType status)
        {
            return EntityKeyDataAccess.GetEntityIDsBySyncStatus(EntityType.Campaign, accountKey, status);
        }

        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            // The column list comes from the campaign field metadata, so local queries return
            // every mapped campaign field.
            return this.QueryLocalEntities(accountKey, EntityType.Account, EntityType.Campaign, entityIDs, FieldMetadata.Campaign_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<string> entityNames, SyncStatusType status, CancellationToken cancelToken)
        {
            // Entities are matched by name against the Campaign.Name column, filtered by the given
            // sync status.
            return this.QueryLocalEntities(accountKey, EntityType.Account, EntityType.Campaign, "Campaign.Name", entityNames, status, FieldMetadata.Campaign_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalChangedEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return this.QueryLocalChangedEntities(accountKey, EntityType.Account, EntityType.Campaign, entityIDs, FieldMetadata.Campaign_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalBackupEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return this.QueryLocalBackupEntities(accountKey, EntityType.Account, EntityType.Campaign, entityIDs, FieldMetadata.Campaign_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<string> GetEditFileds()
        {
            // Editable fields are the campaign table's columns minus primary keys, the belonged-to
            // columns and the table-qualified CreatedDate column.
            return FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[EntityType.Campaign]]
                .Where(p => !p.IsPrimaryKey
                    && !FieldInfo.BELONGED_NAMES.Contains(p.Name)
                    && p.FieldName != string.Format("{0}.CreatedDate", EntityDataAccessCache.EntityTypeNames[EntityType.Campaign]))
                .Select(p => p.FieldName)
                .ToList();
        }
    }
}
