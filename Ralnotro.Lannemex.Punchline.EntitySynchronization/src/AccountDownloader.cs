/*
 * Supplies the account entity to synchronization. GetServerEntities fetches it from the account
 * service with the account's access token, converts the JSON, and stamps it with the local key and
 * UpToDate status. GetEntityIDs and GetChangesByParent build on that call, so each change set
 * names the server account for update. Local reads delegate to the DownloaderBase query helpers
 * with Account as both entity types and the full account field list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.SearchEngine;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// Downloads the account itself (account/getInfo). The account is the root of a full download:
    /// it is stored locally under its key, so it is always updated, never added or deleted.
    /// </summary>
    class AccountDownloader : DownloaderBase, IEntityDownloader
    {
        /// <summary>
        /// Sets the inherited service to an AccountService; GetServerEntities casts it back, so
        /// replacing it with another type makes that cast throw.
        /// </summary>
        public AccountDownloader()
        {
            service = new AccountService();
        }

        /// <summary>
        /// 账户的服务端ID（uid）
        /// </summary>
        public virtual List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            // parentID and fromTime are ignored; each call makes one server request and returns
            // the IDs it yields.
            return GetServerEntities(accountKey, null, cancelToken).Select(p => p.ID).ToList();
        }

        public virtual EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext result = new EntityDownloadContext();
            // accountKey is passed as parentID, which GetEntityIDs ignores; only EntityToBeUpdated
            // is filled.
            result.EntityToBeUpdated = GetEntityIDs(accountKey, accountKey, cancelToken);
            return result;
        }

        /// <summary>
        /// entityIDs is ignored: an account reads only its own information.
        /// </summary>
        public virtual List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            AccessTokenInfo tokenInfo = AccessTokenManager.GetAccessToken(accountKey, cancelToken);
            // Each request sends the current tick count as a string stamp.
            var json = ((AccountService)this.service).Get(tokenInfo.ApiKey, tokenInfo.AccessToken, DateTime.Now.Ticks.ToString(), cancelToken);
            var result = EntityJsonConverter.ToEntity(json, EntityType.Account);
            result.Everyone(p =>
            {
                // The local account key replaces whatever key conversion produced, so the
                // write-back hits the stored account row, and UpToDate marks it as synced.
                p.Key = accountKey;
                p.SyncStatus = SyncStatusType.UpToDate;
            });
            return result;
        }

        public Dictionary<int, bool> CheckSubLocalChange(EntityType sourceType, IEnumerable<int> sourceKeys, CancellationToken cancelToken)
        {
            Dictionary<int, bool> result = new Dictionary<int, bool>();
            // The server never deletes the account, so no sub-entity change is looked for.
            sourceKeys.Distinct().Everyone(p => { result.Add(p, false); });
            return result;
        }

        public List<long> GetEntityIDsBySyncStatus(int accountKey, CancellationToken cancelToken, SyncStatusType status)
        {
            return EntityKeyDataAccess.GetEntityIDsBySyncStatus(EntityType.Account, accountKey, status);
        }

        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            // Reads every account column for the given server IDs.
            return QueryLocalEntities(accountKey, EntityType.Account, EntityType.Account, entityIDs, FieldMetadata.Account_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalEntities(int accountKey, IEnumerable<string> entityNames, SyncStatusType status, CancellationToken cancelToken)
        {
            // Matches local accounts by the login name column and the given status.
            return QueryLocalEntities(accountKey, EntityType.Account, EntityType.Account, FieldMetadata.FIELDNAME_ACCOUNT_LOGINNAME, entityNames, status, FieldMetadata.Account_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalChangedEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return QueryLocalChangedEntities(accountKey, EntityType.Account, EntityType.Account, entityIDs, FieldMetadata.Account_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        public List<IEntity> GetLocalBackupEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            return QueryLocalBackupEntities(accountKey, EntityType.Account, EntityType.Account, entityIDs, FieldMetadata.Account_FieldInfos.Select(p => p.FieldName).ToList(), cancelToken);
        }

        /// <summary>
        /// Only what account/getInfo returns (EntityJsonConverter) and the sync state; sign-in data,
        /// excluded IPs and the quota stay as they are stored.
        /// </summary>
        public List<string> GetEditFileds()
        {
            return new List<string>
            {
                FieldMetadata.FIELDNAME_ACCOUNT_ID, FieldMetadata.FIELDNAME_ACCOUNT_DISPLAYNAME, FieldMetadata.FIELDNAME_ACCOUNT_BALANCE,
                FieldMetadata.FIELDNAME_ACCOUNT_BUDGET, FieldMetadata.FIELDNAME_ACCOUNT_RESOURCES, FieldMetadata.FIELDNAME_ACCOUNT_ALLOWDOMAIN,
                FieldMetadata.FIELDNAME_ACCOUNT_MODIFIEDDATE, FieldMetadata.FIELDNAME_ACCOUNT_SYNCSTATUS, FieldMetadata.FIELDNAME_ACCOUNT_SYNCDATE,
                FieldMetadata.FIELDNAME_ACCOUNT_CONFLICTSTATUS
            };
        }
    }
}
