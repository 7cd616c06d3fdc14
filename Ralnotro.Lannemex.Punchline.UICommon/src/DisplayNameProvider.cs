/*
 * Static lookups that turn entity-layer enums (conflict status, area, compare operator, export
 * amount, management action, entity type, advanced edit type, external report source) and a bool
 * into Chinese labels for the UI. Each method is a single switch with no shared state, so calls
 * can come in any order. Unmatched values are handled in one of two ways. The area, export amount
 * and entity type lookups throw InvalidOperationException. The rest write a debug message and
 * return the enum's ToString() name, so a newly added member shows up as its raw identifier
 * instead of failing.
 */
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 显示项名称帮助类
    /// </summary>
    /// <remarks>
    /// 单一职责原则：1、减低类的复杂度，一个类只有一种职责；2、改变只有一个原因。
    /// </remarks>
    public static class DisplayNameProvider
    {
        /// <summary>
        /// Gives the short label for a conflict status and covers more statuses than
        /// DisplayDescriptionProvider, including HigherAdGroupConfilict, HigherCampaignConflict and
        /// SameChange.
        /// </summary>
        public static string GetConflictStatusTypeDisplayName(ConflictStatusType conflictStatusType)
        {
            switch (conflictStatusType)
            {
                case ConflictStatusType.None:
                    return "无冲突";
                case ConflictStatusType.Diff:
                    return "冲突";
                case ConflictStatusType.Duplicate:
                    return "已新建";
                case ConflictStatusType.Deleted:
                    return "已删除";
                case ConflictStatusType.HigherAdGroupConfilict:
                    return "所属分组已删除";
                case ConflictStatusType.HigherCampaignConflict:
                    return "所属计划已删除";
                case ConflictStatusType.SameChange:
                    return "相同操作";
                // Debug.WriteLine is conditional on the DEBUG symbol, so release builds return the
                // enum name without any message.
                default:
                    Debug.WriteLine("未处理的类型!");
                    return conflictStatusType.ToString();
            }
        }

        #region 从枚举类型取显示项

        /// <summary>
        /// An unlisted area has no fallback, because the default branch throws. Any member added to
        /// AreaType needs a case here before it can reach this method.
        /// </summary>
        public static string GetAreaTypeDisplayName(AreaType areaType)
        {
            switch (areaType)
            {
                case AreaType.NorthChina:
                    return "华北";
                case AreaType.SorthChina:
                    return "华南";
                case AreaType.EastChina:
                    return "华东";
                case AreaType.CenterChina:
                    return "华中";
                case AreaType.SorthWest:
                    return "西南";
                case AreaType.NorthEast:
                    return "东北";
                case AreaType.NorthWest:
                    return "西北";
                case AreaType.OthersProvince:
                    return "其他省份";
                default:
                    throw new System.InvalidOperationException("不支持的类型!");
            }
        }
        /// <summary>
        /// 取得BOOL类型的显示项
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetBoolDisplayName(bool value)
        {
            // True maps to the enabled label and false to the paused label, so every bool shown
            // through this method reads as enabled or paused.
            return value ? "启用" : "暂停";
        }
        /// <summary>
        /// Labels each CompareType operator. The Between, StartsWith and EndsWith cases and their
        /// negations use an ellipsis to mark where the operand text goes.
        /// </summary>
        public static string GetValueTypeDisplayName(CompareType compareType)
        {
            switch (compareType)
            {
                case CompareType.Equal:
                    return "等于";
                case CompareType.NotEqual:
                    return "不等于";
                case CompareType.GreaterThan:
                    return "大于";
                case CompareType.GreaterThanOrEqual:
                    return "大于或等于";
                case CompareType.LessThanOrEqual:
                    return "小于或等于";
                case CompareType.LessThan:
                    return "小于";
                case CompareType.Between:
                    return "在……之间";
                case CompareType.StartsWith:
                    return "以……开头";
                case CompareType.NotStartsWith:
                    return "不以……开头";
                case CompareType.EndsWith:
                    return "以……结尾";
                case CompareType.NotEndsWith:
                    return "不以……结尾";
                case CompareType.Contains:
                    return "包含";
                case CompareType.NotContains:
                    return "不包含";
                // IsNull and IsEmpty share one label, as do IsNotNull and IsNotEmpty, so the
                // returned text alone cannot tell them apart; compare the enum value when the
                // difference matters.
                case CompareType.IsNull:
                    return "为空";
                case CompareType.IsNotNull:
                    return "不为空";
                case CompareType.IsEmpty:
                    return "为空";
                case CompareType.IsNotEmpty:
                    return "不为空";
                default:
                    Debug.WriteLine("未处理的类型!");
                    return compareType.ToString();
            }
        }

        /// <summary>
        /// Numeric members return their count as digit text, for example E200 yields "200". EAll
        /// and ESelcted return words, so parsing the result as an int fails for those two.
        /// </summary>
        public static string GetExportAmountTypeDisplayName(ExportAmountType exportAmountType)
        {
            switch (exportAmountType)
            {
                case ExportAmountType.E10:
                    return "10";
                case ExportAmountType.E25:
                    return "25";
                case ExportAmountType.E50:
                    return "50";
                case ExportAmountType.E100:
                    return "100";
                case ExportAmountType.E200:
                    return "200";
                case ExportAmountType.E500:
                    return "500";
                case ExportAmountType.E1000:
                    return "1000";
                case ExportAmountType.EAll:
                    return "全部";
                case ExportAmountType.ESelcted:
                    return "选中项";
                // Any other value throws instead of falling back to its name.
                default:
                    throw new System.InvalidOperationException("未处理的类型!");
            }
        }

        /// <summary>
        /// Labels the four actions New, Edit, Delete and ResolveConflict; any other value returns
        /// its enum name.
        /// </summary>
        public static string GetManagementActionDisplayName(ManagementAction managementAction)
        {
            switch (managementAction)
            {
                case ManagementAction.New:
                    return "新建";
                case ManagementAction.Edit:
                    return "编辑";
                case ManagementAction.Delete:
                    return "删除";
                case ManagementAction.ResolveConflict:
                    return "解决冲突";
                default:
                    Debug.WriteLine("未处理的类型!");
                    return managementAction.ToString();
            }
        }

        /// <summary>
        /// Covers Account, Campaign, AdGroup, Keyword and Ad; any other EntityType value throws
        /// InvalidOperationException instead of returning a name.
        /// </summary>
        public static string GetEntityTypeDisplayName(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return "推广账户";
                case EntityType.Campaign:
                    return "推广计划";
                case EntityType.AdGroup:
                    return "推广组";
                case EntityType.Keyword:
                    return "关键词";
                case EntityType.Ad:
                    return "创意";
                default:
                    throw new System.InvalidOperationException("不支持的类型!");
            }
        }

        /// <summary>
        /// Returns the label for an advanced edit kind. AdGroupNegativeKeywordsAdvancedEdit and
        /// AdGroupExactNegativeKeywordsAdvancedEdit get separate labels, and unlisted kinds fall
        /// back to their enum name.
        /// </summary>
        public static string GetAdvancedEditTypeDisplayType(AdvancedEditType advancedEditType)
        {
            switch (advancedEditType)
            {
                case AdvancedEditType.ReplaceText:
                    return "文本替换";
                case AdvancedEditType.AppendText:
                    return "追加文本";
                case AdvancedEditType.NumericAdvancedEdit:
                    return "数值调整";
                case AdvancedEditType.UrlAdvancedEdit:
                    return "URL高级编辑";
                case AdvancedEditType.AdGroupNegativeKeywordsAdvancedEdit:
                    return "否定关键词高级编辑";
                case AdvancedEditType.AdGroupExactNegativeKeywordsAdvancedEdit:
                    return "精确否定关键词高级编辑";
                default:
                    Debug.WriteLine("未处理的类型!");
                    return advancedEditType.ToString();
            }
        }

        /// <summary>
        /// Only Baidu and None have labels, and None shows as unknown. Any other report source
        /// writes a debug message and returns its enum name.
        /// </summary>
        public static string GetExternalReportTypeDisplayName(ExternalReportType externalReportType)
        {
            switch (externalReportType)
            {
                case ExternalReportType.Baidu:
                    return "百度";
                case ExternalReportType.None:
                    return "未知";
                default:
                    Debug.WriteLine("未处理的类型!");
                    return externalReportType.ToString();
            }
        }
        #endregion

    }
}
