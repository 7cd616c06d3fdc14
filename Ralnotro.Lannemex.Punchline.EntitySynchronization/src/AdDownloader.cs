/*
 * Compares the ad IDs held by the remote ad service with those stored locally, and loads ad
 * records from either side for synchronization. GetChangesByParent spreads the parent ad groups
 * over worker threads and calls the virtual GetEntityIDs for each one. It then turns the merged
 * server list and the local key list into add, delete and update sets. GetServerEntities fetches
 * full ads by ID and converts the returned JSON, while the GetLocal* methods read stored ads
 * through the base class using the ad field list from FieldMetadata. Each call to the service
 * first gets an API key and access token for the account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using System.Data;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    internal class AdDownloader : DownloaderBase, IEntityDownloader
    {
        public AdDownloader()
        {
            service = new AdService();
        }

        /// <summary>
        /// Gets a token for the account and asks the service for the ad IDs under one parent,
        /// passing the current tick count as a string argument. fromTime is not used here. The
        /// method is virtual, so a subclass can supply IDs from another source and
        /// GetChangesByParent will pick that up.
        /// </summary>
        public virtual List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            var apiSetting = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            return ((AdService)service).GetIDList(parentID, apiSetting.ApiKey, apiSetting.AccessToken, DateTime.Now.Ticks.ToString(),
                                     cancelToken);
        }
        
        public virtual EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            var result = new EntityDownloadContext();

            // Ad IDs stored locally under the given ad groups, which the server IDs are compared
            // against below.
            var localIDs = EntityKeyDataAccess.GetEntityIDs(EntityType.AdGroup, EntityType.Ad, accountKey, parentIDs);

            object objLock = new object();
            // Enumerates parentIDs once to count them; the count sets both the thread number and
            // the slice size.
            var totalCount = parentIDs.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            var serverIDs = new List<long>();
            ThreadHelper.RunMultithreading((obj) =>
                 {
                     var context = (ThreadHelperContext)obj;
                     cancelToken.ThrowIfCancellationRequested();
                     var apiSetting = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                     cancelToken.ThrowIfCancellationRequested();

                     // Each worker takes a contiguous slice of ceil(total/threadCount) parents,
                     // chosen by its index. For example, 10 parents on 3 threads gives slices of
                     // 4: indexes 0-3, 4-7 and 8-9.
                     foreach (var tempId in parentIDs.Skip((int)(context.Index * Math.Ceiling(1.0 * totalCount / threadCount))).Take((int)Math.Ceiling(1.0 * totalCount / threadCount)))
                     {
                         var ids = GetEntityIDs(accountKey, tempId, cancelToken);
                         // All workers append to the same serverIDs list, and List<T> is not
                         // thread-safe, so the appends are serialized on objLock.
                         lock (objLock)
                         {
                             serverIDs.AddRange(ids);
                         }
                     }
                     // Signals this worker's event once its whole slice has been fetched.
                     context.AutoResetEvent.Set();
                 }, cancelToken, threadCount);

            // Except and Intersect return distinct values. For example, server {1,2,3} and local
            // {2,3,4} give add {1}, delete {4} and update {2,3}.
            result.EntityToBeAdded = serverIDs.Except(localIDs).ToList();
            result.EntityToBeDeleted = localIDs.Except(serverIDs).ToList();
            result.EntityToBeUpdated = serverIDs.Intersect(localIDs).ToList();
            return result;
        }

        public virtual List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            var apiSetting = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            var json = service.Get(entityIDs, apiSetting.ApiKey, apiSetting.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
            var result = EntityJsonConverter.ToEntity(json, EntityType.Ad);
            foreach (Ad e in result)
            {
                // Ads fetched from the server are stamped with the owning account and reset to
                // SyncStatusType.UpToDate.
                e.BelongedAccountKey = accountKey; 
                e.SyncStatus = SyncStatusType.UpToDate;
            }
            return result;
        }

        public List<long> GetEntityIDsBySyncStatus(int accountKey, CancellationToken cancelToken, SyncStatusType status)
        {
            return EntityKeyDataAccess.GetEntityIDsBySyncStatus(EntityType.Ad, accountKey, status);
        }

        public Dictionary<int, bool> CheckSubLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            Dictionary<int, bool> conflicts = new Dictionary<int, bool>();
            // Reports no local child changes: every distinct key maps to false. Distinct is needed
            // because Dictionary.Add throws on a duplicate key.
            sourceKeys.Distinct().Everyone(p => { conflicts.Add(p, false); });
            return conflicts;
        }

        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return QueryLocalEntities(accountKey, EntityType.Account, EntityType.Ad, entityIDs, FieldMetadata.Ad_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }
        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<string> entityNames, SyncStatusType status, CancellationToken cancelToken)
        {
            // Matches ads whose title is in entityNames and whose sync status equals status.
            return QueryLocalEntities(accountKey, EntityType.Account, EntityType.Ad, "Ad.Title", entityNames, status, FieldMetadata.Ad_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }
        public List<IEntity> GetLocalChangedEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return QueryLocalChangedEntities(accountKey, EntityType.Account, EntityType.Ad, entityIDs, FieldMetadata.Ad_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }
        public List<IEntity> GetLocalBackupEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return QueryLocalBackupEntities(accountKey, EntityType.Account, EntityType.Ad, entityIDs, FieldMetadata.Ad_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }
        public List<string> GetEditFileds()
        {
            // Editable fields are the ad table's fields minus the primary key, the owner-link
            // names in BELONGED_NAMES and the table-qualified CreatedDate field.
            return FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[EntityType.Ad]].Where(p => (!p.IsPrimaryKey && !FieldInfo.BELONGED_NAMES.Contains(p.Name) && p.FieldName != string.Format("{0}.{1}", EntityDataAccessCache.EntityTypeNames[EntityType.Ad], "CreatedDate"))).Select(p => p.FieldName).ToList();
        }
    }
}
