/*
 * Builds and hands out the grid column definitions for five entity types: accounts, campaigns, ad
 * groups, keywords and ads. Init fills one private list per type through five builder methods,
 * then wraps each list in a ReadOnlyCollection that the public properties and GetPropertyConfig
 * return. Each entry is a PropertyInfo keyed by a FieldMetadata constant and carries a binding
 * path, a value type, filter sources, converters and cell templates taken from
 * Application.Current.Resources or built by ColumnDataTemplate. Init has to run after the WPF
 * application and its resources exist and before any getter is read, because the collections stay
 * null until it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UI.Properties;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using ValueType = Ralnotro.Lannemex.Punchline.UICommon.ValueType;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// All state lives in static fields, so every caller in the process shares one set of
    /// definitions per entity type. Nothing is built lazily: the getters only read fields that Init
    /// assigns. Each list holds its entries in the order of the Add calls below, and that is the
    /// order a caller sees when it enumerates the collection.
    /// </summary>
    public static class PropertyConfigs
    {
        /// <summary>
        /// A composite format string whose index-zero placeholder has two decimals and group
        /// separators. In an en-US culture 1234.5 becomes 1,234.50; the separators follow whatever
        /// culture the formatting call uses. The account, campaign, ad group and keyword budget or
        /// price entries assign it as their Format.
        /// </summary>
        public static readonly string FloatNumberDisplayFormat = "{0:N2}";
        /// <summary>
        /// Unlike FloatNumberDisplayFormat and PercentageDisplayFormat, this pattern and
        /// TimeDisplayFormat are bare custom date patterns with no braces. Passed to string.Format,
        /// a bare pattern comes out as literal text, so the two shapes cannot be swapped without
        /// checking how PropertyInfo applies Format. This pattern gives a four-digit year, a
        /// two-digit month and a two-digit day joined by hyphens. The campaign start and end date
        /// entries use it.
        /// </summary>
        public static readonly string DateTimeDisplayFormat = "yyyy-MM-dd";
        /// <summary>
        /// Multiplies the value by a hundred and shows two decimals followed by the culture's
        /// percent sign. For example, 0.1234 becomes 12.34% in an en-US culture.
        /// </summary>
        public static readonly string PercentageDisplayFormat = "{0:P2}";
        /// <summary>
        /// Extends the date pattern with a 24-hour clock, minutes and seconds. Every server and
        /// client created or modified date entry in the four builders uses it. The campaign start
        /// and end dates use the shorter DateTimeDisplayFormat instead.
        /// </summary>
        public static readonly string TimeDisplayFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// There is one backing list per entity type, created with the class and never replaced.
        /// The builders clear and refill these same instances. A ReadOnlyCollection views the list
        /// it wraps rather than a copy, so a later Init call also changes what earlier holders of a
        /// wrapper see.
        /// </summary>
        private static readonly List<PropertyInfo> _accountPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _campaignPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _adGroupPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _keywordPropertyInfoList = new List<PropertyInfo>();
        private static readonly List<PropertyInfo> _adPropertyInfoList = new List<PropertyInfo>();

        /// <summary>
        /// These fields are null until Init assigns them. The getters below return them unchanged,
        /// so code that runs before Init gets null rather than an empty collection. Each Init call
        /// stores new wrapper objects here, but every wrapper sits over the same backing list
        /// declared above.
        /// </summary>
        private static ReadOnlyCollection<PropertyInfo> _accountPropertyInfos;
        private static ReadOnlyCollection<PropertyInfo> _campaignPropertyInfos;
        private static ReadOnlyCollection<PropertyInfo> _adGroupPropertyInfos;
        private static ReadOnlyCollection<PropertyInfo> _keywordPropertyInfos;
        private static ReadOnlyCollection<PropertyInfo> _adPropertyInfos;


        /// <summary>
        /// Runs the five builders and only then wraps the lists. Each builder reads
        /// Application.Current.Resources, so calling this before a WPF Application object exists
        /// throws a NullReferenceException. A resource key that is absent leaves the matching
        /// template null instead of failing. The campaign, ad group, keyword and ad builders also
        /// read Settings.Default.IsShowLocalTime at this moment, so a later change to that setting
        /// reaches the columns only when Init runs again.
        /// </summary>
        public static void Init()
        {
            // Each builder touches only its own list, and converter instances such as the status
            // converters are created inside each builder. So the order of these five calls changes
            // only the order of the work, not the result.
            InitAccountPropertyInfos();
            InitCampaignPropertyInfos();
            InitAdGroupPropertyInfos();
            InitKeywordPropertyInfos();
            InitAdPropertyInfos();

            // Wrapping happens only after all five builders have returned, so this method never
            // publishes a wrapper over a list that is still being built. If a builder throws, for
            // instance because there is no Application, these assignments do not run. The fields
            // then keep their earlier values, which are null on a first call.
            _accountPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_accountPropertyInfoList);
            _campaignPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_campaignPropertyInfoList);
            _adGroupPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_adGroupPropertyInfoList);
            _keywordPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_keywordPropertyInfoList);
            _adPropertyInfos = new ReadOnlyCollection<PropertyInfo>(_adPropertyInfoList);
        }

        /// <summary>
        /// Returns the account columns, or null before Init. The wrapper refuses additions and
        /// removals through its own interface, yet it still reflects a refill of the backing list
        /// by a later Init call.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> AccountPropertyInfos
        {
            get { return _accountPropertyInfos; }
        }

        /// <summary>
        /// Returns the campaign columns, or null before Init. Their count depends on
        /// IsShowLocalTime as it was when Init last ran.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> CampaignPropertyInfos
        {
            get { return _campaignPropertyInfos; }
        }

        /// <summary>
        /// Returns the ad group columns, or null before Init, with the same dependence on
        /// IsShowLocalTime as the campaign columns.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> AdGroupPropertyInfos
        {
            get { return _adGroupPropertyInfos; }
        }

        /// <summary>
        /// Returns the keyword columns, or null before Init.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> KeywordPropertyInfos
        {
            get { return _keywordPropertyInfos; }
        }

        /// <summary>
        /// Returns the ad columns, or null before Init.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> AdPropertyInfos
        {
            get { return _adPropertyInfos; }
        }

        #region infos

        /// <summary>
        /// Builds three account columns: sync status, name and budget. Unlike the other four
        /// builders, this one has no IsShowLocalTime branch and no date columns, so after it runs
        /// its list holds exactly these three entries.
        /// </summary>
        private static void InitAccountPropertyInfos()
        {
            // Clearing first makes the builder repeatable: a second Init call rebuilds the list
            // instead of appending a second copy of every column. Each of the other builders opens
            // the same way.
            _accountPropertyInfoList.Clear();
            //状态列
            var info = new PropertyInfo(FieldMetadata.ACCOUNTSYNCSTATUS)
            {
                Field = "EntityObject.Entity.SyncStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = false,
                IsRemovable = false,
                IsHeaderNeeded = false,
                MinWidth = 20,
                CellDataTemplate = Application.Current.Resources["AccountSyncStausTypeDateTemplate"] as DataTemplate,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(SyncStatusType),
                FilterAvailableItemsSource = AllSyncStatus.Instance,
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                IsReadonly = true
            };
            // This sync-status entry sets IsHeaderNeeded to false, a MinWidth of 20, and turns off
            // removal, copying and editing. Its filter draws on AllSyncStatus.Instance, with Value
            // as the selected-value path and DisplayName as the display path. It uses its own
            // resource key, AccountSyncStausTypeDateTemplate, while the other four builders share
            // SyncStausTypeDateTemplate. It sets IsOrderable to false and gives no
            // DefaultSortDescription.
            _accountPropertyInfoList.Add(info);

            // Binds EntityObject.Name on the row rather than a property under EntityObject.Entity,
            // the same path the name columns of the other builders use. It copies through a plain
            // binding on that path. For accounts this entry is read-only and has no templates,
            // while the campaign, ad group, keyword and ad name entries set IsReadonly to false
            // and add an edit template.
            info = new PropertyInfo(FieldMetadata.ACCOUNTDISPLAYNAME)
            {
                Field = "EntityObject.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                CellFontWeight = FontWeights.Bold,
                ClipboardContentBinding = new Binding("EntityObject.Name"),
                IsReadonly = true
            };
            _accountPropertyInfoList.Add(info);

            // Budget is a Float column formatted with FloatNumberDisplayFormat, and
            // NullValueDisplayName is set on its display converter. It sets IsReadonly to false
            // but has no cell or edit template of its own. It also leaves IsNullAllowed at
            // whatever PropertyInfo defaults to, whereas the campaign budget entry sets it to
            // true.
            info = new PropertyInfo(FieldMetadata.ACCOUNTBUDGET)
            {
                Field = "EntityObject.Entity.Budget",
                ValueType = ValueType.Float,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                Format = FloatNumberDisplayFormat,
                IsReadonly = false,
                ClipboardContentBinding = new Binding("EntityObject.Entity.Budget"),
                DisplayConverter = new NullableDecimalDisplayConverter { NullValueDisplayName = "未设置" },
            };
            _accountPropertyInfoList.Add(info);
        }

        /// <summary>
        /// Builds the campaign columns: twelve entries, or fourteen when IsShowLocalTime is true at
        /// the time of the call. Entries from the sync status through the region carry
        /// campaign-specific converters and resources. The conflict status and date entries follow
        /// a pattern that the ad group, keyword and ad builders repeat almost unchanged.
        /// </summary>
        private static void InitCampaignPropertyInfos()
        {
            // Clearing first keeps a repeated Init from doubling the campaign columns, the same as
            // in the account builder.
            _campaignPropertyInfoList.Clear();

            //状态列
            var info = new PropertyInfo(FieldMetadata.CAMPAIGNSYNCSTATUS)
            {

                Field = "EntityObject.Entity.SyncStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = false,
                IsHeaderNeeded = false,
                MinWidth = 20,
                CellDataTemplate = Application.Current.Resources["SyncStausTypeDateTemplate"] as DataTemplate,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(SyncStatusType),
                FilterAvailableItemsSource = AllSyncStatus.Instance,
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                IsReadonly = true,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // Differs from the account sync-status entry in three ways: it sets IsOrderable to
            // true, sorts ascending by default, and uses the shared SyncStausTypeDateTemplate
            // resource instead of the account-specific key.
            _campaignPropertyInfoList.Add(info);

            //同步操作错误列
            info = new PropertyInfo(FieldMetadata.CAMPAIGNSYNCERRORCODE)
            {
                Field = "EntityObject.Entity.SyncErrorCode",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                IsReadonly = true,
                ContentAlignment = TextAlignment.Left,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(ErrorCode),
                FilterAvailableItemsSource = AllErrorCodes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                CellDataTemplate = Application.Current.Resources["SyncErrorCodeColumnTemplate"] as DataTemplate,
                DefaultSortDescription=ListSortDirection.Ascending
            };
            // The sync-error entry is read-only and cannot be copied. Its filter uses the
            // ErrorCode type over AllErrorCodes.Instance, and it renders through the
            // SyncErrorCodeColumnTemplate resource. The ad group, keyword and ad builders repeat
            // the same definition, so a change meant for all grids has to be made in four places.
            _campaignPropertyInfoList.Add(info);

            info = new PropertyInfo(FieldMetadata.CAMPAIGNNAME)
            {
                Field = "EntityObject.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                CellFontWeight = FontWeights.Bold,
                ClipboardContentBinding = new Binding("EntityObject.Name"),
                IsReadonly = false,
                CellDataTemplate=Application.Current.Resources["EntityNameCellTemplate"] as DataTemplate,
                CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Name", string.Empty),
                DefaultSortDescription=ListSortDirection.Ascending
            };
            // The name entry takes its display template from the shared EntityNameCellTemplate
            // resource. Its edit template is generated by ColumnDataTemplate, which receives
            // string.Empty where other calls pass a converter name. The entry is frozen and sorts
            // ascending by default.
            _campaignPropertyInfoList.Add(info);
            // Budget allows null here. Both generated templates name
            // CampaignNullableDecimalDisplayConverter, while the separate DisplayConverter
            // instance carries the null label. The clipboard binding has no converter, so copying
            // does not pass through either converter. The entry sorts descending by default.
            info = new PropertyInfo(FieldMetadata.CAMPAIGNBUDGET)
            {
                Field = "EntityObject.Entity.Budget",
                ValueType = ValueType.Float,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                Format = FloatNumberDisplayFormat,
                IsNullAllowed = true,
                IsReadonly = false,
                ClipboardContentBinding = new Binding("EntityObject.Entity.Budget"),
                CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate( TextAlignment.Right, "EntityObject.Entity.Budget", "CampaignNullableDecimalDisplayConverter"),
                CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right,"EntityObject.Entity.Budget","CampaignNullableDecimalDisplayConverter"),
                DefaultSortDescription=ListSortDirection.Descending,
                DisplayConverter = new NullableDecimalDisplayConverter { NullValueDisplayName = "未设置" },
            };
            // Adding the budget before the start and end dates fixes its place in the list, which
            // puts it ahead of the dates for any code that enumerates the collection in order.
            _campaignPropertyInfoList.Add(info);
            //放量时间
            info = new PropertyInfo(FieldMetadata.CAMPAIGNSTARTDATE)
            {
                Field = "EntityObject.Entity.StartDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                Format = DateTimeDisplayFormat,
                IsNullAllowed = true,
                IsReadonly = false,
                DisplayConverter = new NullableDatetimeDisplayConverter(),
                ClipboardContentBinding = new Binding("EntityObject.Entity.StartDate"),
                CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate( TextAlignment.Right, "EntityObject.Entity.StartDate", "ShortDateTimeDisplayConverter"),
                CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right,"EntityObject.Entity.StartDate","ShortDateTimeDisplayConverter"),
                DefaultSortDescription=ListSortDirection.Descending
            };
            // The start-date entry above uses the short DateTimeDisplayFormat and names
            // ShortDateTimeDisplayConverter for both templates. The server and client date entries
            // further down use TimeDisplayFormat and DateTimeDisplayConverter instead. Its
            // NullableDatetimeDisplayConverter is created without a null label, and the copy
            // binding has no converter.
            _campaignPropertyInfoList.Add(info);

            // This entry differs from the start-date entry only in its bound path, EndDate. A
            // change to the format or converter name of one is therefore not applied to the other.
            info = new PropertyInfo(FieldMetadata.CAMPAIGNENDDATE)
            {
                Field = "EntityObject.Entity.EndDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                Format = DateTimeDisplayFormat,
                IsNullAllowed = true,
                DisplayConverter = new NullableDatetimeDisplayConverter(),
                ClipboardContentBinding = new Binding("EntityObject.Entity.EndDate"),
                IsReadonly = false,
                CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate( TextAlignment.Right, "EntityObject.Entity.EndDate", "ShortDateTimeDisplayConverter"),
                CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right,"EntityObject.Entity.EndDate","ShortDateTimeDisplayConverter"),
                DefaultSortDescription=ListSortDirection.Descending

            };
            _campaignPropertyInfoList.Add(info);



            //停推状态
            var statusConverter = new CampaignStatusDisplayConverter();
            // One CampaignStatusDisplayConverter, created just above, serves as both
            // DisplayConverter and the converter of the clipboard binding, so copied status text
            // goes through the same converter object as the displayed value. The generated
            // templates refer to the converter by the string CampaignStatusDisplayConverter, a
            // separate route from this instance. Status is frozen and filters over
            // AllCampaignStatus.Instance.
            info = new PropertyInfo(FieldMetadata.CAMPAIGNSTATUS)
            {
                Field = "EntityObject.Entity.Status",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                DisplayConverter = statusConverter,
                FilterAvailableItemsSourceType = typeof(CampaignStatus),
                FilterAvailableItemsSource = AllCampaignStatus.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                ClipboardContentBinding = new Binding("EntityObject.Entity.Status") { Converter = statusConverter },
                IsReadonly = false,
                CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Status", "CampaignStatusDisplayConverter"),
                CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left,"EntityObject.Entity.Status","CampaignStatusDisplayConverter"),
                DefaultSortDescription=ListSortDirection.Ascending
            };
            // The status converter instance belongs to this build only. A second Init creates a
            // new one, and earlier PropertyInfo objects hold on to the old converter.
            _campaignPropertyInfoList.Add(info);


            //定期计划
            info = new PropertyInfo(FieldMetadata.CAMPAIGNSCHEDULE)
            {
                Field = "EntityObject.Entity.Schedule",
                ValueType = ValueType.HasConvertEnum,
                IsFilterable = true,
                FilterAvailableItemsSourceType = typeof(CampaignTimeIntervalsType),
                FilterAvailableItemsSource = AllCampaignTimeIntervalsTypes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterValueConverter = new OutputCampaignScheduleDisplayConverter(),
                IsFrozen = false,
                IsOrderable = false,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                CellDataTemplate =Application.Current.Resources["CampaignScheduleCellTemplate"] as DataTemplate,
                ClipboardContentBinding = new Binding("EntityObject.Entity.ScheduleInfo"){Converter = new CampaignScheduleClipboardConverter()},
                IsReadonly = true
            };
            // The schedule entry above has the value type HasConvertEnum. Its filter offers
            // CampaignTimeIntervalsType items from AllCampaignTimeIntervalsTypes.Instance and also
            // carries a FilterValueConverter. Field points at Schedule, but the clipboard binding
            // reads ScheduleInfo through CampaignScheduleClipboardConverter, so filtering and
            // copying work from two different properties. It cannot be ordered and is read-only.
            _campaignPropertyInfoList.Add(info);

            //投放地域
            info = new PropertyInfo(FieldMetadata.CAMPAIGNREGION)
            {
                Field = "EntityObject.Entity.Region",
                ValueType = ValueType.HasConvertEnum,
                IsFilterable = true,
                FilterAvailableItemsSourceType = typeof(CampaignRegionsType),
                FilterAvailableItemsSource = AllCampaignRegionsTypes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterValueConverter = new OutputCampaignRegionDisplayConverter(),
                IsFrozen = false,
                IsOrderable = false,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                CellDataTemplate =Application.Current.Resources["CampaignRegionCellTemplate"] as DataTemplate,
                ClipboardContentBinding = new Binding("EntityObject.Entity.RegionInfo") { Converter = new CampaignRegionsClipboardConverter() },
                IsReadonly = true
            };
            // The region entry has the same shape as the schedule one. Field is on Region, the
            // filter runs over AllCampaignRegionsTypes.Instance with its own FilterValueConverter,
            // and copying reads RegionInfo through CampaignRegionsClipboardConverter.
            _campaignPropertyInfoList.Add(info);

            //同步冲突状态
            info = new PropertyInfo(FieldMetadata.CAMPAIGNCONFLICTSTATUS)
            {
                Field = "EntityObject.Entity.ConflictStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = false,
                MaxWidth = 600,
                FilterAvailableItemsSourceType = typeof(ConflictStatusType),
                FilterAvailableItemsSource = AllConflictStatusTypes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                CellDataTemplate=Application.Current.Resources["ConflictStatusDateTemplate"] as DataTemplate,
                CellEditDataTemplate=Application.Current.Resources["ConflictStatusEditDateTemplate"] as DataTemplate,
                DefaultSortDescription=ListSortDirection.Ascending
            };
            // The conflict-status entry is editable, takes both its display and edit templates
            // from resources, has a MaxWidth of 600 and cannot be copied. The ad group builder has
            // an identical entry; the keyword and ad entries differ only by setting IsOrderable to
            // false.
            _campaignPropertyInfoList.Add(info);

            //服务器端创建时间
            info = new PropertyInfo(FieldMetadata.CAMPAIGNSERVERCREATEDDATE)
            {
                Field = "EntityObject.Entity.ServerCreatedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName="未知"},
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerCreatedDate"),
                CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate( TextAlignment.Right, "EntityObject.Entity.ServerCreatedDate","DateTimeDisplayConverter"),
                CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right,"EntityObject.Entity.ServerCreatedDate","DateTimeDisplayConverter"),
                DefaultSortDescription=ListSortDirection.Descending
            };
            // The server-created date uses the full TimeDisplayFormat and gives its
            // NullableDatetimeDisplayConverter a null label. The client date entries below
            // construct that converter without a label. Both generated templates name
            // DateTimeDisplayConverter, and the entry sorts descending by default.
            _campaignPropertyInfoList.Add(info);

            //服务器端修改时间
            info = new PropertyInfo(FieldMetadata.CAMPAIGNSERVERMODIFIEDDATE)
            {
                Field = "EntityObject.Entity.ServerModifiedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName="未知"},
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerModifiedDate"),
                CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate( TextAlignment.Right, "EntityObject.Entity.ServerModifiedDate","DateTimeDisplayConverter"),
                CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right,"EntityObject.Entity.ServerModifiedDate","DateTimeDisplayConverter"),
                DefaultSortDescription=ListSortDirection.Descending
            };
            // The server-modified entry repeats the server-created settings on ServerModifiedDate,
            // null label included.
            _campaignPropertyInfoList.Add(info);

            // The setting is read at build time only. When IsShowLocalTime is false, the two
            // client date entries are never created, so the list contains no entry for
            // CAMPAIGNCREATEDDATE or CAMPAIGNMODIFIEDDATE. Toggling the setting leaves the columns
            // unchanged until Init runs again, which clears the list and repeats this check.
            if (Settings.Default.IsShowLocalTime)
            {
                //客户端创建时间
                info = new PropertyInfo(FieldMetadata.CAMPAIGNCREATEDDATE)
                {
                    Field = "EntityObject.Entity.CreatedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.CreatedDate"),
                    CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate( TextAlignment.Right, "EntityObject.Entity.CreatedDate","DateTimeDisplayConverter"),
                    CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right,"EntityObject.Entity.CreatedDate","DateTimeDisplayConverter"),
                    DefaultSortDescription=ListSortDirection.Descending
                };
                _campaignPropertyInfoList.Add(info);

                //客户端修改时间
                info = new PropertyInfo(FieldMetadata.CAMPAIGNMODIFIEDDATE)
                {
                    Field = "EntityObject.Entity.ModifiedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.ModifiedDate"),
                    CellDataTemplate=ColumnDataTemplate.GenerateCellTemplate( TextAlignment.Right, "EntityObject.Entity.ModifiedDate","DateTimeDisplayConverter"),
                    CellEditDataTemplate=ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right,"EntityObject.Entity.ModifiedDate","DateTimeDisplayConverter"),
                    DefaultSortDescription=ListSortDirection.Descending
                };
                // This conditional pair is the last thing added, so with the setting on, the
                // client dates are the final two entries of the list.
                _campaignPropertyInfoList.Add(info);
            }
        }

        /// <summary>
        /// Builds the ad group columns: eleven entries, or thirteen when IsShowLocalTime holds.
        /// Besides the ad group's own fields, it adds the name of the parent campaign, reached
        /// through EntityObject.Entity.Campaign.Name.
        /// </summary>
        private static void InitAdGroupPropertyInfos()
        {
            // Clearing first keeps a repeated Init from doubling the ad group columns.
            _adGroupPropertyInfoList.Clear();

            //状态列
            var info = new PropertyInfo(FieldMetadata.ADGROUPSYNCSTATUS)
            {
                Field = "EntityObject.Entity.SyncStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = false,
                IsHeaderNeeded = false,
                MinWidth = 20,
                CellDataTemplate = Application.Current.Resources["SyncStausTypeDateTemplate"] as DataTemplate,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(SyncStatusType),
                FilterAvailableItemsSource = AllSyncStatus.Instance,
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                IsReadonly = true,
                DefaultSortDescription=ListSortDirection.Ascending
            };
            // The sync-status entry is the same as the campaign one, including IsOrderable set to
            // true and an ascending default sort.
            _adGroupPropertyInfoList.Add(info);

            //同步操作错误列
            info = new PropertyInfo(FieldMetadata.ADGROUPSYNCERRORCODE)
            {
                Field = "EntityObject.Entity.SyncErrorCode",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                IsReadonly = true,
                ContentAlignment = TextAlignment.Left,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(ErrorCode),
                FilterAvailableItemsSource = AllErrorCodes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                CellDataTemplate = Application.Current.Resources["SyncErrorCodeColumnTemplate"] as DataTemplate,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // The sync-error entry is the same as the campaign one.
            _adGroupPropertyInfoList.Add(info);

            info = new PropertyInfo(FieldMetadata.ADGROUPNAME)
            {
                Field = "EntityObject.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                CellFontWeight = FontWeights.Bold,
                ClipboardContentBinding = new Binding("EntityObject.Name"),
                IsReadonly = false,
                CellDataTemplate = Application.Current.Resources["EntityNameCellTemplate"] as DataTemplate,
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // The name entry matches the campaign name entry: the shared EntityNameCellTemplate
            // for display and a generated edit template with an empty converter name.
            _adGroupPropertyInfoList.Add(info);

            // Uses the PARENT_PARENTCAMPAIGNNAME metadata, which the keyword and ad builders also
            // use, each with its own PropertyInfo instance. The path goes through the Campaign
            // property of the ad group entity. IsReadonly is false, and a generated edit template
            // binds that nested path.
            info = new PropertyInfo(FieldMetadata.PARENT_PARENTCAMPAIGNNAME)
            {
                Field = "EntityObject.Entity.Campaign.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                ClipboardContentBinding = new Binding("EntityObject.Entity.Campaign.Name"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Campaign.Name", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.Campaign.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adGroupPropertyInfoList.Add(info);

            // Price differs from the keyword price entry. It sets neither IsNullAllowed nor a
            // DisplayConverter, and its generated templates bind Price itself with an empty
            // converter name rather than a DisplayPrice path.
            info = new PropertyInfo(FieldMetadata.ADGROUPPRICE)
            {
                Field = "EntityObject.Entity.Price",
                ValueType = ValueType.Float,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                Format = FloatNumberDisplayFormat,
                ClipboardContentBinding = new Binding("EntityObject.Entity.Price"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.Price", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.Price", string.Empty),
                DefaultSortDescription = ListSortDirection.Descending
            };
            _adGroupPropertyInfoList.Add(info);

            //状态
            var converter = new AdGroupStatusDisplayConverter();
            // Uses the same shared-converter arrangement as the campaign status. The
            // AdGroupStatusDisplayConverter created just above feeds both the display and the
            // clipboard, while the templates name it by the string AdGroupStatusDisplayConverter.
            info = new PropertyInfo(FieldMetadata.ADGROUPSTATUS)
            {
                Field = "EntityObject.Entity.Status",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                DisplayConverter = converter,
                FilterAvailableItemsSourceType = typeof(AdGroupStatus),
                FilterAvailableItemsSource = AllAdGroupStatus.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                ClipboardContentBinding = new Binding("EntityObject.Entity.Status") { Converter = converter },
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Status", "AdGroupStatusDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.Status", "AdGroupStatusDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adGroupPropertyInfoList.Add(info);

            //广泛匹配过滤
            info = new PropertyInfo(FieldMetadata.ADGROUPNEGATIVEKEYWORDS)
            {
                Field = "EntityObject.Entity.NegativeKeywords",
                ValueType = ValueType.Complex,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                CellDataTemplate = Application.Current.Resources["AdGroupNegativeKeywordsCellTemplate"] as DataTemplate,
                ClipboardContentBinding = new Binding("EntityObject.Entity.NegativeKeywordsInfo") { Converter = new AdGroupNegativeKeywordsClipboardConverter() },
                IsReadonly = true
            };
            // The negative-keywords entry above has the value type Complex and is read-only. Its
            // cell comes from the AdGroupNegativeKeywordsCellTemplate resource. Copying reads
            // NegativeKeywordsInfo, not the NegativeKeywords path held in Field, through
            // AdGroupNegativeKeywordsClipboardConverter. It sets IsFilterable without any filter
            // item source or filter converter.
            _adGroupPropertyInfoList.Add(info);

            //精确匹配过滤
            info = new PropertyInfo(FieldMetadata.ADGROUPEXACTNEGATIVEKEYWORDS)
            {
                Field = "EntityObject.Entity.ExactNegativeKeywords",
                ValueType = ValueType.Complex,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                CellDataTemplate = Application.Current.Resources["AdGroupExactNegativeKeywordsCellTemplate"] as DataTemplate,
                ClipboardContentBinding = new Binding("EntityObject.Entity.ExactNegativeKeywordsInfo") { Converter = new AdGroupExactNegativeKeywordsClipBoardConverter() },
                IsReadonly = true
            };
            // The exact-match counterpart binds ExactNegativeKeywords and copies
            // ExactNegativeKeywordsInfo through AdGroupExactNegativeKeywordsClipBoardConverter.
            // Its other settings match the previous entry.
            _adGroupPropertyInfoList.Add(info);
            //同步冲突状态
            info = new PropertyInfo(FieldMetadata.ADGROUPCONFLICTSTATUS)
            {
                Field = "EntityObject.Entity.ConflictStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = false,
                MaxWidth = 600,
                FilterAvailableItemsSourceType = typeof(ConflictStatusType),
                FilterAvailableItemsSource = AllConflictStatusTypes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                CellDataTemplate = Application.Current.Resources["ConflictStatusDateTemplate"] as DataTemplate,
                CellEditDataTemplate = Application.Current.Resources["ConflictStatusEditDateTemplate"] as DataTemplate,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // The conflict-status entry is identical to the campaign one, including IsOrderable
            // set to true.
            _adGroupPropertyInfoList.Add(info);


            //服务器端创建时间
            info = new PropertyInfo(FieldMetadata.ADGROUPSERVERCREATEDDATE)
            {
                Field = "EntityObject.Entity.ServerCreatedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName = "未知" },
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerCreatedDate"),
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ServerCreatedDate", "DateTimeDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ServerCreatedDate", "DateTimeDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Descending
            };
            _adGroupPropertyInfoList.Add(info);

            //服务器端修改时间
            info = new PropertyInfo(FieldMetadata.ADGROUPSERVERMODIFIEDDATE)
            {
                Field = "EntityObject.Entity.ServerModifiedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName = "未知" },
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerModifiedDate"),
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ServerModifiedDate", "DateTimeDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ServerModifiedDate", "DateTimeDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Descending
            };
            // The server-created and server-modified entries above repeat the campaign versions on
            // the ad group paths, each with its null label.
            _adGroupPropertyInfoList.Add(info);

            // As in the campaign builder, the client date pair depends on the setting as read
            // during this call.
            if (Settings.Default.IsShowLocalTime)
            {
                //客户端创建时间
                info = new PropertyInfo(FieldMetadata.ADGROUPCREATEDDATE)
                {
                    Field = "EntityObject.Entity.CreatedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.CreatedDate"),
                    CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.CreatedDate", "DateTimeDisplayConverter"),
                    CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.CreatedDate", "DateTimeDisplayConverter"),
                    DefaultSortDescription = ListSortDirection.Descending
                };
                _adGroupPropertyInfoList.Add(info);

                //客户端修改时间
                info = new PropertyInfo(FieldMetadata.ADGROUPMODIFIEDDATE)
                {
                    Field = "EntityObject.Entity.ModifiedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.ModifiedDate"),
                    CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ModifiedDate", "DateTimeDisplayConverter"),
                    CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ModifiedDate", "DateTimeDisplayConverter"),
                    DefaultSortDescription = ListSortDirection.Descending
                };
                _adGroupPropertyInfoList.Add(info);
            }
        }

        /// <summary>
        /// Builds the keyword columns: twelve entries, or fourteen with IsShowLocalTime. These
        /// include frozen name columns for the parent campaign and the parent ad group, reached
        /// through the Campaign and AdGroup properties of the keyword entity.
        /// </summary>
        private static void InitKeywordPropertyInfos()
        {
            // Clearing first keeps a repeated Init from doubling the keyword columns.
            _keywordPropertyInfoList.Clear();

            //状态列
            var info = new PropertyInfo(FieldMetadata.KEYWORDSYNCSTATUS)
            {
                Field = "EntityObject.Entity.SyncStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = false,
                IsRemovable = false,
                IsHeaderNeeded = false,
                MinWidth = 20,
                CellDataTemplate = Application.Current.Resources["SyncStausTypeDateTemplate"] as DataTemplate,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(SyncStatusType),
                FilterAvailableItemsSource = AllSyncStatus.Instance,
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                IsReadonly = true,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // Unlike the campaign and ad group versions, this sync-status entry sets IsOrderable
            // to false while keeping an ascending DefaultSortDescription.
            _keywordPropertyInfoList.Add(info);

            //同步操作错误列
            info = new PropertyInfo(FieldMetadata.KEYWORDSYNCERRORCODE)
            {
                Field = "EntityObject.Entity.SyncErrorCode",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                IsReadonly = true,
                ContentAlignment = TextAlignment.Left,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(ErrorCode),
                FilterAvailableItemsSource = AllErrorCodes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                CellDataTemplate = Application.Current.Resources["SyncErrorCodeColumnTemplate"] as DataTemplate,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // The sync-error entry is the same as in the other builders.
            _keywordPropertyInfoList.Add(info);

            info = new PropertyInfo(FieldMetadata.KEYWORDNAME)
            {
                Field = "EntityObject.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                CellFontWeight = FontWeights.Bold,
                ClipboardContentBinding = new Binding("EntityObject.Name"),
                IsReadonly = false,
                CellDataTemplate = Application.Current.Resources["EntityNameCellTemplate"] as DataTemplate,
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _keywordPropertyInfoList.Add(info);

            info = new PropertyInfo(FieldMetadata.PARENT_PARENTCAMPAIGNNAME)
            {
                Field = "EntityObject.Entity.Campaign.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                ClipboardContentBinding = new Binding("EntityObject.Entity.Campaign.Name"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Campaign.Name", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.Campaign.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _keywordPropertyInfoList.Add(info);

            // Mirrors the parent campaign column on the AdGroup property of the keyword entity.
            // Both are frozen and editable, with generated templates on the nested path and an
            // empty converter name.
            info = new PropertyInfo(FieldMetadata.PARENT_PARENTADGROUPNAME)
            {
                Field = "EntityObject.Entity.AdGroup.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                ClipboardContentBinding = new Binding("EntityObject.Entity.AdGroup.Name"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.AdGroup.Name", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.AdGroup.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _keywordPropertyInfoList.Add(info);

            //匹配方式
            var converter = new KeywordMatchTypeDisplayConverter();
            // The KeywordMatchTypeDisplayConverter created just above is shared by the display and
            // the clipboard, as in the status columns. The filter offers
            // AllKeywordMatchTypes.Instance. This column is not frozen, while the keyword status
            // column further down is.
            info = new PropertyInfo(FieldMetadata.KEYWORDMATCHTYPE)
            {
                Field = "EntityObject.Entity.MatchType",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                DisplayConverter = converter,
                FilterAvailableItemsSourceType = typeof(KeywordMatchType),
                FilterAvailableItemsSource = AllKeywordMatchTypes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                ClipboardContentBinding = new Binding("EntityObject.Entity.MatchType") { Converter = converter },
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.MatchType", "KeywordMatchTypeDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.MatchType", "KeywordMatchTypeDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _keywordPropertyInfoList.Add(info);

            // Field and the clipboard binding use Price, but both generated templates bind
            // DisplayPrice, a different property of the keyword entity. Anything that goes through
            // Field or the clipboard binding therefore sees Price, while the cell shows and edits
            // DisplayPrice, and changing one path does not carry over to the other. IsNullAllowed
            // is true, and the display converter carries the null label.
            info = new PropertyInfo(FieldMetadata.KEYWORDPRICE)
            {
                Field = "EntityObject.Entity.Price",
                ValueType = ValueType.Float,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                Format = FloatNumberDisplayFormat,
                IsNullAllowed=true,
                DisplayConverter = new NullableDecimalDisplayConverter { NullValueDisplayName = "未设置" },
                ClipboardContentBinding = new Binding("EntityObject.Entity.Price"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.DisplayPrice", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.DisplayPrice", string.Empty),
                DefaultSortDescription = ListSortDirection.Descending
            };
            _keywordPropertyInfoList.Add(info);
            // The destination URL entry allows null and takes both of its templates from
            // resources, the KeywordDestinationUrlCellTemplate key and its edit counterpart. The
            // ad builder has a similar entry with ad-specific resource keys but without
            // IsNullAllowed.
            info = new PropertyInfo(FieldMetadata.KEYWORDDESTINATIONURL)
            {
                Field = "EntityObject.Entity.DestinationUrl",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                IsNullAllowed = true,
                CellDataTemplate = Application.Current.Resources["KeywordDestinationUrlCellTemplate"] as DataTemplate,
                CellEditDataTemplate = Application.Current.Resources["KeywordDestinationUrlEditCellTemplate"] as DataTemplate,
                ClipboardContentBinding = new Binding("EntityObject.Entity.DestinationUrl"),
                IsReadonly = false,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _keywordPropertyInfoList.Add(info);

            //关键词状态
            var statusConverter = new KeywordStatusDisplayConverter();
            // As with match type, one KeywordStatusDisplayConverter serves both the display and
            // the clipboard. The filter offers AllKeywordStatus.Instance, and the column is
            // frozen.
            info = new PropertyInfo(FieldMetadata.KEYWORDSTATUS)
            {
                Field = "EntityObject.Entity.Status",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                DisplayConverter = statusConverter,
                FilterAvailableItemsSourceType = typeof(KeywordStatus),
                FilterAvailableItemsSource = AllKeywordStatus.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                ClipboardContentBinding = new Binding("EntityObject.Entity.Status") { Converter = statusConverter },
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Status", "KeywordStatusDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.Status", "KeywordStatusDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _keywordPropertyInfoList.Add(info);

            //同步冲突状态
            info = new PropertyInfo(FieldMetadata.KEYWORDCONFLICTSTATUS)
            {
                Field = "EntityObject.Entity.ConflictStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = false,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = false,
                MaxWidth = 600,
                FilterAvailableItemsSourceType = typeof(ConflictStatusType),
                FilterAvailableItemsSource = AllConflictStatusTypes.Instance,
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                CellDataTemplate = Application.Current.Resources["ConflictStatusDateTemplate"] as DataTemplate,
                CellEditDataTemplate = Application.Current.Resources["ConflictStatusEditDateTemplate"] as DataTemplate,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // This conflict-status entry differs from the campaign and ad group versions only by
            // setting IsOrderable to false.
            _keywordPropertyInfoList.Add(info);

            //服务器端创建时间
            info = new PropertyInfo(FieldMetadata.KEYWORDSERVERCREATEDDATE)
            {
                Field = "EntityObject.Entity.ServerCreatedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName = "未知" },
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerCreatedDate"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ServerCreatedDate", "DateTimeDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ServerCreatedDate", "DateTimeDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Descending
            };
            _keywordPropertyInfoList.Add(info);

            //服务器端修改时间
            info = new PropertyInfo(FieldMetadata.KEYWORDSERVERMODIFIEDDATE)
            {
                Field = "EntityObject.Entity.ServerModifiedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName = "未知" },
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerModifiedDate"),
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ServerModifiedDate", "DateTimeDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ServerModifiedDate", "DateTimeDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Descending
            };
            // The two server date entries above match the other builders, each with its null
            // label.
            _keywordPropertyInfoList.Add(info);

            // As in the other builders, the client date pair is added only if the setting is true
            // during this call.
            if (Settings.Default.IsShowLocalTime)
            {
                //客户端创建时间
                info = new PropertyInfo(FieldMetadata.KEYWORDCREATEDDATE)
                {
                    Field = "EntityObject.Entity.CreatedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.CreatedDate"),
                    CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.CreatedDate", "DateTimeDisplayConverter"),
                    CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.CreatedDate", "DateTimeDisplayConverter"),
                    DefaultSortDescription = ListSortDirection.Descending
                };
                _keywordPropertyInfoList.Add(info);

                //客户端修改时间
                info = new PropertyInfo(FieldMetadata.KEYWORDMODIFIEDDATE)
                {
                    Field = "EntityObject.Entity.ModifiedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.ModifiedDate"),
                    CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ModifiedDate", "DateTimeDisplayConverter"),
                    CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ModifiedDate", "DateTimeDisplayConverter"),
                    DefaultSortDescription = ListSortDirection.Descending
                };
                _keywordPropertyInfoList.Add(info);
            }
        }

        /// <summary>
        /// Builds the ad columns: thirteen entries, or fifteen with IsShowLocalTime. It is the only
        /// builder that starts with an ID column, and the only one with Description1 and display
        /// URL columns.
        /// </summary>
        private static void InitAdPropertyInfos()
        {
            // Clearing first keeps a repeated Init from doubling the ad columns.
            _adPropertyInfoList.Clear();

            //ID
            var info = new PropertyInfo(FieldMetadata.ADID)
            {
                Field = "EntityObject.Entity.ID",
                ValueType = ValueType.Float,
                Format = "{0:N0}",
                IsFilterable = false,
                IsFrozen = true,
                IsOrderable = false,
                IsRemovable = true,
                IsHeaderNeeded = true,
                CanCopy = true,
                IsReadonly = true,
                MaxWidth = 0
            };
            // The ID entry above has the value type Float and the format "{0:N0}": no decimals,
            // with group separators. So 1234567 shows as 1,234,567 in an en-US culture. It can be
            // neither filtered nor ordered, and it is frozen and read-only. It sets MaxWidth to 0
            // and IsHeaderNeeded to true, and has no template, converter or clipboard binding of
            // its own.
            _adPropertyInfoList.Add(info);

            //状态列
            info = new PropertyInfo(FieldMetadata.ADSYNCSTATUS)
            {
                Field = "EntityObject.Entity.SyncStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = false,
                IsRemovable = false,
                IsHeaderNeeded = false,
                MinWidth = 20,
                CellDataTemplate = Application.Current.Resources["SyncStausTypeDateTemplate"] as DataTemplate,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(SyncStatusType),
                FilterAvailableItemsSource = AllSyncStatus.Instance,
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                IsReadonly = true,
                DefaultSortDescription=ListSortDirection.Ascending
            };
            // Like the keyword entry, this sync-status entry sets IsOrderable to false and keeps
            // an ascending default sort.
            _adPropertyInfoList.Add(info);

            //同步操作错误列
            info = new PropertyInfo(FieldMetadata.ADSYNCERRORCODE)
            {
                Field = "EntityObject.Entity.SyncErrorCode",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                IsReadonly = true,
                ContentAlignment = TextAlignment.Left,
                CanCopy = false,
                FilterAvailableItemsSourceType = typeof(ErrorCode),
                FilterAvailableItemsSource = AllErrorCodes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                CellDataTemplate = Application.Current.Resources["SyncErrorCodeColumnTemplate"] as DataTemplate,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adPropertyInfoList.Add(info);

            // The ad title binds EntityObject.Name, the same path the other builders use for their
            // name columns, under the ADTITLE metadata key.
            info = new PropertyInfo(FieldMetadata.ADTITLE)
            {
                Field = "EntityObject.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                CellFontWeight = FontWeights.Bold,
                ClipboardContentBinding = new Binding("EntityObject.Name"),
                IsReadonly = false,
                CellDataTemplate = Application.Current.Resources["EntityNameCellTemplate"] as DataTemplate,
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adPropertyInfoList.Add(info);

            // The parent campaign and parent ad group entries that follow match the keyword
            // builder's, on the ad entity's Campaign and AdGroup properties.
            info = new PropertyInfo(FieldMetadata.PARENT_PARENTCAMPAIGNNAME)
            {
                Field = "EntityObject.Entity.Campaign.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                ClipboardContentBinding = new Binding("EntityObject.Entity.Campaign.Name"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Campaign.Name", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.Campaign.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adPropertyInfoList.Add(info);

            info = new PropertyInfo(FieldMetadata.PARENT_PARENTADGROUPNAME)
            {
                Field = "EntityObject.Entity.AdGroup.Name",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                ClipboardContentBinding = new Binding("EntityObject.Entity.AdGroup.Name"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.AdGroup.Name", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.AdGroup.Name", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adPropertyInfoList.Add(info);

            //描述1
            info = new PropertyInfo(FieldMetadata.ADDESCRIPTION1)
            {
                Field = "EntityObject.Entity.Description1",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                ClipboardContentBinding = new Binding("EntityObject.Entity.Description1"),
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Description1", string.Empty),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.Description1", string.Empty),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // The Description1 entry above is editable, with generated templates that bind
            // Description1 and pass an empty converter name.
            _adPropertyInfoList.Add(info);
            // The destination URL entry takes both templates from the AdDestinationUrlCellTemplate
            // key and its edit counterpart. Unlike the keyword destination URL entry, it does not
            // set IsNullAllowed.
            info = new PropertyInfo(FieldMetadata.ADDESTINATIONURL)
            {
                Field = "EntityObject.Entity.DestinationUrl",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                CellDataTemplate = Application.Current.Resources["AdDestinationUrlCellTemplate"] as DataTemplate,
                CellEditDataTemplate = Application.Current.Resources["AdDestinationUrlEditCellTemplate"] as DataTemplate,
                ClipboardContentBinding = new Binding("EntityObject.Entity.DestinationUrl"),
                IsReadonly = false,
                DefaultSortDescription=ListSortDirection.Ascending
            };
            _adPropertyInfoList.Add(info);

            // The display URL entry follows the same resource-template pattern on DisplayUrl, with
            // its own pair of resource keys.
            info = new PropertyInfo(FieldMetadata.ADDISPLAYURL)
            {
                Field = "EntityObject.Entity.DisplayUrl",
                ValueType = ValueType.String,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                CellDataTemplate = Application.Current.Resources["AdDisplayUrlCellTemplate"] as DataTemplate,
                CellEditDataTemplate = Application.Current.Resources["AdDisplayUrlEditCellTemplate"] as DataTemplate,
                ClipboardContentBinding = new Binding("EntityObject.Entity.DisplayUrl"),
                IsReadonly = false,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adPropertyInfoList.Add(info);

            // Created once per build and shared by the DisplayConverter and the clipboard binding
            // of the status entry below, the same arrangement as the other status columns.
            var converter = new AdStatusDisplayConverter();
            info = new PropertyInfo(FieldMetadata.ADSTATUS)
            {
                Field = "EntityObject.Entity.Status",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = true,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Left,
                DisplayConverter = converter,
                FilterAvailableItemsSourceType = typeof(AdStatus),
                FilterAvailableItemsSource = AllAdStatus.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                ClipboardContentBinding = new Binding("EntityObject.Entity.Status") { Converter = converter },
                IsReadonly = false,
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Left, "EntityObject.Entity.Status", "AdStatusDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Left, "EntityObject.Entity.Status", "AdStatusDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Ascending
            };
            _adPropertyInfoList.Add(info);

            //同步冲突状态
            info = new PropertyInfo(FieldMetadata.ADCONFLICTSTATUS)
            {
                Field = "EntityObject.Entity.ConflictStatus",
                ValueType = ValueType.Enum,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = false,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = false,
                MaxWidth = 600,
                FilterAvailableItemsSourceType = typeof(ConflictStatusType),
                FilterAvailableItemsSource = AllConflictStatusTypes.Instance,
                FilterAvailableItemsSourceDisplayMemberPath = "DisplayName",
                FilterAvailableItemsSourceSelectedValuePath = "Value",
                CellDataTemplate = Application.Current.Resources["ConflictStatusDateTemplate"] as DataTemplate,
                CellEditDataTemplate = Application.Current.Resources["ConflictStatusEditDateTemplate"] as DataTemplate,
                DefaultSortDescription = ListSortDirection.Ascending
            };
            // This conflict-status entry matches the keyword version, with IsOrderable set to
            // false.
            _adPropertyInfoList.Add(info);

            //服务器端创建时间
            info = new PropertyInfo(FieldMetadata.ADSERVERCREATEDDATE)
            {
                Field = "EntityObject.Entity.ServerCreatedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName = "未知" },
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerCreatedDate"),
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ServerCreatedDate", "DateTimeDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ServerCreatedDate", "DateTimeDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Descending
            };
            _adPropertyInfoList.Add(info);

            //服务器端修改时间
            info = new PropertyInfo(FieldMetadata.ADSERVERMODIFIEDDATE)
            {
                Field = "EntityObject.Entity.ServerModifiedDate",
                ValueType = ValueType.DateTime,
                IsFilterable = true,
                IsFrozen = false,
                IsOrderable = true,
                IsRemovable = true,
                ContentAlignment = TextAlignment.Right,
                IsReadonly = false,
                CanCopy = true,
                Format = TimeDisplayFormat,
                DisplayConverter = new NullableDatetimeDisplayConverter { NullValueDisplayName = "未知" },
                ClipboardContentBinding = new Binding("EntityObject.Entity.ServerModifiedDate"),
                CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ServerModifiedDate", "DateTimeDisplayConverter"),
                CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ServerModifiedDate", "DateTimeDisplayConverter"),
                DefaultSortDescription = ListSortDirection.Descending
            };
            _adPropertyInfoList.Add(info);

            // As in the other builders, the client date pair depends on the setting as read during
            // this call.
            if (Settings.Default.IsShowLocalTime)
            {
                //客户端创建时间
                info = new PropertyInfo(FieldMetadata.ADCREATEDDATE)
                {
                    Field = "EntityObject.Entity.CreatedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.CreatedDate"),
                    CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.CreatedDate", "DateTimeDisplayConverter"),
                    CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.CreatedDate", "DateTimeDisplayConverter"),
                    DefaultSortDescription = ListSortDirection.Descending
                };
                _adPropertyInfoList.Add(info);

                //客户端修改时间
                info = new PropertyInfo(FieldMetadata.ADMODIFIEDDATE)
                {
                    Field = "EntityObject.Entity.ModifiedDate",
                    ValueType = ValueType.DateTime,
                    IsFilterable = true,
                    IsFrozen = false,
                    IsOrderable = true,
                    IsRemovable = true,
                    ContentAlignment = TextAlignment.Right,
                    IsReadonly = false,
                    CanCopy = true,
                    Format = TimeDisplayFormat,
                    DisplayConverter = new NullableDatetimeDisplayConverter(),
                    ClipboardContentBinding = new Binding("EntityObject.Entity.ModifiedDate"),
                    CellDataTemplate = ColumnDataTemplate.GenerateCellTemplate(TextAlignment.Right, "EntityObject.Entity.ModifiedDate", "DateTimeDisplayConverter"),
                    CellEditDataTemplate = ColumnDataTemplate.GenerateCellEditingTemplate(TextAlignment.Right, "EntityObject.Entity.ModifiedDate", "DateTimeDisplayConverter"),
                    DefaultSortDescription = ListSortDirection.Descending
                };
                _adPropertyInfoList.Add(info);
            }
        }

        #endregion

        /// <summary>
        /// Maps an EntityType to one of the five collections by reading the public properties.
        /// Before Init it returns null for each supported type; after Init it returns the wrapper
        /// that the most recent Init created. Any other EntityType value, including one cast from
        /// an undefined integer, reaches the default branch.
        /// </summary>
        public static ReadOnlyCollection<PropertyInfo> GetPropertyConfig(EntityType entityType)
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
                // Throwing here makes an unsupported type fail at the call itself rather than hand
                // back a null that the caller would have to check.
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }
        }
    }
}
