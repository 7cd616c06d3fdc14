/*
 * Builds a fixed set of column descriptions for five entity types: account, campaign, ad group,
 * keyword and ad. Each description says how one bound field is shown, sorted, filtered and copied.
 * The static constructor calls one Init method per type, and each of these fills its private
 * List<PropertyInfo> in order. The constructor then wraps every list in a ReadOnlyCollection,
 * which the public properties and GetPropertyConfig return. The Init methods are private and are
 * called only from the static constructor, so the lists are built once per process and callers get
 * the same collection objects every time. Several entries read DataTemplates from
 * Application.Current.Resources, so the class must first be touched after the WPF application and
 * its resources exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;

using EntityType = Ralnotro.Lannemex.Punchline.Entities.EntityType;
using ValueType = Ralnotro.Lannemex.Punchline.UICommon.ValueType;

using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class OperationResultPropertyConfig
    {
        #region [ Fields ]

        /// <summary>
        /// Read-only views returned to callers. Each one wraps the matching list declared below, so
        /// it shows that list's contents directly rather than a snapshot taken when it was made.
        /// </summary>
        private static readonly ReadOnlyCollection<PropertyInfo> _accountPropertyInfos;
        private static readonly ReadOnlyCollection<PropertyInfo> _campaignPropertyInfos;
        private static readonly ReadOnlyCollection<PropertyInfo> _adGroupPropertyInfos;
        private static readonly ReadOnlyCollection<PropertyInfo> _keywordPropertyInfos;
        private static readonly ReadOnlyCollection<PropertyInfo> _adPropertyInfos;

        /// <summary>
        /// Backing lists filled by the Init methods. The order of the Add calls sets the order of
        /// the entries in each exposed collection, and that order is what callers see.
        /// </summary>
        private static readonly List<PropertyInfo> _accountPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _campaignPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _adGroupPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _keywordPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _adPropertyInfoList = new List<PropertyInfo>();
        #endregion

        #region [ Ctors ]

        /// <summary>
        /// Runs once, on first use of any member. The lists are filled first and then wrapped. If
        /// any Init throws, the runtime reports a TypeInitializationException, and every later
        /// access to the class fails the same way. One way this happens is when Application.Current
        /// is null at that moment, because the resource lookups dereference it.
        /// </summary>
        static OperationResultPropertyConfig()
        {
            InitAccountPropertyInfos();
            InitCampaignPropertyInfos();
            InitAdGroupPropertyInfos();
            InitKeywordPropertyInfos();
            InitAdPropertyInfos();

            // ReadOnlyCollection keeps a reference to the list instead of copying it. Callers
            // cannot add or remove entries through it, but the private list behind it can still
            // change.
            _accountPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_accountPropertyInfoList);
            _campaignPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_campaignPropertyInfoList);
            _adGroupPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_adGroupPropertyInfoList);
            _keywordPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_keywordPropertyInfoList);
            _adPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_adPropertyInfoList);
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Returns the same instance on every call. These five properties and GetPropertyConfig are
        /// the class's only ways to reach the lists.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> AccountPropertyInfos
        {
            get { return _accountPropertyInfos; }
        }

        public static ReadOnlyCollection<PropertyInfo> CampaignPropertyInfos
        {
            get { return _campaignPropertyInfos; }
        }

        public static ReadOnlyCollection<PropertyInfo> AdGroupPropertyInfos
        {
            get { return _adGroupPropertyInfos; }
        }

        public static ReadOnlyCollection<PropertyInfo> KeywordPropertyInfos
        {
            get { return _keywordPropertyInfos; }
        }

        public static ReadOnlyCollection<PropertyInfo> AdPropertyInfos
        {
            get { return _adPropertyInfos; }
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Fills the account list with three entries in this order: sync status, name, budget.
        /// Calling Clear first means the method produces exactly these entries even if it runs
        /// again.
        /// </summary>
        private static void InitAccountPropertyInfos()
        {
            _accountPropertyInfoList.Clear();

            #region 账户状态

            // A narrow marker column. It is frozen, cannot be sorted or removed, has no header and
            // is at least 20 wide. A resource template draws it instead of text. Copying is turned
            // off, so no clipboard binding is set. Filter choices come from
            // AllSyncStatus.Instance: each item's Value is the selected value and its DisplayName
            // is the label. The account version uses its own template key and is marked read-only.
            var syncStatusInfo = new PropertyInfo(Metadata.FieldMetadata.ACCOUNTSYNCSTATUS)
                {
                    Field = "EntityObject.Entity.SyncStatus",

                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = false,
                    IsRemovable = false,
                    IsHeaderNeeded = false,
                    MinWidth = 20,
                    CellDataTemplate = Application.Current.Resources[@"AccountSyncStausTypeDateTemplate"] as DataTemplate,
                    CanCopy = false,
                    FilterAvailableItemsSourceType = typeof (Entities.SyncStatusType),
                    FilterAvailableItemsSource = AllSyncStatus.Instance,
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                    IsReadonly = true
                };
            _accountPropertyInfoList.Add(syncStatusInfo);

            #endregion
            #region 账户名

            // Field paths are resolved against each row object. The name lives on EntityObject
            // itself, while the other fields live one level deeper on EntityObject.Entity. Bold
            // text is set only on this account name column, not on the name columns of the other
            // lists.
            var nameInfo = new PropertyInfo(Metadata.FieldMetadata.ACCOUNTDISPLAYNAME)
                {
                    Field = "EntityObject.Name",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    CellFontWeight = FontWeights.Bold,
                    ClipboardContentBinding = new Binding(@"EntityObject.Name"),
                    IsReadonly = true,
                };
            _accountPropertyInfoList.Add(nameInfo);

            #endregion
            #region 推广账户预算

            // The decimal budget is right-aligned and uses the shared float format. When the
            // budget is null, the converter shows its fixed placeholder text instead. Unlike the
            // campaign budget, this entry is editable (IsReadonly false) but leaves IsNullAllowed
            // unset.
            var budgetInfo = new PropertyInfo(Metadata.FieldMetadata.ACCOUNTBUDGET)
                {
                    Field = "EntityObject.Entity.Budget",

                    ValueType = ValueType.Float,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    Format = PropertyConfigs.FloatNumberDisplayFormat,
                    IsReadonly = false,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Budget"),
                    DisplayConverter = new NullableDecimalDisplayConverter()
                    {
                        NullValueDisplayName = "未设置"
                    }
                };
            // With this Add the account list has three entries, and
            // GetPropertyConfig(EntityType.Account) returns exactly these.
            _accountPropertyInfoList.Add(budgetInfo);
            #endregion
        }

        /// <summary>
        /// Builds the campaign list with eight entries in this order: sync status, name, status,
        /// budget, schedule, region, start date, end date. The first three are frozen and the rest
        /// are not.
        /// </summary>
        private static void InitCampaignPropertyInfos()
        {
            _campaignPropertyInfoList.Clear();

            #region 推广计划状态

            // The same marker column as the account one, but it uses the shared sync-status
            // template key and leaves IsReadonly unset. Resource keys are matched exactly as
            // spelled, so a key that differs from the dictionary yields a null template.
            var syncStatusInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNSYNCSTATUS)
            {
                Field = "EntityObject.Entity.SyncStatus",

                ValueType = ValueType.Bool,
                IsFilterable = false,
                IsFrozen = true,
                IsOrderable = false,
                IsRemovable = false,
                IsHeaderNeeded = false,
                MinWidth = 20,
                CellDataTemplate = Application.Current.Resources[@"SyncStausTypeDateTemplate"] as DataTemplate,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(Entities.SyncStatusType),
                FilterAvailableItemsSource = AllSyncStatus.Instance,
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
            };
            _campaignPropertyInfoList.Add(syncStatusInfo);

            #endregion
            #region 推广计划名

            // A plain text name column, left-aligned and frozen. Its clipboard binding copies the
            // same path that is displayed.
            var nameInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNNAME)
                {
                    Field = "EntityObject.Name",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    ClipboardContentBinding = new Binding(@"EntityObject.Name")
                };
            _campaignPropertyInfoList.Add(nameInfo);
                
            #endregion
            #region 推广计划状态
            // One converter instance is used both for the cell display and for the clipboard
            // binding. As a result, copied text goes through the same conversion as the shown text
            // rather than being the raw Status value.
            var statusDisplayConverter = new CampaignStatusDisplayConverter();
            // Filter items come from AllCampaignStatus.Instance and are read through their Value
            // and DisplayName members. FilterAvailableItemsSourceType is set to the
            // Entities.CampaignStatus type.
            var statusInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNSTATUS)
                {
                    Field = "EntityObject.Entity.Status",

                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    DisplayConverter = statusDisplayConverter,
                    FilterAvailableItemsSourceType = typeof(Entities.CampaignStatus),
                    FilterAvailableItemsSource = AllCampaignStatus.Instance,
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Status")
                        {
                            Converter = statusDisplayConverter
                        }
                };
            _campaignPropertyInfoList.Add(statusInfo);

            #endregion
            #region 推广计划预算

            // Sets IsNullAllowed to true, so a campaign may have no budget, and the display
            // converter then shows its placeholder text. The clipboard binding has no converter,
            // so it carries the raw Budget value rather than that placeholder.
            var budgetInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNBUDGET)
                {
                    Field = "EntityObject.Entity.Budget",

                    ValueType = ValueType.Float,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    Format = PropertyConfigs.FloatNumberDisplayFormat,
                    IsNullAllowed = true,
                    DisplayConverter = new NullableDecimalDisplayConverter()
                    {
                        NullValueDisplayName = "未设置"
                    },
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Budget")
                };
            _campaignPropertyInfoList.Add(budgetInfo);
        

        #endregion
            #region 推广计划日程

        // The cell is drawn by a resource template. The clipboard, however, binds ScheduleInfo,
        // which is a different property from Field, and turns it into text with
        // CampaignScheduleClipboardConverter. Changing Field alone does not change what gets
        // copied.
        var scheduleInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNSCHEDULE)
        {
            Field = "EntityObject.Entity.Schedule",

            ValueType = ValueType.Custom,
            IsFilterable = false,
            IsFrozen = false,
            IsOrderable = true,
            IsRemovable = true,
            ContentAlignment = TextAlignment.Right,
            CellDataTemplate = Application.Current.Resources[@"CampaignScheduleDisplayCellTemplate"] as DataTemplate,
            ClipboardContentBinding = new Binding(@"EntityObject.Entity.ScheduleInfo")
                {
                    Converter = new CampaignScheduleClipboardConverter()
                }
        };
            
            _campaignPropertyInfoList.Add(scheduleInfo);

        #endregion
        #region 推广计划推广地域

        // Works the same way as the schedule entry. The cell template shows Region, while the
        // clipboard binds RegionInfo and passes it through CampaignRegionsClipboardConverter.
        var regionInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNREGION)
        {
            Field = "EntityObject.Entity.Region",

            ValueType = ValueType.Custom,
            IsFilterable = false,
            IsFrozen = false,
            IsOrderable = true,
            IsRemovable = true,
            ContentAlignment = TextAlignment.Right,
            CellDataTemplate = Application.Current.Resources[@"CampaignRegionDisplayCellTemplate"] as DataTemplate,
            ClipboardContentBinding = new Binding(@"EntityObject.Entity.RegionInfo")
                {
                    Converter = new CampaignRegionsClipboardConverter()
                }
        };
            _campaignPropertyInfoList.Add(regionInfo);

        #endregion

        #region [ 开始日期 ]

        // A nullable date formatted with the shared date-time format. No placeholder property is
        // set on NullableDatetimeDisplayConverter, so a missing date is shown however that
        // converter handles null by default. The clipboard gets the raw value.
        var startDateInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNSTARTDATE)
        {
            Field = "EntityObject.Entity.StartDate",

            ValueType = ValueType.DateTime,
            IsFilterable = false,
            IsFrozen = false,
            IsOrderable = true,
            IsRemovable = true,
            ContentAlignment = TextAlignment.Right,
            Format = PropertyConfigs.DateTimeDisplayFormat,
            IsNullAllowed = true,
            DisplayConverter = new NullableDatetimeDisplayConverter(),
            ClipboardContentBinding = new Binding(@"EntityObject.Entity.StartDate")
        };
        _campaignPropertyInfoList.Add(startDateInfo);

        #endregion
            #region [ 结束日期 ]

        // Configured exactly like the start date entry except for its metadata key and bound path.
        var endDateInfo = new PropertyInfo(Metadata.FieldMetadata.CAMPAIGNENDDATE)
        {
            Field = "EntityObject.Entity.EndDate",

            ValueType = ValueType.DateTime,
            IsFilterable = false,
            IsFrozen = false,
            IsOrderable = true,
            IsRemovable = true,
            ContentAlignment = TextAlignment.Right,
            Format = PropertyConfigs.DateTimeDisplayFormat,
            IsNullAllowed = true,
            DisplayConverter = new NullableDatetimeDisplayConverter(),
            ClipboardContentBinding = new Binding(@"EntityObject.Entity.EndDate")
        };
            _campaignPropertyInfoList.Add(endDateInfo);

        #endregion
        }

        /// <summary>
        /// Builds the ad group list with six entries in this order: sync status, name, status,
        /// default price, negative keywords, exact negative keywords.
        /// </summary>
        private static void InitAdGroupPropertyInfos()
        {
            _adGroupPropertyInfoList.Clear();

            #region 推广组的状态

            // The same frozen marker column as in the campaign list, using the same resource
            // template key and the same sync-status filter source.
            var syncStatusInfo = new PropertyInfo(Metadata.FieldMetadata.ADGROUPSYNCSTATUS)
                {
                    Field = "EntityObject.Entity.SyncStatus",

                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = false,
                    IsRemovable = false,
                    IsHeaderNeeded = false,
                    MinWidth = 20,
                    CellDataTemplate = Application.Current.Resources[@"SyncStausTypeDateTemplate"] as DataTemplate,
                    CanCopy = false,
                    FilterAvailableItemsSourceType = typeof (Entities.SyncStatusType),
                    FilterAvailableItemsSource = AllSyncStatus.Instance,
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                };
            _adGroupPropertyInfoList.Add(syncStatusInfo);

            #endregion
            #region 推广组名

            var nameInfo = new PropertyInfo(Metadata.FieldMetadata.ADGROUPNAME)
                {
                    Field = "EntityObject.Name",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    ClipboardContentBinding = new Binding(@"EntityObject.Name")
                };
            _adGroupPropertyInfoList.Add(nameInfo);
                
            #endregion
            #region 推广组状态

            // As with campaigns, one converter instance serves both the display and the clipboard,
            // so a copied status matches the shown one.
            var statusDisplayConverter = new AdGroupStatusDisplayConverter();
            var statusInfo = new PropertyInfo(Metadata.FieldMetadata.ADGROUPSTATUS)
                {
                    Field = "EntityObject.Entity.Status",

                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    DisplayConverter = statusDisplayConverter,
                    FilterAvailableItemsSourceType = typeof(Entities.AdGroupStatus),
                    FilterAvailableItemsSource = AllAdGroupStatus.Instance,
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Status")
                        {
                            Converter = statusDisplayConverter
                        }
                };
            _adGroupPropertyInfoList.Add(statusInfo);

            #endregion
            #region 推广组默认关键词出价

            // Unlike the keyword price, this price sets neither IsNullAllowed nor a display
            // converter. Its value is only formatted with the shared float format.
            var priceInfo = new PropertyInfo(Metadata.FieldMetadata.ADGROUPPRICE)
                {
                    Field = "EntityObject.Entity.Price",

                    ValueType = ValueType.Float,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    Format = PropertyConfigs.FloatNumberDisplayFormat,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Price")
                };
            _adGroupPropertyInfoList.Add(priceInfo);

            #endregion
            #region 推广组广泛匹配否定关键词

            // The keyword collection is drawn by a resource template. The clipboard reads
            // NegativeKeywordsInfo, not the Field path, and converts it to text with its own
            // converter.
            var negativeKeywordsInfo = new PropertyInfo(
                Metadata.FieldMetadata.ADGROUPNEGATIVEKEYWORDS)
                {
                    Field = "EntityObject.Entity.NegativeKeywords",

                    ValueType = ValueType.Custom,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    CellDataTemplate = Application.Current.Resources[@"AdGroupNegativeKeywordsDisplayCellTemplate"] as DataTemplate,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.NegativeKeywordsInfo")
                        {
                            Converter = new AdGroupNegativeKeywordsClipboardConverter()
                        }
                };
            _adGroupPropertyInfoList.Add(negativeKeywordsInfo);

            #endregion
            #region 推广组精确词否定关键词

            // The same pattern as the entry above, but it uses a separate template key, source
            // property and clipboard converter. The two keyword entries stay independent of each
            // other.
            var exactNegativeKeywordsInfo = new PropertyInfo(
                Metadata.FieldMetadata.ADGROUPEXACTNEGATIVEKEYWORDS)
                {
                    Field = "EntityObject.Entity.ExactNegativeKeywords",

                    ValueType = ValueType.Custom,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    CellDataTemplate = Application.Current.Resources[@"AdGroupExactNegativeKeywordsDisplayCellTemplate"] as DataTemplate,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.ExactNegativeKeywordsInfo")
                        {
                            Converter = new AdGroupExactNegativeKeywordsClipBoardConverter()
                        }
                };
            _adGroupPropertyInfoList.Add(exactNegativeKeywordsInfo);

            #endregion


        }

        /// <summary>
        /// Builds the keyword list with six entries in this order: sync status, name, status,
        /// price, match type, destination URL. Only the first three are frozen.
        /// </summary>
        private static void InitKeywordPropertyInfos()
        {
            _keywordPropertyInfoList.Clear();

            #region 关键词状态

            // Identical in settings to the ad group sync-status entry apart from its metadata key.
            var syncStatusInfo = new PropertyInfo(Metadata.FieldMetadata.KEYWORDSYNCSTATUS)
                {
                    Field = "EntityObject.Entity.SyncStatus",
                    
                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = false,
                    IsRemovable = false,
                    IsHeaderNeeded = false,
                    MinWidth = 20,
                    CellDataTemplate = Application.Current.Resources[@"SyncStausTypeDateTemplate"] as DataTemplate,
                    CanCopy = false,
                    FilterAvailableItemsSourceType = typeof (Entities.SyncStatusType),
                    FilterAvailableItemsSource = AllSyncStatus.Instance,
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                };
            _keywordPropertyInfoList.Add(syncStatusInfo);

            #endregion

            #region 关键字名

            var nameInfo = new PropertyInfo(Metadata.FieldMetadata.KEYWORDNAME)
                {
                    Field = "EntityObject.Name",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    ClipboardContentBinding = new Binding(@"EntityObject.Name")
                };
            _keywordPropertyInfoList.Add(nameInfo);

            #endregion
            #region 关键词状态

            // This shared converter instance keeps the displayed and copied status text the same,
            // just as in the other status columns.
            var statusDisplayConverter = new KeywordStatusDisplayConverter();
            var statusInfo = new PropertyInfo(Metadata.FieldMetadata.KEYWORDSTATUS)
            {
                Field = "EntityObject.Entity.Status",

                ValueType = ValueType.Bool,
                IsFilterable = false,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                DisplayConverter = statusDisplayConverter,
                FilterAvailableItemsSourceType = typeof(Entities.KeywordStatus),
                FilterAvailableItemsSource = AllKeywordStatus.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                ClipboardContentBinding = new Binding(@"EntityObject.Entity.Status")
                    {
                        Converter = statusDisplayConverter
                    }
            };
            _keywordPropertyInfoList.Add(statusInfo);

            #endregion
            #region 关键词出价

            // A nullable price. When it is null, the display converter shows its placeholder text,
            // while the clipboard copies the raw value.
            var priceInfo = new PropertyInfo(Metadata.FieldMetadata.KEYWORDPRICE)
                {
                    Field = "EntityObject.Entity.Price",

                    ValueType = ValueType.Float,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    Format = PropertyConfigs.FloatNumberDisplayFormat,
                    IsNullAllowed = true,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Price"),
                    DisplayConverter = new NullableDecimalDisplayConverter()
                    {
                        NullValueDisplayName = "未设置"
                    }
                };
            _keywordPropertyInfoList.Add(priceInfo);

            #endregion
            #region 匹配模式

            // Match type uses the same shared-converter pattern as status, so copied and displayed
            // text agree. Its filter items come from AllKeywordMatchTypes.Instance. Unlike status,
            // this column is not frozen.
            var matchTypeDisplayConverter = new KeywordMatchTypeDisplayConverter();
            var matchTypeInfo = new PropertyInfo(Metadata.FieldMetadata.KEYWORDMATCHTYPE)
                {
                    Field = "EntityObject.Entity.MatchType",

                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    DisplayConverter = matchTypeDisplayConverter,
                    FilterAvailableItemsSourceType = typeof (Entities.KeywordMatchType),
                    FilterAvailableItemsSource = AllKeywordMatchTypes.Instance,
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.MatchType")
                        {
                            Converter = matchTypeDisplayConverter
                        }
                };
            _keywordPropertyInfoList.Add(matchTypeInfo);

            #endregion
            #region 关键词目标url

            // A URL drawn through a resource template. IsNullAllowed is true here, while the ad
            // URL entries leave it unset.
            var destinationUrlInfo = new PropertyInfo(Metadata.FieldMetadata.KEYWORDDESTINATIONURL)
                {
                    Field = "EntityObject.Entity.DestinationUrl",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    IsNullAllowed = true,
                    CellDataTemplate = Application.Current.Resources[@"KeywordDestinationUrlCellTemplate"] as DataTemplate,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.DestinationUrl")
                };
            _keywordPropertyInfoList.Add(destinationUrlInfo);

            #endregion
        }

        /// <summary>
        /// Builds the ad list with six entries in this order: sync status, title, status,
        /// description, destination URL, display URL.
        /// </summary>
        private static void InitAdPropertyInfos()
        {
            _adPropertyInfoList.Clear();

            #region 创意状态

            var syncStatusInfo = new PropertyInfo(Metadata.FieldMetadata.ADSYNCSTATUS)
                {
                    Field = "EntityObject.Entity.SyncStatus",

                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = false,
                    IsRemovable = false,
                    IsHeaderNeeded = false,
                    MinWidth = 20,
                    CellDataTemplate = Application.Current.Resources[@"SyncStausTypeDateTemplate"] as DataTemplate,
                    CanCopy = false,
                    FilterAvailableItemsSourceType = typeof (Entities.SyncStatusType),
                    FilterAvailableItemsSource = AllSyncStatus.Instance,
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                };
            _adPropertyInfoList.Add(syncStatusInfo);

            #endregion
            #region 创意标题

            // The ad title reads EntityObject.Name, the same path that every other list uses for
            // its name column, and it is frozen like those columns.
            var titleInfo = new PropertyInfo(Metadata.FieldMetadata.ADTITLE)
                {
                    Field = "EntityObject.Name",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    ClipboardContentBinding = new Binding(@"EntityObject.Name")
                };
            _adPropertyInfoList.Add(titleInfo);

            #endregion

            #region 创意状态

            // The shared converter instance again keeps the displayed and copied status text
            // consistent.
            var statusDisplayConverter = new AdStatusDisplayConverter();
            var statusInfo = new PropertyInfo(Metadata.FieldMetadata.ADSTATUS)
                {
                    Field = "EntityObject.Entity.Status",

                    ValueType = ValueType.Bool,
                    IsFilterable = false,
                    IsFrozen = true,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    DisplayConverter = statusDisplayConverter,
                    FilterAvailableItemsSourceType = typeof(Entities.AdStatus),
                    FilterAvailableItemsSource = AllAdStatus.Instance,
                    FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                    FilterAvailableItemsSourceSelectedValuePath = "Value",
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Status")
                        {
                            Converter = statusDisplayConverter
                        }
                };
            _adPropertyInfoList.Add(statusInfo);

            #endregion
            #region 描述1

            // Plain left-aligned text. The clipboard copies the same Description1 path that is
            // shown.
            var description1Info = new PropertyInfo(Metadata.FieldMetadata.ADDESCRIPTION1)
                {
                    Field = "EntityObject.Entity.Description1",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.Description1")
                };
            _adPropertyInfoList.Add(description1Info);
            #endregion
            #region 目标url

            // Drawn through its own resource template key. No IsNullAllowed is set, unlike the
            // keyword destination URL.
            var destinationUrlInfo = new PropertyInfo(Metadata.FieldMetadata.ADDESTINATIONURL)
                {
                    Field = "EntityObject.Entity.DestinationUrl",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    CellDataTemplate = Application.Current.Resources[@"AdDestinationUrlCellTemplate"] as DataTemplate,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.DestinationUrl")
                };
            _adPropertyInfoList.Add(destinationUrlInfo);
            #endregion
            #region 展现url

            // Uses the same settings as the destination URL entry, but with a separate template
            // and the DisplayUrl path.
            var displayUrlInfo = new PropertyInfo(Metadata.FieldMetadata.ADDISPLAYURL)
                {
                    Field = "EntityObject.Entity.DisplayUrl",

                    ValueType = ValueType.String,
                    IsFilterable = false,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Left,
                    CellDataTemplate = Application.Current.Resources[@"AdDisplayUrlCellTemplate"] as DataTemplate,
                    ClipboardContentBinding = new Binding(@"EntityObject.Entity.DisplayUrl")
                };
            _adPropertyInfoList.Add(displayUrlInfo);
            #endregion
        }

        /// <summary>
        /// Maps an entity type to its cached collection. For example, EntityType.Keyword returns
        /// the six keyword entries and EntityType.Ad returns the six ad entries. Each call returns
        /// the same object, and no lists are built here.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> GetPropertyConfig(EntityType entityType)
        {
            // Every listed case returns immediately, so control falls out of the switch only for a
            // value that none of the five cases name.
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
            }

            // Reached for any entity type without a configuration, including an integer cast to
            // EntityType that matches no case. Callers must handle this exception rather than
            // expect an empty collection.
            throw new InvalidOperationException("不支持的类型!");
        }

        #endregion
    }
}
