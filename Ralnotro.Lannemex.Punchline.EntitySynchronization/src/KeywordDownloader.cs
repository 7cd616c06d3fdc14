/*
 * Downloads keyword entities from the search engine service and compares their IDs with the keys
 * stored locally. GetChangesByParent spreads the parent IDs over several threads. Each thread asks
 * the service for the keyword IDs under its share of parents, and the gathered IDs are then split
 * into IDs to add, delete or update. GetServerEntities fetches full entities for chosen IDs. The
 * local query methods hand the keyword field list from FieldMetadata to DownloaderBase helpers.
 * KeywordFileDownloader overrides the three virtual methods to read a file instead.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    internal class KeywordDownloader : DownloaderBase, IEntityDownloader
    {
        public KeywordDownloader()
        {
            this.service = new KeywordService();
        }

        #region IEntityDownloader Member

        /// <summary>
        /// Gets an access token for the account and passes the current tick count as a string with
        /// it. The result is the service's keyword ID list for one parent.
        /// </summary>
        public virtual List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            AccessTokenInfo tokenInfo = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            return ((KeywordService)this.service).GetIDList(parentID, tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
        }

        public virtual EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext context = new EntityDownloadContext();
            // Keyword IDs already stored locally under these ad groups.
            List<long> clientIDs = EntityKeyDataAccess.GetEntityIDs(EntityType.AdGroup, EntityType.Keyword, accountKey, parentIDs);

            //Use multithreading to improve performance
            object objLock = new object();
            // parentIDs is enumerated here and again in every thread, so it must yield the same
            // items each time.
            int totalCount = parentIDs.Count();
            int threadCount = ThreadHelper.DetermineThreadNumber(totalCount);
            List<long> serverIDs = new List<long>();
            ThreadHelper.RunMultithreading((e =>
            {
                ThreadHelperContext par = (ThreadHelperContext)e;
                cancelToken.ThrowIfCancellationRequested();
                AccessTokenInfo tokenInfo = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
                cancelToken.ThrowIfCancellationRequested();
                // Each thread takes a slice of size ceil(total/threadCount), starting at Index
                // times that size. With 10 parents and 3 threads the size is 4, so Index 0 takes
                // items 0–3, Index 1 takes items 4–7 and Index 2 takes items 8–9.
                foreach (var item in parentIDs.Skip((int)Math.Ceiling(1.0 * totalCount / threadCount) * par.Index).Take((int)Math.Ceiling(1.0 * totalCount / threadCount)))
                {
                    var tmpList = GetEntityIDs(accountKey, item, cancelToken);
                    // serverIDs is one List shared by all threads, and List is not safe for
                    // concurrent writes, so every AddRange goes through the lock.
                    lock (objLock)
                        serverIDs.AddRange(tmpList);
                }
                // Signals the context's event once this slice is done. A cancellation thrown
                // earlier skips it.
                par.AutoResetEvent.Set();
            }), cancelToken, threadCount);

            //cover the list
            context.EntityToBeAdded = serverIDs.Except(clientIDs).ToList();
            // Except and Intersect treat the lists as sets and drop duplicates. With server
            // {1,2,3} and client {2,3,4}, the result is add {1}, delete {4} and update {2,3}.
            context.EntityToBeDeleted = clientIDs.Except(serverIDs).ToList();
            context.EntityToBeUpdated = serverIDs.Intersect(clientIDs).ToList();


            //return result
            return context;
        }

        public virtual List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            //first get tokens
            AccessTokenInfo tokenInfo = AccessTokenManager.GetAccessToken(accountKey, cancelToken);

            //split to server entities
            JsonObject obj = ((KeywordService)this.service).Get(entityIDs, tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
            List<IEntity> entities = EntityJsonConverter.ToEntity(obj, EntityType.Keyword);

            //Change the CRUD status
            foreach (Keyword item in entities)
            {
                // Each entity gets the account key from the argument and is marked UpToDate, since
                // it was just read from the server.
                item.BelongedAccountKey = accountKey;
                item.SyncStatus = SyncStatusType.UpToDate;
            }

            return entities;

        }

        public List<long> GetEntityIDsBySyncStatus(int accountKey, CancellationToken cancelToken, SyncStatusType status)
        {
            return EntityKeyDataAccess.GetEntityIDsBySyncStatus(EntityType.Keyword, accountKey, status);
        }

        public Dictionary<int, bool> CheckSubLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            Dictionary<int, bool> conflicts = new Dictionary<int, bool>();
            // Reports no local change for any key. Distinct keeps Dictionary.Add from throwing on
            // a repeated key.
            ListExtension.Everyone(sourceKeys.Distinct(), key => conflicts.Add(key, false));
            return conflicts;
        }

        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return this.QueryLocalEntities(accountKey, EntityType.Account, EntityType.Keyword, entityIDs, FieldMetadata.Keyword_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<string> entityNames, SyncStatusType status, CancellationToken cancelToken)
        {
            // Filters on the Keyword.Name column against the given names and on sync status.
            return this.QueryLocalEntities(accountKey, EntityType.Account, EntityType.Keyword, "Keyword.Name", entityNames, status, FieldMetadata.Keyword_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalChangedEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return this.QueryLocalChangedEntities(accountKey, EntityType.Account, EntityType.Keyword, entityIDs, FieldMetadata.Keyword_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalBackupEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return this.QueryLocalBackupEntities(accountKey, EntityType.Account, EntityType.Keyword, entityIDs, FieldMetadata.Keyword_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<string> GetEditFileds()
        {
            string typeName = EntityDataAccessCache.EntityTypeNames[EntityType.Keyword];
            // Keeps the keyword table's field names except primary keys, names in
            // FieldInfo.BELONGED_NAMES and the table's CreatedDate field.
            return FieldMetadata.FieldsInTables[typeName]
                .Where(p => !p.IsPrimaryKey
                    && !FieldInfo.BELONGED_NAMES.Contains(p.Name)
                    && p.FieldName != string.Format("{0}.CreatedDate", EntityDataAccessCache.EntityTypeNames[EntityType.Keyword]))
                .Select(p => p.FieldName)
                .ToList();
        }
        #endregion
    
    }
}
