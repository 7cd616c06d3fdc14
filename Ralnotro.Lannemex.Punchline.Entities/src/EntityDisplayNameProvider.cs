/*
 * Turns entity enums into Chinese display labels. Six statically filled DuplexingContainer tables
 * pair campaign region and time-interval types, campaign, ad group, keyword and ad statuses, and
 * keyword match types with their labels. Each table-backed getter checks ContainsKey and throws
 * InvalidOperationException for a value that is not listed, so adding an enum member requires a
 * new table entry. Sync status is handled by a switch instead, and an unlisted value there returns
 * a generic label rather than throwing.
 */
using System;
using Ralnotro.Lannemex.Punchline.Common;
using System.Diagnostics;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public static class EntityDisplayNameProvider
    {
        /// <summary>
        /// CampaignTimeIntervalsType的显示名称描述.
        /// </summary>
        public static readonly DuplexingContainer<CampaignTimeIntervalsType, string> CampaignTimeIntervalsTypes =
            new DuplexingContainer<CampaignTimeIntervalsType, string>
                {
                    {CampaignTimeIntervalsType.IsNotAllCampaignTimeIntervals, "非全时段"},
                    {CampaignTimeIntervalsType.IsAllCampaignTimeIntervals, "全时段"},
                };

        /// <summary>
        /// CampaignRegionsType的显示名称描述.
        /// </summary>
        public static readonly DuplexingContainer<CampaignRegionsType, string> CampaignRegionsTypes =
            new DuplexingContainer<CampaignRegionsType, string>
                {
                    {CampaignRegionsType.IsNotAllCampaignRegions, "非全地域"},
                    {CampaignRegionsType.IsAllCampaignRegions, "全地域"},
                };

        /// <summary>
        /// CampaignStatus的显示名称描述.
        /// </summary>
        public static readonly DuplexingContainer<CampaignStatus, string> CampaignStatuses =
            new DuplexingContainer<CampaignStatus, string>
                {
                    {CampaignStatus.Paused, "暂停"},
                    {CampaignStatus.Enabled, "启用"},
                };

        /// <summary>
        /// AdgroupStatus的显示名称描述.
        /// </summary>
        public static readonly DuplexingContainer<AdGroupStatus, string> AdGroupStatuses =
            new DuplexingContainer<AdGroupStatus, string>
                {
                    {AdGroupStatus.Paused, "暂停"},
                    {AdGroupStatus.Enabled, "启用"},
                };

        /// <summary>
        /// KeywordStatus的显示名称描述.
        /// </summary>
        public static readonly DuplexingContainer<KeywordStatus, string> KeywordStatuses =
            new DuplexingContainer<KeywordStatus, string>
                {
                    {KeywordStatus.Paused, "暂停"},
                    {KeywordStatus.Enabled, "启用"},
                    {KeywordStatus.Pending, "待审核"},
                    {KeywordStatus.Reject, "审核不通过"},
                };

        /// <summary>
        /// AdStatus的显示名称描述.
        /// </summary>
        public static readonly DuplexingContainer<AdStatus, string> AdStatuses =
            new DuplexingContainer<AdStatus, string>
                {
                    {AdStatus.Paused, "暂停"},
                    {AdStatus.Enabled, "启用"},
                    {AdStatus.Pending, "待审核"},
                    {AdStatus.Reject, "审核不通过"}
                };

        /// <summary>
        /// 关键词匹配方式的显示名称描述.
        /// </summary>
        public static readonly DuplexingContainer<KeywordMatchType, string> KeywordMatchTypes =
            new DuplexingContainer<KeywordMatchType, string>
                {
                    {KeywordMatchType.Exact, "精确"},
                    {KeywordMatchType.Phrase, "短语"},
                    {KeywordMatchType.Broad, "广泛"},
                }; 


        /// <summary>
        /// 获取推广时段类型的显示名称.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetCampaignTimeIntervalsTypesDisplayName(CampaignTimeIntervalsType key)
        {
            // Only the two listed interval types resolve; any other value, such as an integer cast
            // to the enum, throws instead of returning null.
            if (!CampaignTimeIntervalsTypes.ContainsKey(key))
            {
                throw new InvalidOperationException("未处理的类型！");
            }
            else
            {
                return CampaignTimeIntervalsTypes.GetValue(key);
            }
        }

        /// <summary>
        /// 获取推广地域类型的显示名称.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetCampaignRegionsTypesDisplayName(CampaignRegionsType key)
        {
            // The same pattern for regions: whole-region and partial-region are the only two keys
            // in the table.
            if (!CampaignRegionsTypes.ContainsKey(key))
            {
                throw new InvalidOperationException("未处理的类型！");
            }
            else
            {
                return CampaignRegionsTypes.GetValue(key);
            }
        }

        /// <summary>
        /// 获取推广计划状态的显示名称.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetCampaignStatusDisplayName(CampaignStatus key)
        {
            // The campaign table holds just Paused and Enabled, so any other CampaignStatus value
            // ends up in the throw branch.
            if (!CampaignStatuses.ContainsKey(key))
            {
                throw new InvalidOperationException("未处理的类型！");
            }
            else
            {
                return CampaignStatuses.GetValue(key);
            }
        }

        /// <summary>
        /// 获取推广组状态的显示名称.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetAdGroupStatusDisplayName(AdGroupStatus key)
        {
            // Ad groups share the campaign labels, and again only Paused and Enabled are listed.
            if (!AdGroupStatuses.ContainsKey(key))
            {
                throw new InvalidOperationException("未处理的类型！");
            }
            else
            {
                return AdGroupStatuses.GetValue(key);
            }
        }

        /// <summary>
        /// 获取关键词的状态的显示名称.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetKeywordStatusDisplayName(KeywordStatus key)
        {
            // Keywords add review states to the table: pending and rejected resolve alongside
            // paused and enabled.
            if (!KeywordStatuses.ContainsKey(key))
            {
                throw new InvalidOperationException("未处理的类型！");
            }
            else
            {
                return KeywordStatuses.GetValue(key);
            }
        }

        /// <summary>
        /// 获取创意的状态的显示名称.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetAdStatusDisplayName(AdStatus key)
        {
            // Ads use the same four states and labels as keywords, kept in a separate table.
            if (!AdStatuses.ContainsKey(key))
            {
                throw new InvalidOperationException("未处理的类型！");
            }
            else
            {
                return AdStatuses.GetValue(key);
            }
        }

        /// <summary>
        /// 获取匹配选项的状态的显示名称.
        /// </summary>
        /// <param name="keywordMatchType"></param>
        /// <returns></returns>
        public static string GetKeywordMatchTypeDisplayName(KeywordMatchType keywordMatchType)
        {
            // Exact, phrase and broad are the three listed match types; this getter has no else
            // branch, but behaves the same as the others.
            if (!KeywordMatchTypes.ContainsKey(keywordMatchType))
            {
                throw new InvalidOperationException("未处理的类型！");
            }

            return KeywordMatchTypes.GetValue(keywordMatchType);
        }

        /// <summary>
        /// Get Display Name Of SyncStatus.
        /// </summary>
        /// <param name="syncStatusType"></param>
        /// <returns></returns>
        public static string GetSyncStatusDisplayName(SyncStatusType syncStatusType)
        {
            // Six sync states have fixed labels here rather than a lookup table.
            switch (syncStatusType)
            {
                case SyncStatusType.UpToDate:
                    return "无更改";                
                case SyncStatusType.LocalDeleted:
                    return "已删除";
                case SyncStatusType.LocalNew:
                    return "新建";
                case SyncStatusType.LocalUpdated:
                    return "有更改";
                case SyncStatusType.ChildrenDirty:
                    return "子级有更改";
                case SyncStatusType.DownloadConflict:
                    return "下载冲突";
            }
            // Debug.WriteLine only produces output in builds that define DEBUG; either way the
            // caller receives the fallback label and no exception.
            Debug.WriteLine("未处理的类型!");
            return "其他";
        }
    }
}
