/*
 * Contract for entities: an int Key alongside a long ID, sync and conflict state with local and
 * server dates, a Validate call whose results appear in HasError and Errors, and change tracking
 * through ChangedFieldNames, ChangeInfo, RuntimeInfo and CompareDifference.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public interface IEntity
    {
        int Key { get; set; }
        long ID { get; set; }
        string EntityName { get; set; }
        EntityType EntityType { get; }
        SyncStatusType SyncStatus { get; set; }
        DateTime CreatedDate { get; set; }
        DateTime ModifiedDate { get; set; }
        long SyncDate { get; set; }
        /// <summary>
        /// Holds the same ErrorCode type that the field checks in EntityValidation report.
        /// </summary>
        ErrorCode SyncErrorCode { get; set; }
        ConflictStatusType ConflictStatus { get; set; }
        DateTime LastSyncDate { get; set; }

        DateTime? ServerCreatedDate { get; set; }

        DateTime? ServerModifiedDate { get; set; }

        /// <summary>
        /// 验证行为
        /// </summary>
        ValidationBehavior ValidationBehavior { get; set; }

        /// <summary>
        /// 验证实体
        /// </summary>
        bool Validate(IEnumerable<string> ignoreFiledNames = null, ValidationOption option = null);

        bool HasError { get; }
        List<ErrorDetail> Errors { get; }

        List<string> ChangedFieldNames { get; set; }

        ChangeInfo ChangeInfo { get; set; }

        Dictionary<string, object> RuntimeInfo { get; set; }

        List<string> CompareDifference(IEntity other);
    }
}
