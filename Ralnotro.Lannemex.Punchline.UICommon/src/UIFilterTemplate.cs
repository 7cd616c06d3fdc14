/*
 * Builds the filter trees behind filter templates. A FilterTemplateObject and an EntityType
 * resolve either to a copy of a custom template's stored filters or, for a built-in template type,
 * to a prepared condition on one field. Most built-in conditions come from BuildSingleFilter,
 * which wraps one filter from UIFilterFactory in an And group that holds an Or group, which in
 * turn holds an And group. GetNoWildcardAdFilters builds the same shape with many NotContains
 * filters. A null result means the template has no filter for that entity type.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Metadata;


namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 我们根据选择的过滤模板加载合适的过滤器组
    /// </summary>
    public static class SystemFiltersProvider
    {
        /// <summary>
        /// Entry point that takes a whole template object. Custom templates apply only to the
        /// entity type they were made for; built-in types go to the overload keyed by
        /// FilterTemplateType.
        /// </summary>
        public static FilterGroup GetFilters(FilterTemplateObject filterTemplateObject, EntityType entityType)
        {
            if (filterTemplateObject.FilterTemplateType==FilterTemplateType.CustomType)
            {
               
                // The extension is cast to FilterTempalte to read its target type, so a custom
                // template whose extension is another type throws InvalidCastException here. A
                // mismatch, such as a keyword template viewed for ads, returns null.
                if (entityType == ((FilterTempalte)filterTemplateObject.FilterTempalteExtension).TargetEntityType)
                {
                    // The stored filters are copied into a fresh And group with its own list, so
                    // later additions to this group leave the template's QueryFilters list
                    // unchanged, though the filter objects themselves are shared. AddRange throws
                    // if QueryFilters is null.
                    FilterGroup filterGroup= new FilterGroup() { FilterType = FilterType.And };
                    filterGroup.Filters = new List<IFilter>();
                    filterGroup.Filters.AddRange(filterTemplateObject.FilterTempalteExtension.QueryFilters);
                    return filterGroup;
                }
                else
                {
                    return null;
                }
                
            }
            else
            {
                return GetFilters(filterTemplateObject.FilterTemplateType, entityType);
            }
        }

        /// <summary>
        /// Maps a built-in template type to its builder. Status and sync-status types cover
        /// campaigns, ad groups, keywords and ads. Pending and rejected exist only for keywords and
        /// ads, DuplicatedKeywords only for keywords, and NoWildcardAd only for ads. Any other
        /// pairing, and any template type not listed, returns null, which callers must treat as no
        /// filter.
        /// </summary>
        public static FilterGroup GetFilters(FilterTemplateType filterTemplateType, EntityType entityType)
        {
            
            switch (filterTemplateType)
            {
                case FilterTemplateType.IsEnabled:
                    return GetIsEnabledFilters(entityType);
                case FilterTemplateType.IsPaused:
                    return GetIsPausedFilters(entityType);
                case FilterTemplateType.IsPending:
                    {
                        if (entityType == EntityType.Keyword)
                            return GetKeywordIsPendingFilters();
                        else if (entityType == EntityType.Ad)
                            return GetAdIsPendingFilters();
                        else
                            return null;
                    }
                case FilterTemplateType.IsReject:
                    {
                        if (entityType == EntityType.Keyword)
                            return GetKeywordIsRejectFilters();
                        else if (entityType == EntityType.Ad)
                            return GetAdIsRejectFilters();
                        else
                            return null;
                    }
                case FilterTemplateType.Add:
                    return GetAddFilters(entityType);
                case FilterTemplateType.Edit:
                    return GetEditFilters(entityType);
                case FilterTemplateType.Delete:
                    return GetDeleteFilters(entityType);
                case FilterTemplateType.DuplicatedKeywords:
                    {
                        if (entityType == EntityType.Keyword)
                            return GetDuplicatedKeywordsFilters();
                        else
                            return null;
                    }
                case FilterTemplateType.NoWildcardAd:
                    {
                        if (entityType == EntityType.Ad)
                            return GetNoWildcardAdFilters();
                        else
                            return null;
                    }

            }

            return null;
        }

        /// <summary>
        /// Dispatches on entity type, and entity types other than the four listed get null; the
        /// paused, add, edit and delete dispatchers below follow the same pattern.
        /// </summary>
        public static FilterGroup GetIsEnabledFilters(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return GetCampaignIsEnabledFilters();
                case EntityType.AdGroup:
                    return GetAdGroupIsEnabledFilters();
                case EntityType.Keyword:
                    return GetKeywordIsEnabledFilters();
                case EntityType.Ad:
                    return GetAdIsEnabledFilters();
            }

            return null;
        }

        #region 状态已启用
        /// <summary>
        /// Each of these tests the entity's own status field for equality with its Enabled value;
        /// the boxed enum value itself, not a string, becomes the filter value.
        /// </summary>
        public static FilterGroup GetCampaignIsEnabledFilters()
        {
            return BuildSingleFilter(CompareType.Equal, CampaignStatus.Enabled, FieldMetadata.CAMPAIGNSTATUS.FieldName);
        }


        public static FilterGroup GetAdGroupIsEnabledFilters()
        {
            return BuildSingleFilter(CompareType.Equal, AdGroupStatus.Enabled, FieldMetadata.ADGROUPSTATUS.FieldName);
        }

        public static FilterGroup GetKeywordIsEnabledFilters()
        {
            return BuildSingleFilter(CompareType.Equal, KeywordStatus.Enabled, FieldMetadata.KEYWORDSTATUS.FieldName);
        }

        public static FilterGroup GetAdIsEnabledFilters()
        {
            return BuildSingleFilter(CompareType.Equal, AdStatus.Enabled, FieldMetadata.ADSTATUS.FieldName);
        }

        #endregion

        #region 状态已暂停
        public static FilterGroup GetIsPausedFilters(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return GetCampaignIsPausedFilters();
                case EntityType.AdGroup:
                    return GetAdGroupIsPausedFilters();
                case EntityType.Keyword:
                    return GetKeywordIsPausedFilters();
                case EntityType.Ad:
                    return GetAdIsPausedFilters();
            }

            return null;
        }

        /// <summary>
        /// Same shape as the enabled filters, matching the Paused value of each entity's status
        /// field instead.
        /// </summary>
        public static FilterGroup GetCampaignIsPausedFilters()
        {
            return BuildSingleFilter(CompareType.Equal, CampaignStatus.Paused, FieldMetadata.CAMPAIGNSTATUS.FieldName);
        }


        public static FilterGroup GetAdGroupIsPausedFilters()
        {
            return BuildSingleFilter(CompareType.Equal, AdGroupStatus.Paused, FieldMetadata.ADGROUPSTATUS.FieldName);
        }

        public static FilterGroup GetKeywordIsPausedFilters()
        {
            return BuildSingleFilter(CompareType.Equal, KeywordStatus.Paused, FieldMetadata.KEYWORDSTATUS.FieldName);
        }

        public static FilterGroup GetAdIsPausedFilters()
        {
            return BuildSingleFilter(CompareType.Equal, AdStatus.Paused, FieldMetadata.ADSTATUS.FieldName);
        }

        #endregion

        #region 审核状态-待审核，审核状态-已拒绝
        /// <summary>
        /// Pending and rejected are values of the same status fields that enabled and paused use,
        /// so these filters compare the keyword and ad status fields too.
        /// </summary>
        public static FilterGroup GetKeywordIsPendingFilters()
        {
            return BuildSingleFilter(CompareType.Equal, KeywordStatus.Pending, FieldMetadata.KEYWORDSTATUS.FieldName);
        }

        public static FilterGroup GetKeywordIsRejectFilters()
        {
            return BuildSingleFilter(CompareType.Equal, KeywordStatus.Reject, FieldMetadata.KEYWORDSTATUS.FieldName);
        }


        public static FilterGroup GetAdIsPendingFilters()
        {
            return BuildSingleFilter(CompareType.Equal, AdStatus.Pending, FieldMetadata.ADSTATUS.FieldName);
        }

        public static FilterGroup GetAdIsRejectFilters()
        {
            return BuildSingleFilter(CompareType.Equal, AdStatus.Reject, FieldMetadata.ADSTATUS.FieldName);
        }

        #endregion

        #region 新增

        public static FilterGroup GetAddFilters(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return GetCampaignAddFilters();
                case EntityType.AdGroup:
                    return GetAdGroupAddFilters();
                case EntityType.Keyword:
                    return GetKeywordAddFilters();
                case EntityType.Ad:
                    return GetAdAddFilters();
            }

            return null;
        }

        /// <summary>
        /// The add, edit and delete filters test the sync status field rather than the status
        /// field: LocalNew here, and LocalUpdated and LocalDeleted in the regions below.
        /// </summary>
        public static FilterGroup GetCampaignAddFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalNew, FieldMetadata.CAMPAIGNSYNCSTATUS.FieldName);
        }


        public static FilterGroup GetAdGroupAddFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalNew, FieldMetadata.ADGROUPSYNCSTATUS.FieldName);
        }

        public static FilterGroup GetKeywordAddFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalNew, FieldMetadata.KEYWORDSYNCSTATUS.FieldName);
        }

        public static FilterGroup GetAdAddFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalNew, FieldMetadata.ADSYNCSTATUS.FieldName);
        }

        #endregion


        #region 修改

        public static FilterGroup GetEditFilters(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return GetCampaignEditFilters();
                case EntityType.AdGroup:
                    return GetAdGroupEditFilters();
                case EntityType.Keyword:
                    return GetKeywordEditFilters();
                case EntityType.Ad:
                    return GetAdEditFilters();
            }

            return null;
        }

        public static FilterGroup GetCampaignEditFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalUpdated, FieldMetadata.CAMPAIGNSYNCSTATUS.FieldName);
        }


        public static FilterGroup GetAdGroupEditFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalUpdated, FieldMetadata.ADGROUPSYNCSTATUS.FieldName);
        }

        public static FilterGroup GetKeywordEditFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalUpdated, FieldMetadata.KEYWORDSYNCSTATUS.FieldName);
        }

        public static FilterGroup GetAdEditFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalUpdated, FieldMetadata.ADSYNCSTATUS.FieldName);
        }


        #endregion

        #region 删除 

        public static FilterGroup GetDeleteFilters(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return GetCampaignDeleteFilters();
                case EntityType.AdGroup:
                    return GetAdGroupDeleteFilters();
                case EntityType.Keyword:
                    return GetKeywordDeleteFilters();
                case EntityType.Ad:
                    return GetAdDeleteFilters();
            }

            return null;
        }

        public static FilterGroup GetCampaignDeleteFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalDeleted, FieldMetadata.CAMPAIGNSYNCSTATUS.FieldName);
        }


        public static FilterGroup GetAdGroupDeleteFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalDeleted, FieldMetadata.ADGROUPSYNCSTATUS.FieldName);
        }

        public static FilterGroup GetKeywordDeleteFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalDeleted, FieldMetadata.KEYWORDSYNCSTATUS.FieldName);
        }

        public static FilterGroup GetAdDeleteFilters()
        {
            return BuildSingleFilter(CompareType.Equal, SyncStatusType.LocalDeleted, FieldMetadata.ADSYNCSTATUS.FieldName);
        }

        #endregion



        /// <summary>
        /// Builds nothing and returns null, so through GetFilters the DuplicatedKeywords template
        /// gives null even for keywords.
        /// </summary>
        public static FilterGroup GetDuplicatedKeywordsFilters()
        {
            return null;
        }

        /// <summary>
        /// Matches ads whose title and first description contain none of the strings in
        /// EntityLimitation.AdWildCards. For each field it adds one Or group holding one And group,
        /// with one NotContains filter per wildcard, and the outer And joins the two fields. With
        /// three wildcard strings, for example, the tree holds two Or groups of three NotContains
        /// conditions each, six in all. An empty wildcard array leaves both inner groups empty.
        /// </summary>
        public static FilterGroup GetNoWildcardAdFilters()
        {
            FilterGroup filterGroup =new FilterGroup();
            filterGroup.FilterType=FilterType.And;
            filterGroup.Filters=new List<IFilter>();

            string[] noWildcards = EntityLimitation.AdWildCards;
            List<string> adFields = new List<string>() { FieldMetadata.ADTITLE.FieldName, FieldMetadata.ADDESCRIPTION1.FieldName };

            foreach (string adField in adFields)
            {
                FilterGroup filterInnerGroup = new FilterGroup();
                filterInnerGroup.FilterType = FilterType.Or;
                filterInnerGroup.Filters = new List<IFilter>();


                FilterGroup filterInnerGroup2 = new FilterGroup();
                filterInnerGroup2.FilterType = FilterType.And;
                filterInnerGroup2.Filters = new List<IFilter>();

                foreach (string wildCard in noWildcards)
                {


                    IFilter filterGroup2;
                    // The result is cast to NotContainsFilter to set the wildcard as its value,
                    // which depends on FilterFactory returning that type for
                    // CompareType.NotContains. The node added to the group is the out value, as in
                    // BuildSingleFilter.
                    var filter = UIFilterFactory.Get(CompareType.NotContains, adField, out filterGroup2);
                    ((NotContainsFilter)filter).Value = wildCard;

                    filterInnerGroup2.Filters.Add(filterGroup2);

                }


                filterInnerGroup.Filters.Add(filterInnerGroup2);
                filterGroup.Filters.Add(filterInnerGroup);

            }



            return filterGroup;
        }

        /// <summary>
        /// 根据CompareType，fieldName构造一个FilterGroup对象
        /// </summary>
        /// <param name="compareType"></param>
        /// <param name="compareValue"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static FilterGroup BuildSingleFilter(CompareType compareType, object compareValue, string fieldName)
        {
            // The three levels form an And of Or groups of And groups, the same shape
            // GetNoWildcardAdFilters builds. Here each level holds exactly one entry, so the tree
            // reduces to the single condition of fieldName compared with compareValue by
            // compareType.
            FilterGroup filtersGroup = new FilterGroup();
            filtersGroup.FilterType = FilterType.And;
            filtersGroup.Filters = new List<IFilter>();

            FilterGroup filterInnerGroup = new FilterGroup();
            filterInnerGroup.FilterType = FilterType.Or;
            filterInnerGroup.Filters = new List<IFilter>();

            FilterGroup filterInnerGroup2 = new FilterGroup();
            filterInnerGroup2.FilterType = FilterType.And;
            filterInnerGroup2.Filters = new List<IFilter>();


            IFilter filterGroup2;
            // The factory returns the FilterItem to configure and, through the out parameter, the
            // node from ResolveNull that is placed in the tree.
            var filter = UIFilterFactory.Get(compareType, fieldName, out filterGroup2);

            filter.FieldName = fieldName;
            // Only ValueFilter kinds carry a value; for any other filter type compareValue is
            // ignored.
            if (filter is ValueFilter)
            {
                ValueFilter filterOfValue = filter as ValueFilter;
                filterOfValue.Value = compareValue;
            }

            filterInnerGroup2.Filters.Add(filterGroup2);
            filterInnerGroup.Filters.Add(filterInnerGroup2);
            filtersGroup.Filters.Add(filterInnerGroup);


            return filtersGroup;
        }
    }

    /// <summary>
    /// 带有是否转换过的标识信息的Group,用来在UI界面上传递给后台查询的条件
    /// </summary>
    public class CustomFilterGroup
    {
        /// <summary>
        /// Both groups start as new empty FilterGroup instances from their field initializers, so
        /// reading either property before assignment gives an empty group rather than null; the
        /// setters accept any value, including null.
        /// </summary>
        public FilterGroup ConvertedFilterGroup
        {
            get
            {
                return _convertedFilterGroup;
            }
            set
            {
                _convertedFilterGroup = value;
            }
        }
        private FilterGroup _notConvertedFilterGroup = new FilterGroup();

        public FilterGroup NotConvertedFilterGroup
        {
            get
            {
                return _notConvertedFilterGroup;
            }
            set
            {
                _notConvertedFilterGroup = value;
            }
        }
        private FilterGroup _convertedFilterGroup = new FilterGroup();
    }


    /// <summary>
    /// Wraps FilterFactory so the created item already carries its field name, and the ResolveNull
    /// result is ready for insertion into a group.
    /// </summary>
    public static class UIFilterFactory
    {
        public static FilterItem Get(CompareType compareType, string fieldName, out IFilter filterGroup)
        {
            // FieldName is assigned before ResolveNull runs. Callers then set the comparison value
            // on the returned item, not on the out node, which is what they add to their groups.
            FilterItem ret = FilterFactory.Get(compareType);
            ret.FieldName = fieldName;
            filterGroup = ret.ResolveNull();

            return ret;
        }
    }
}
