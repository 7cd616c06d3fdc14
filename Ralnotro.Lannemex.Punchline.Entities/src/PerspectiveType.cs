/*
 * Small enums for perspective (entity, backup, conflict), whether campaign time intervals cover
 * all 24 hours, and whether campaign regions cover every region.
 */
using System.Runtime.Serialization;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public enum PerspectiveType
    {
        Entity = 0,    //实体
        Backup = 1,   //备份
        Conflict = 2,  //冲突
    }

    public enum CampaignTimeIntervalsType
    {
        IsNotAllCampaignTimeIntervals = 0, //Campaign的时间段不是全天(24小时都投放)  
        IsAllCampaignTimeIntervals = 1,    //Campaign的时间段是全天(24小时都投放)
    }

    /// <summary>
    /// Only this enum is marked for data-contract serialization. Its "all" member is 0, while the
    /// "all" member of the time-interval enum is 1.
    /// </summary>
    [DataContract]
    public enum CampaignRegionsType
    {
        [EnumMember]
        IsAllCampaignRegions = 0, //所有地域都投放
        [EnumMember]
        IsNotAllCampaignRegions = 1, //非全部地域投放
    }
}
