using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Data.SQLite;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    /// <summary>
    /// Represents the abstracted interface of EntityProvider
    /// </summary>
    public interface IEntityProvider
    {
        /// <summary>
        /// Raised while entities are being added, as described on Add.
        /// </summary>
        event EventHandler<EntityProcessingEventArgs> AddProcessing;
        /// <summary>
        /// Revoke reports progress with ProcessingEventArgs, not EntityProcessingEventArgs, because
        /// it works on integer keys rather than entity objects.
        /// </summary>
        event EventHandler<ProcessingEventArgs> RevokeProcessing;
        /// <summary>
        /// Raised while entities are being edited, as described on Edit.
        /// </summary>
        event EventHandler<EntityProcessingEventArgs> EditProcessing;
        /// <summary>
        /// Raised while entities are being removed, as described on Remove.
        /// </summary>
        event EventHandler<EntityProcessingEventArgs> RemoveProcessing;

        /// <summary>
        /// Calculate errors for entities
        /// </summary>
        /// <param name="entities">target entities</param>
        void CalculateErrors(IEnumerable<IEntity> entities);

        /// <summary>
        /// Add entities to account,campaign or group level list
        /// This method will resolve the Errors and Conflict in an entity,and stage conflicting entities for future solutions
        /// and persist entities. 
        /// This method will set Reason if entity had errors.
        /// </summary>
        /// <param name="entities"> Entities to add </param>
        /// <param name="cancelToken"> cancelToken </param>
        /// <returns> Added entities list </returns>
        List<IEntity> Add(IEnumerable<IEntity> entities, CancellationToken cancelToken);

        /// <summary>
        /// Add entities to account,campaign or group level list
        /// This method will resolve the Errors and Conflict in an entity,and stage conflicting entities for future solutions
        /// and persist entities. When add new entity:
        /// 1.SyncOperation  => OpAdd 
        /// 2.SyncStatus  = >  New  
        /// 3.IsValid  => true 
        /// 4.IsConflict => false
        /// 5.SetDefaultValue for some fields
        /// This method will set Reason if entity had errors.
        /// </summary>
        /// <param name="entities"> Entities to add </param>
        /// <param name="cancelToken">cancel token</param>
        /// <param name="isSetDefaultValue"> set default value </param>
        /// <param name="isResolveParent">if resolve parent for some locked entities</param>
        /// <param name="accountKey">account key</param>
        /// <returns> Added entities list </returns>
        List<IEntity> Add(IEnumerable<IEntity> entities, CancellationToken cancelToken, bool isSetDefaultValue,
                          bool isResolveParent, int accountKey = 0);

        /// <summary>
        /// Edit entities to account,campaign or group level list
        /// This method will resolve the Errors and Conflict in an entity,and stage conflicting entities for future solutions
        /// and persist entities.
        /// This method will set Reason if entity had errors.
        /// </summary>
        /// <param name="entities"> Entities to edit </param>
        /// <param name="cancelToken"> cancelToken </param>
        /// <returns> edited entities list </returns>
        List<IEntity> Edit(IEnumerable<IEntity> entities, CancellationToken cancelToken);

        /// <summary>
        /// Saves the given fields of entities as they are (after a sync), without backup or sync status change.
        /// EditProcessing is raised when logOperatingEntities is true.
        /// </summary>
        List<IEntity> Edit(IEnumerable<IEntity> entities, CancellationToken cancelToken, IEnumerable<string> fieldsToUpdate, bool logOperatingEntities = false);

        /// <summary>
        /// Edit entities to account,campaign or group level list
        /// This method will resolve the Errors and Conflict in an entity,and stage conflicting entities for future solutions
        /// and persist entities. When edit entity:
        /// 1.Backup entity before do sth for it
        /// 2.If entity sync status is Synced or Error then: SyncOperation  => OpEdit 
        /// 3.If entity sync status is New or ConflictNew then: SyncOperation  => OpAdd 
        /// 3.SyncStatus  = >  Edit  
        /// 4. IsValid  => true 
        /// 5. IsConflict => false
        /// 6. SetDefaultValue for some fields
        /// 7. Finally compare entity to its backup to judge whether this entity is modified or not
        /// This method will set Reason if entity had errors.
        /// </summary>
        /// <param name="entities"> entities </param>
        /// <param name="cancelToken">cancel token</param>
        /// <param name="fieldNames">the field names</param>
        /// <param name="isBackup">backup or not</param>
        /// <param name="isSetDefaultValue">set default value or not</param>
        /// <param name="isRemoveBackup">remove the backup or not</param>
        /// <param name="isResolveChildren">if resolve the children entities</param>
        /// <param name="isResolveParent">if resolve parent for some locked entities</param>
        /// <param name="accountKey">account key</param>
        /// <returns>edited entities</returns>
        List<IEntity> Edit(IEnumerable<IEntity> entities, CancellationToken cancelToken,
                           IEnumerable<string> fieldNames,
                           bool isBackup, bool isSetDefaultValue, bool isRemoveBackup, bool isResolveChildren,
                           bool isResolveParent, int accountKey = 0);

        /// <summary>
        /// Remove entities from account,campaign or group level list
        /// This method will resolve the Errors and Conflict in an entity,and stage conflicting entities for future solutions
        /// and persist entities.
        /// </summary>
        /// <param name="entities">entities</param>
        /// <param name="cancelToken"> cancelToken </param>
        List<IEntity> Remove( IEnumerable<IEntity> entities, CancellationToken cancelToken );

        /// <summary>
        /// This method will remove entities from db.
        /// </summary>
        /// <param name="entities">entities</param>
        /// <param name="cancelToken"> cancelToken </param>
        /// <returns>removed entities</returns>
        List<IEntity> RemovPermanently( IEnumerable<IEntity> entities, CancellationToken cancelToken );

        /// <summary>
        /// Upload entities from file.
        /// </summary>
        /// <param name="accountKey"> </param>
        /// <param name="content"></param>
        /// <param name="cancelToken"> cancelToken </param>
        /// <param name="parameter">the upload parameters</param>
        /// <param name="isContainsHeader">file content is contains header or not</param>
        /// <returns> Added entities list </returns>
        UploadResult Upload(int accountKey, string content, CancellationToken cancelToken, UploadParameters parameter = null, bool isContainsHeader = false);

        /// <summary>
        /// Get the total count by account key
        /// </summary>
        /// <param name="accountKey">account key</param>
        /// <returns>count</returns>
        int GetTotalCount(int accountKey);

        /// <summary>
        /// Get the total count by parenet key
        /// </summary>
        /// <param name="parentKey">parent key</param>
        /// <returns>count</returns>
        int GetTotalCountByParent(int parentKey);

        /// <summary>
        /// Works on entity keys rather than objects. isCascading chooses whether the revoke also
        /// reaches child entities.
        /// </summary>
        void Revoke(IEnumerable<int> entities, CancellationToken cancelToken,bool isCascading);
        /// <summary>
        /// Turns one parsed file entry into an entity for the given account. parameter carries
        /// extra placement keys, such as KeywordUploadParameter, and may be null.
        /// </summary>
        IEntity ConvertEntity(int accountKey,Entry entry,UploadParameters parameter = null);
        /// <summary>
        /// Looks up which of the inputs already exist under the account, so an upload can tell new
        /// items from existing ones. parameter narrows the lookup and may be null.
        /// </summary>
        List<IEntity> GetExists( int accountKey, IEnumerable<IEntity> inputs, CancellationToken cancelToken, UploadParameters parameter = null );
        /// <summary>
        /// Splits validEntities against exists. Entities that already exist go to toEditedEntities,
        /// and the rest go to toAddedEntities. Both out lists are always assigned.
        /// </summary>
        void CheckExists(List<IEntity> validEntities, List<IEntity> exists, out List<IEntity> toAddedEntities, out List<IEntity> toEditedEntities);
        /// <summary>
        /// Returns the field names written on edit, in the "Type.Field" form used by the fieldNames
        /// argument of Edit.
        /// </summary>
        string[] GetEditFields();
        /// <summary>
        /// Links entities to their parent rows inside the given transaction. When
        /// autoGenerateParent is true, a missing parent may be created instead of being left
        /// unresolved.
        /// </summary>
        void ResolveParent(int accountKey, IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction, bool autoGenerateParent = true);
    }
}
