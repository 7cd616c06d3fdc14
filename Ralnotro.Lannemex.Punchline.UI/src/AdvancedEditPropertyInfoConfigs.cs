/*
 * Holds, for each entity type, the fixed set of fields that support advanced editing and the edit
 * kinds each field allows. The static constructor creates one list per entity type, fills each
 * through its Init method, then wraps each in a ReadOnlyCollection exposed by a property.
 * GetAdvancedEditPropertyInfos picks the collection for an EntityType. All of this runs once, and
 * the Init methods are private, so the collections are not rebuilt later. The edit types listed
 * here feed the view and view model factories, and the field and type pairs are what
 * AdvancedEditCenter dispatches on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 高级编辑类：配置
    /// </summary>
    public static class AdvancedEditPropertyInfoConfigs
    {
        #region var

        /// <summary>
        /// 账户高级编辑
        /// </summary>
        private static readonly ReadOnlyCollection<AdvancedEditPropertyInfo> _accountPropertyInfos;
        /// <summary>
        /// 推广计划高级编辑
        /// </summary>
        private static readonly ReadOnlyCollection<AdvancedEditPropertyInfo> _campaignPropertyInfos;
        /// <summary>
        /// 推广组高级编辑
        /// </summary>
        private static readonly ReadOnlyCollection<AdvancedEditPropertyInfo> _adGroupPropertyInfos;
        /// <summary>
        /// 关键词高级编辑
        /// </summary>
        private static readonly ReadOnlyCollection<AdvancedEditPropertyInfo> _keywordPropertyInfos;
        /// <summary>
        /// 创意高级编辑
        /// </summary>
        private static readonly ReadOnlyCollection<AdvancedEditPropertyInfo> _adPropertyInfos;

        /// <summary>
        /// 账户
        /// </summary>
        private static readonly List<AdvancedEditPropertyInfo> _accountPropertyInfoList;
        /// <summary>
        /// 推广计划
        /// </summary>
        private static readonly List<AdvancedEditPropertyInfo> _campaignPropertyInfoList;
        /// <summary>
        /// 推广组
        /// </summary>
        private static readonly List<AdvancedEditPropertyInfo> _adGroupPropertyInfoList;
        /// <summary>
        /// 关键词
        /// </summary>
        private static readonly List<AdvancedEditPropertyInfo> _keywordPropertyInfoList;
        /// <summary>
        /// 创意
        /// </summary>
        private static readonly List<AdvancedEditPropertyInfo> _adPropertyInfoList;

        #endregion

        #region .ctor

        /// <summary>
        /// C# runs a static constructor once, before the first access to any member, so every
        /// property below sees fully built lists; an exception thrown here would make the whole
        /// class unusable for the rest of the process.
        /// </summary>
        static AdvancedEditPropertyInfoConfigs()
        {

            #region var

            // The lists must exist before the Init methods run, since each Init clears and fills
            // its own list.
            _accountPropertyInfoList = new List<AdvancedEditPropertyInfo>();

            _campaignPropertyInfoList = new List<AdvancedEditPropertyInfo>();

            _adGroupPropertyInfoList = new List<AdvancedEditPropertyInfo>();

            _keywordPropertyInfoList = new List<AdvancedEditPropertyInfo>();

            _adPropertyInfoList = new List<AdvancedEditPropertyInfo>();

            #endregion

            // The Init calls do not depend on each other; each one touches only its own list.
            InitAccountPropertyInfos();
            InitCampaignPropertyInfos();
            InitAdGroupPropertyInfos();
            InitKeywordPropertyInfos();
            InitAdPropertyInfos();

            // ReadOnlyCollection wraps the list rather than copying it, so callers get a view they
            // cannot add to or remove from, while the backing list stays private to this class.
            _accountPropertyInfos = new ReadOnlyCollection<AdvancedEditPropertyInfo>(_accountPropertyInfoList);
            _campaignPropertyInfos = new ReadOnlyCollection<AdvancedEditPropertyInfo>(_campaignPropertyInfoList);
            _adGroupPropertyInfos = new ReadOnlyCollection<AdvancedEditPropertyInfo>(_adGroupPropertyInfoList);
            _keywordPropertyInfos = new ReadOnlyCollection<AdvancedEditPropertyInfo>(_keywordPropertyInfoList);
            _adPropertyInfos = new ReadOnlyCollection<AdvancedEditPropertyInfo>(_adPropertyInfoList);
        }

        #endregion .ctor

        #region property

        /// <summary>
        /// Each property returns the same collection instance on every call.
        /// </summary>
        public static ReadOnlyCollection<AdvancedEditPropertyInfo> AccountPropertyInfos
        {
            get { return _accountPropertyInfos; }
        }

        public static ReadOnlyCollection<AdvancedEditPropertyInfo> CampaignPropertyInfos
        {
            get { return _campaignPropertyInfos; }
        }

        public static ReadOnlyCollection<AdvancedEditPropertyInfo> AdGroupPropertyInfos
        {
            get { return _adGroupPropertyInfos; }
        }

        public static ReadOnlyCollection<AdvancedEditPropertyInfo> KeywordPropertyInfos
        {
            get { return _keywordPropertyInfos; }
        }

        public static ReadOnlyCollection<AdvancedEditPropertyInfo> AdPropertyInfos
        {
            get { return _adPropertyInfos; }
        }

        #endregion property

        #region init

        /// <summary>
        /// 账户属性
        /// </summary>
        /// <returns></returns>
        private static void InitAccountPropertyInfos()
        {
            // Accounts get no editable fields, so AccountPropertyInfos is an empty collection
            // rather than null.
            _accountPropertyInfoList.Clear();
        }

        /// <summary>
        /// 推广计划属性
        /// </summary>
        /// <returns></returns>
        private static void InitCampaignPropertyInfos()
        {
            // Clear makes the Init start from an empty list, so the order callers receive is
            // exactly the order of the Add calls below.
            _campaignPropertyInfoList.Clear();

            //CampaignName
            AdvancedEditPropertyInfo campaignNamePropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.CAMPAIGNNAME);
            // These two types match the two cases CampaignAdvancedEditCeneter.AdvancedEditName
            // handles; a type added here without a matching case there would reach its default
            // branch and change nothing.
            campaignNamePropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AppendText };
            _campaignPropertyInfoList.Add(campaignNamePropertyInfo);

            //CampaignBudget
            AdvancedEditPropertyInfo campaignBudgetPropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.CAMPAIGNBUDGET);
            // NumericAdvancedEdit is the one case CampaignAdvancedEditCeneter.AdvancedEditBudget
            // handles for the budget.
            campaignBudgetPropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.NumericAdvancedEdit };
            _campaignPropertyInfoList.Add(campaignBudgetPropertyInfo);
        }

        /// <summary>
        /// 推广组属性
        /// </summary>
        /// <returns></returns>
        private static void InitAdGroupPropertyInfos()
        {
            _adGroupPropertyInfoList.Clear();

            #region common

            //组名
            AdvancedEditPropertyInfo adGroupNamePropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADGROUPNAME);
            adGroupNamePropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AppendText };
            _adGroupPropertyInfoList.Add(adGroupNamePropertyInfo);

            //出价
            AdvancedEditPropertyInfo adGroupPricePropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADGROUPPRICE);
            // A price gets only the numeric edit, which adds or subtracts an amount or a
            // percentage, optionally capped, and then rounds to two decimal places.
            adGroupPricePropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.NumericAdvancedEdit };
            _adGroupPropertyInfoList.Add(adGroupPricePropertyInfo);

            //广泛否定关键词
            AdvancedEditPropertyInfo adGroupNegativeKeywordsPropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADGROUPNEGATIVEKEYWORDS);
            // Each negative keyword field carries its own negative keyword edit type, so the view
            // model factory creates a different view model for each, though both share one view.
            adGroupNegativeKeywordsPropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AdGroupNegativeKeywordsAdvancedEdit };
            _adGroupPropertyInfoList.Add(adGroupNegativeKeywordsPropertyInfo);

            //精确否定关键词
            AdvancedEditPropertyInfo adGroupExactNegativeKeywordsPropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADGROUPEXACTNEGATIVEKEYWORDS);
            // Like the broad list, the exact list also offers ReplaceText next to its own list
            // edit type.
            adGroupExactNegativeKeywordsPropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AdGroupExactNegativeKeywordsAdvancedEdit };
            _adGroupPropertyInfoList.Add(adGroupExactNegativeKeywordsPropertyInfo);

            #endregion

        }

        /// <summary>
        /// 关键词属性
        /// </summary>
        /// <returns></returns>
        private static void InitKeywordPropertyInfos()
        {
            _keywordPropertyInfoList.Clear();

            #region common

            //出价
            AdvancedEditPropertyInfo keywordPricePropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.KEYWORDPRICE);
            // As with the group price, only numeric editing is offered for a keyword price.
            keywordPricePropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.NumericAdvancedEdit };
            _keywordPropertyInfoList.Add(keywordPricePropertyInfo);

            //目标用的URL
            AdvancedEditPropertyInfo keywordDestinationUrlPropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.KEYWORDDESTINATIONURL);
            // URL fields add UrlAdvancedEdit to the two text edits, giving the set, prefix,
            // suffix, delete-parameter and delete operations of AdvancedEditUrl.
            keywordDestinationUrlPropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AppendText, AdvancedEditType.UrlAdvancedEdit };
            _keywordPropertyInfoList.Add(keywordDestinationUrlPropertyInfo);

            #endregion

        }

        /// <summary>
        /// 创意属性
        /// </summary>
        /// <returns></returns>
        private static void InitAdPropertyInfos()
        {
            _adPropertyInfoList.Clear();

            #region common

            //title
            AdvancedEditPropertyInfo adTitlePropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADTITLE);
            // The title and first description are plain text fields with replace and append only.
            adTitlePropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AppendText };
            _adPropertyInfoList.Add(adTitlePropertyInfo);

            //Description1
            AdvancedEditPropertyInfo adDescription1PropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADDESCRIPTION1);
            adDescription1PropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AppendText };
            _adPropertyInfoList.Add(adDescription1PropertyInfo);

            //创意的目标URL
            AdvancedEditPropertyInfo adDestinationUrlPropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADDESTINATIONURL);
            // Both ad URLs get the same three edit types as the keyword destination URL.
            adDestinationUrlPropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AppendText, AdvancedEditType.UrlAdvancedEdit };
            _adPropertyInfoList.Add(adDestinationUrlPropertyInfo);

            //创意展现URL
            AdvancedEditPropertyInfo adDisplayUrlPropertyInfo = new AdvancedEditPropertyInfo(FieldMetadata.ADDISPLAYURL);
            adDisplayUrlPropertyInfo.AvailableAdvancedEditTypes = new List<AdvancedEditType>() { AdvancedEditType.ReplaceText, AdvancedEditType.AppendText, AdvancedEditType.UrlAdvancedEdit };
            _adPropertyInfoList.Add(adDisplayUrlPropertyInfo);

            #endregion

        }

        /// <summary>
        /// Returns the shared collection itself, so repeated calls for one type give the same
        /// instance.
        /// </summary>
        public static ReadOnlyCollection<AdvancedEditPropertyInfo> GetAdvancedEditPropertyInfos(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return AccountPropertyInfos;

                case EntityType.Campaign:
                    return CampaignPropertyInfos;

                case EntityType.AdGroup:
                    return AdGroupPropertyInfos;

                case EntityType.Keyword:
                    return KeywordPropertyInfos;

                case EntityType.Ad:
                    return AdPropertyInfos;

                // An EntityType outside the five listed returns null rather than an empty
                // collection, so callers must check for null; Account, by contrast, returns an
                // empty collection.
                default:
                    System.Diagnostics.Debug.WriteLine("未处理的类型!");
                    return null;
            }
        }
        #endregion
    }
}
