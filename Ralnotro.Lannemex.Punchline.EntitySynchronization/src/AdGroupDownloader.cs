/*
 * Keeps local ad groups in step with a remote ad service. It lists server ad group IDs per
 * campaign, compares them with locally stored keys, fetches full server records, and reads local,
 * changed and backup copies. The server-facing methods cut their input into equal slices and run
 * one worker per slice through ThreadHelper. Each worker fetches its own access token and merges
 * its results into a shared list under a lock. GetChangesByParent obtains IDs through the virtual
 * GetEntityIDs, so a derived override decides where server IDs come from.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.FileParser;
namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    class AdGroupDownloader : DownloaderBase, IEntityDownloader
    {
        public AdGroupDownloader()
        {
            // The service sits in the inherited field as its base type, so the methods below cast
            // it back to AdGroupService before each request.
            this.service = new AdGroupService();
        }
        /// <summary>
        /// Returns the server IDs of the ad groups under one campaign, after fetching an access
        /// token for the account; fromTime is passed through unchanged.
        /// </summary>
        public virtual List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            return ((AdGroupService)this.service).GetIDList(parentID, accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken,
                 fromTime: fromTime);
        }
        public virtual EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext result = new EntityDownloadContext();
            
            // Local ad group keys stored under the given campaigns, which are the baseline the
            // server IDs are compared with.
            List<long> localKeys = EntityKeyDataAccess.GetEntityIDs(EntityType.Campaign, EntityType.AdGroup,accountKey, parentIDs);
            object objLock = new object();
            int totalCount = parentIDs.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            List<long> serverIDs = new List<long>();
            ThreadHelper.RunMultithreading((e) =>
            {
                ThreadHelperContext context = (ThreadHelperContext)e;
                cancelToken.ThrowIfCancellationRequested();
                AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                cancelToken.ThrowIfCancellationRequested();
                // Each worker takes a contiguous slice of size ceil(total/threads), offset by its
                // index: with 10 campaigns and 3 threads the slices hold 4, 4 and 2 campaigns,
                // starting at 0, 4 and 8.
                foreach (long campaignId in parentIDs.Skip((int)Math.Ceiling(1.0 * totalCount / threadCount) * context.Index).Take((int)Math.Ceiling(1.0 * totalCount / threadCount)))
                {
                    List<long> tempResult = GetEntityIDs(accountKey, campaignId, cancelToken);
                    lock (objLock)
                    {
                        // List<T> does not support concurrent writes, so appends from all workers
                        // are serialized on objLock.
                        serverIDs.AddRange(tempResult);
                    }
                }
                // Signals this worker's event once its slice is done; it is not reached if a call
                // throws or cancellation is requested.
                context.AutoResetEvent.Set();
            }, cancelToken, threadCount);

            // Set differences pick the action: local {1,2,3} and server {2,3,4} give add {4},
            // delete {1}, update {2,3}, and Except and Intersect also drop repeated IDs.
            result.EntityToBeAdded = serverIDs.Except(localKeys).ToList();
            result.EntityToBeDeleted = localKeys.Except(serverIDs).ToList();
            result.EntityToBeUpdated = serverIDs.Intersect(localKeys).ToList();

            return result;
        }
    

        /// <summary>
        /// Fetches full records for the given IDs with one service request per slice, then stamps
        /// each converted entity with the account key and SyncStatusType.UpToDate.
        /// </summary>
        public virtual List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            
            List<IEntity> result = new List<IEntity>();
            object objLock = new object();
            int totalCount = entityIDs.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);

            ThreadHelper.RunMultithreading((e) =>
            {
                ThreadHelperContext ts = (ThreadHelperContext)e;
                cancelToken.ThrowIfCancellationRequested();
                AccessTokenInfo accessToken = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                cancelToken.ThrowIfCancellationRequested();
                var tmpEntityIDs = entityIDs.Skip((int)Math.Ceiling(1.0 * totalCount / threadCount) * ts.Index).Take((int)Math.Ceiling(1.0 * totalCount / threadCount)).ToList();
                JsonObject adGroups = ((AdGroupService)this.service).Get(tmpEntityIDs, accessToken.ApiKey, accessToken.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
                var tempResult = EntityJsonConverter.ToEntity(adGroups, EntityType.AdGroup);
                tempResult.Everyone((p) =>
                {
                    AdGroup adGroup = p as AdGroup;
                    adGroup.BelongedAccountKey = accountKey;
                    adGroup.SyncStatus = SyncStatusType.UpToDate;
                });
                lock (objLock)
                {
                    result.AddRange(tempResult);
                }

                ts.AutoResetEvent.Set();
            }, cancelToken, threadCount);

            return result;
        }
        /// <summary>
        /// Reports, for each ad group key, whether child data has local changes. Ads are checked
        /// first, and only keys without a changed ad are queried for keyword conflict ownership. A
        /// repeated key in sourceKeys makes result.Add throw.
        /// </summary>
        public Dictionary<int, bool> CheckSubLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            Dictionary<int, bool> result = new Dictionary<int, bool>();
            Dictionary<int, bool> ads = DataAccessFactory.GetEntityDataAccess(EntityType.Ad).CheckLocalChange(EntityType.AdGroup, sourceKeys, cancelToken);
            Dictionary<int, bool> keywordConfilicts = new Dictionary<int, bool>();
            List<int> keywordQueryKeys = sourceKeys.Except(ads.Where(p => p.Value).Select(p => p.Key)).ToList();
            // When every key already has a changed ad, the second query is skipped and
            // keywordConfilicts stays empty, so each key takes its ad result.
            if (keywordQueryKeys.Count > 0)
            {
                keywordConfilicts = DataAccessFactory.GetEntityDataAccess(EntityType.KeywordConflictOwnership).CheckLocalChange(EntityType.AdGroup, keywordQueryKeys, cancelToken);
            }
            sourceKeys.Everyone(p => {
                // A key counts as changed if either result holds a true value for it.
                bool conflict = (ads.ContainsKey(p) && ads[p]) || (keywordConfilicts.ContainsKey(p) && keywordConfilicts[p]);
                result.Add(p, conflict);
            });         
            return result;
        }
        public List<long> GetEntityIDsBySyncStatus(int accountKey, CancellationToken cancelToken, SyncStatusType status)
        {
            return EntityKeyDataAccess.GetEntityIDsBySyncStatus(EntityType.AdGroup, accountKey, status);
        }
        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            // Scopes the query by account and ad group ID and selects every ad group field from
            // FieldMetadata; the changed and backup variants below use the same scope and field
            // list.
            return QueryLocalEntities(accountKey, EntityType.Account, EntityType.AdGroup, entityIDs, FieldMetadata.AdGroup_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }
        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<string> entityNames, SyncStatusType status,CancellationToken cancelToken)
        {
            // Matches on the AdGroup.Name column instead of on IDs, and also filters by sync
            // status.
            return QueryLocalEntities(accountKey, EntityType.Account, EntityType.AdGroup, "AdGroup.Name", entityNames, status, FieldMetadata.AdGroup_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }
        public List<IEntity> GetLocalChangedEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return QueryLocalChangedEntities(accountKey, EntityType.Account, EntityType.AdGroup, entityIDs, FieldMetadata.AdGroup_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }
        public List<IEntity> GetLocalBackupEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return QueryLocalBackupEntities(accountKey, EntityType.Account, EntityType.AdGroup, entityIDs, FieldMetadata.AdGroup_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<string> GetEditFileds()
        {
            // Keeps every ad group table field except the primary key, the fields named in
            // FieldInfo.BELONGED_NAMES and the creation date, whose field name is the table name
            // followed by ".CreatedDate".
            return FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[EntityType.AdGroup]]
                       .Where(p => !p.IsPrimaryKey && !FieldInfo.BELONGED_NAMES.Contains(p.Name) && p.FieldName != string.Format("{0}.CreatedDate", EntityDataAccessCache.EntityTypeNames[EntityType.AdGroup]))
                       .Select(p => p.FieldName)
                       .ToList();

        }
    }
}
