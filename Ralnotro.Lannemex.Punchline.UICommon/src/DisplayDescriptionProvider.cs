/*
 * Maps a conflict status to a longer Chinese description of that conflict for display; statuses
 * without a case write a debug message and fall back to the enum's own name.
 */
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 显示项描述帮助类
    /// </summary>
    /// <remarks>
    /// 单一职责原则：1、减低类的复杂度，一个类只有一种职责；2、改变只有一个原因。
    /// </remarks>
    public static class DisplayDescriptionProvider
    {
        public static string GetConflictStatusTypeDescription(ConflictStatusType conflictStatusType)
        {
            switch (conflictStatusType)
            {
                case ConflictStatusType.None:
                    return "无冲突";
                case ConflictStatusType.Diff:
                    return "本地修改基于的版本与最新版本不一致";
                case ConflictStatusType.Duplicate:
                    return "本地有新建但是后台也新建了重名的实体";
                case ConflictStatusType.Deleted:
                    return "本地有修改但是后台对应实体已删除";
                // HigherAdGroupConfilict, HigherCampaignConflict and SameChange, which
                // DisplayNameProvider labels, have no case here, so they come back as their enum
                // names.
                default:
                    Debug.WriteLine("未处理的类型!");
                    return conflictStatusType.ToString();
            }
        }
    }
}
