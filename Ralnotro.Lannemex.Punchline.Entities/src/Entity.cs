/*
 * Enumerations shared by the entity and validation code: entity kinds, validation behaviour, sync
 * and conflict states, edit actions, region levels, keyword match types, per-level status values
 * and geographic areas. Every member has an explicit integer, so reordering or inserting members
 * does not change existing numeric values. The validation methods take the per-level status and
 * match-type enums as parameters and accept every value of them.
 */
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.Entities {
    public enum EntityType {
        None = 0,
        Root = 1,
        Account = 2,
        Campaign = 3,
        AdGroup = 4,
        Keyword = 5,
        Ad = 6,
        // Names the sync, query and UI code use that have no entity above; kept after Ad.
        User = 7,
        Project = 8,
        KeywordConflict = 9,
        KeywordConflictOwnership = 10,
        All = 15,
        Filter = 16,
        Task = 17,
        Report = 18,
        Site = 19,
        LogJob = 20,
        Log = 21,
        ApplicationContext = 22,
    }

    public enum ValidationBehavior {
        None = 0,
        IgnoreParent = 1,
    }

    /// <summary>
    /// UpToDate is 0 and each other member is a distinct power of two, so several states can be
    /// OR-ed into one value and tested bit by bit.
    /// </summary>
    public enum SyncStatusType {
        UpToDate = 0,
        ChildrenDirty = 1, // campaign 's children
        LocalNew = 2, // 本地新增
        LocalUpdated = 4,
        LocalDeleted = 8,
        DownloadConflict = 16 // 下载冲突
    }

    /// <summary>
    /// 冲突类型
    /// </summary>
    public enum ConflictStatusType {
        None = 0,
        Diff = 1,
        Duplicate = 2,
        Deleted = 3,
        HigherCampaignConflict = 4, //因为campaign冲突而冲突,
        HigherAdGroupConfilict = 5, //因为adgroup冲突而冲突,
        SameChange = 6 // 冲突中用户一方的改变与服务器端得改变一致
    }

    /// <summary>
    /// 更新类型
    /// </summary>
    public enum OperationActionType {
        None = 0,
        New = 1, //新增
        Update = 2, //更新
        Delete = 4, //删除
        Query = 8, //查询
    }

    public enum RegionType {
        None = 0,
        All = 1,
        Province = 2,
        City = 3,
        Area = 10000,
    }

    public enum KeywordMatchType {
        Exact = 0,
        Phrase = 1,
        Broad = 2,
    }

    public enum CampaignStatus {
        Enabled = 0,
        Paused = 1,
    }

    public enum AdGroupStatus {
        Enabled = 0,
        Paused = 1,
    }

    public enum KeywordStatus {
        Enabled = 0,
        Paused = 1,
        Pending = 2,
        Reject = 3,
    }

    public enum AdStatus {
        Enabled = 0,
        Paused = 1,
        Pending = 2,
        Reject = 3,
    }

    public enum AreaType {
        None = 0,
        NorthChina = 1, //华北
        SorthChina = 2, //华南
        EastChina = 3, //华东
        CenterChina = 4,//中部
        SorthWest = 5,//西南
        NorthEast = 6,//东北
        NorthWest = 7,//西北
        OthersProvince = 8,//港澳台
        Others = 9999,
    }
}
