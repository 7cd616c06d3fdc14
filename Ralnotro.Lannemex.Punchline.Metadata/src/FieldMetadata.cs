/*
 * Names the fields of a data model as public string constants and static members of FieldMetadata.
 * Parent and statistic values have bare names, while every other name has the form "Table.Member".
 * Account, Campaign, AdGroup, Keyword and Ad each have three sets of these names: the plain table,
 * an _Backup table and a _Conflict table, and the three sets list the same members in the same
 * order. CalendarDateTime, FilterTempalte and SystemConfig each have one set. Each constant has a
 * static FieldInfo field that follows its name, and after those come per-table FieldInfo lists,
 * lookup dictionaries and query-name lists. The readonly statics can be assigned only while
 * FieldMetadata is being initialized. Any code can replace the non-readonly list fields at any
 * time.
 */
namespace Ralnotro.Lannemex.Punchline.Metadata
{
    using System;
    using System.Collections.Generic;

    public partial class FieldMetadata
    {
        /// <summary>
        /// These eight names have no table prefix and no dot. Code that splits a name at its first
        /// "." gets only one segment from them: "ParentAccountName" stays "ParentAccountName", with
        /// no table part. Each constant matches by name a FieldInfo field further down, with
        /// FIELDNAME_ removed from the front: PARENT_PARENTACCOUNTNAME through
        /// PARENT_PARENTADGROUPPRICE.
        /// </summary>
        public const string FIELDNAME_PARENT_PARENTACCOUNTNAME = "ParentAccountName";
        public const string FIELDNAME_PARENT_PARENTCAMPAIGNNAME = "ParentCampaignName";
        public const string FIELDNAME_PARENT_PARENTADGROUPNAME = "ParentAdGroupName";
        /// <summary>
        /// Of the parent levels, only campaign and ad group have sync-status and conflict-status
        /// names. Account has only a name. Only ad group adds a price.
        /// </summary>
        public const string FIELDNAME_PARENT_PARENTCAMPAIGNSYNCSTATUS = "ParentCampaignSyncStatus";
        public const string FIELDNAME_PARENT_PARENTCAMPAIGNCONFLICTSTATUS = "ParentCampaignConflictStatus";
        public const string FIELDNAME_PARENT_PARENTADGROUPSYNCSTATUS = "ParentAdGroupSyncStatus";
        public const string FIELDNAME_PARENT_PARENTADGROUPCONFLICTSTATUS = "ParentAdGroupConflictStatus";
        public const string FIELDNAME_PARENT_PARENTADGROUPPRICE = "ParentAdGroupPrice";
        /// <summary>
        /// The statistic names are bare like the parent names. They form a grid of three rows
        /// (total, Enabled, Disabled) across four levels (Campaign, AdGroup, Keyword, Ad), which
        /// makes twelve constants. The twelve STATISTIC_ FieldInfo fields further down match them
        /// by name.
        /// </summary>
        public const string FIELDNAME_STATISTIC_CAMPAIGNCOUNT = "CampaignCount";
        public const string FIELDNAME_STATISTIC_ADGROUPCOUNT = "AdGroupCount";
        public const string FIELDNAME_STATISTIC_KEYWORDCOUNT = "KeywordCount";
        public const string FIELDNAME_STATISTIC_ADCOUNT = "AdCount";
        /// <summary>
        /// The Enabled row uses the same level order as the totals above: campaign, ad group,
        /// keyword, ad. Because the order is the same, a total and its Enabled and Disabled
        /// partners sit at the same position in each row.
        /// </summary>
        public const string FIELDNAME_STATISTIC_ENABLEDCAMPAIGNCOUNT = "EnabledCampaignCount";
        public const string FIELDNAME_STATISTIC_ENABLEDADGROUPCOUNT = "EnabledAdGroupCount";
        public const string FIELDNAME_STATISTIC_ENABLEDKEYWORDCOUNT = "EnabledKeywordCount";
        public const string FIELDNAME_STATISTIC_ENABLEDADCOUNT = "EnabledAdCount";
        /// <summary>
        /// The Disabled row ends the grid. A new counted level would need one constant in each of
        /// the three rows, and a matching STATISTIC_ field, to keep this pattern.
        /// </summary>
        public const string FIELDNAME_STATISTIC_DISABLEDCAMPAIGNCOUNT = "DisabledCampaignCount";
        public const string FIELDNAME_STATISTIC_DISABLEDADGROUPCOUNT = "DisabledAdGroupCount";
        public const string FIELDNAME_STATISTIC_DISABLEDKEYWORDCOUNT = "DisabledKeywordCount";
        public const string FIELDNAME_STATISTIC_DISABLEDADCOUNT = "DisabledAdCount";
        /// <summary>
        /// From here on every value has the form "Table.Member": the text before the dot is the
        /// table and the text after it is the member. For example, "CalendarDateTime.Hour" splits
        /// into table "CalendarDateTime" and member "Hour". Because these are const, the compiler
        /// copies each string into every assembly that uses it. A changed value therefore does not
        /// reach a dependent assembly that is already built until that assembly is recompiled.
        /// </summary>
        public const string FIELDNAME_CALENDARDATETIME_DATETIMEKEY = "CalendarDateTime.DateTimeKey";
        public const string FIELDNAME_CALENDARDATETIME_DATEPART = "CalendarDateTime.DatePart";
        public const string FIELDNAME_CALENDARDATETIME_HOUR = "CalendarDateTime.Hour";
        public const string FIELDNAME_CALENDARDATETIME_PRECISEDATETIME = "CalendarDateTime.PreciseDateTime";
        public const string FIELDNAME_CALENDARDATETIME_DAYOFWEEK = "CalendarDateTime.DayOfWeek";
        public const string FIELDNAME_CALENDARDATETIME_TENDAYOFMONTH = "CalendarDateTime.TenDayOfMonth";
        public const string FIELDNAME_CALENDARDATETIME_WEEKNUMBER = "CalendarDateTime.WeekNumber";
        public const string FIELDNAME_CALENDARDATETIME_MONTHNUMBER = "CalendarDateTime.MonthNumber";
        public const string FIELDNAME_CALENDARDATETIME_MONTH = "CalendarDateTime.Month";
        /// <summary>
        /// CalendarDateTime has eleven members, and its own key is DateTimeKey rather than Key.
        /// None of its names refers to an account, campaign or ad group, so this table stands apart
        /// from the entity hierarchy below.
        /// </summary>
        public const string FIELDNAME_CALENDARDATETIME_ISWEEKEND = "CalendarDateTime.IsWeekend";
        public const string FIELDNAME_CALENDARDATETIME_ISHOLIDAY = "CalendarDateTime.IsHoliday";
        /// <summary>
        /// AdGroup_Backup repeats the eighteen member names of AdGroup (further down) in the same
        /// order; only the table prefix differs. The _Backup and _Conflict sets of each entity
        /// mirror their plain table in the same way. A new member added to one set would need a
        /// constant in all three to keep the sets aligned.
        /// </summary>
        public const string FIELDNAME_ADGROUP_BACKUP_KEY = "AdGroup_Backup.Key";
        /// <summary>
        /// The Belonged names spell out the hierarchy by level. Campaign has only
        /// BelongedAccountKey. AdGroup adds the campaign's Key and ID. Keyword and Ad also add the
        /// ad group's Key and ID. Account, at the top, has no Belonged member.
        /// </summary>
        public const string FIELDNAME_ADGROUP_BACKUP_BELONGEDACCOUNTKEY = "AdGroup_Backup.BelongedAccountKey";
        public const string FIELDNAME_ADGROUP_BACKUP_BELONGEDCAMPAIGNKEY = "AdGroup_Backup.BelongedCampaignKey";
        public const string FIELDNAME_ADGROUP_BACKUP_BELONGEDCAMPAIGNID = "AdGroup_Backup.BelongedCampaignID";
        public const string FIELDNAME_ADGROUP_BACKUP_ID = "AdGroup_Backup.ID";
        public const string FIELDNAME_ADGROUP_BACKUP_NAME = "AdGroup_Backup.Name";
        public const string FIELDNAME_ADGROUP_BACKUP_NEGATIVEKEYWORDS = "AdGroup_Backup.NegativeKeywords";
        public const string FIELDNAME_ADGROUP_BACKUP_EXACTNEGATIVEKEYWORDS = "AdGroup_Backup.ExactNegativeKeywords";
        /// <summary>
        /// Among the table-qualified names, Price appears only on the AdGroup and Keyword tables.
        /// Campaign has Budget instead, and Ad has neither.
        /// </summary>
        public const string FIELDNAME_ADGROUP_BACKUP_PRICE = "AdGroup_Backup.Price";
        public const string FIELDNAME_ADGROUP_BACKUP_STATUS = "AdGroup_Backup.Status";
        public const string FIELDNAME_ADGROUP_BACKUP_CREATEDDATE = "AdGroup_Backup.CreatedDate";
        public const string FIELDNAME_ADGROUP_BACKUP_MODIFIEDDATE = "AdGroup_Backup.ModifiedDate";
        /// <summary>
        /// In every Campaign, AdGroup, Keyword and Ad set, the last six members come in the same
        /// order: SyncStatus, SyncDate, SyncErrorCode, ConflictStatus, ServerCreatedDate and
        /// ServerModifiedDate. The Account sets add IsAuthorized and QuotaRemained among these.
        /// </summary>
        public const string FIELDNAME_ADGROUP_BACKUP_SYNCSTATUS = "AdGroup_Backup.SyncStatus";
        public const string FIELDNAME_ADGROUP_BACKUP_SYNCDATE = "AdGroup_Backup.SyncDate";
        public const string FIELDNAME_ADGROUP_BACKUP_SYNCERRORCODE = "AdGroup_Backup.SyncErrorCode";
        public const string FIELDNAME_ADGROUP_BACKUP_CONFLICTSTATUS = "AdGroup_Backup.ConflictStatus";
        public const string FIELDNAME_ADGROUP_BACKUP_SERVERCREATEDDATE = "AdGroup_Backup.ServerCreatedDate";
        public const string FIELDNAME_ADGROUP_BACKUP_SERVERMODIFIEDDATE = "AdGroup_Backup.ServerModifiedDate";
        /// <summary>
        /// Ad_Backup has twenty-one members: the eighteen-member pattern of the other levels, plus
        /// ad-group references, plus five content members in place of Name. The count matches the
        /// twenty-one AD_BACKUP FieldInfo fields further down.
        /// </summary>
        public const string FIELDNAME_AD_BACKUP_KEY = "Ad_Backup.Key";
        public const string FIELDNAME_AD_BACKUP_BELONGEDACCOUNTKEY = "Ad_Backup.BelongedAccountKey";
        public const string FIELDNAME_AD_BACKUP_BELONGEDCAMPAIGNKEY = "Ad_Backup.BelongedCampaignKey";
        public const string FIELDNAME_AD_BACKUP_BELONGEDCAMPAIGNID = "Ad_Backup.BelongedCampaignID";
        public const string FIELDNAME_AD_BACKUP_BELONGEDADGROUPKEY = "Ad_Backup.BelongedAdGroupKey";
        public const string FIELDNAME_AD_BACKUP_BELONGEDADGROUPID = "Ad_Backup.BelongedAdGroupID";
        public const string FIELDNAME_AD_BACKUP_ID = "Ad_Backup.ID";
        /// <summary>
        /// Title, Description1, Description2 and DisplayUrl appear only on the Ad tables.
        /// DestinationUrl also appears on the Keyword tables.
        /// </summary>
        public const string FIELDNAME_AD_BACKUP_TITLE = "Ad_Backup.Title";
        public const string FIELDNAME_AD_BACKUP_DESCRIPTION1 = "Ad_Backup.Description1";
        public const string FIELDNAME_AD_BACKUP_DESCRIPTION2 = "Ad_Backup.Description2";
        public const string FIELDNAME_AD_BACKUP_DESTINATIONURL = "Ad_Backup.DestinationUrl";
        public const string FIELDNAME_AD_BACKUP_DISPLAYURL = "Ad_Backup.DisplayUrl";
        public const string FIELDNAME_AD_BACKUP_STATUS = "Ad_Backup.Status";
        public const string FIELDNAME_AD_BACKUP_CREATEDDATE = "Ad_Backup.CreatedDate";
        public const string FIELDNAME_AD_BACKUP_MODIFIEDDATE = "Ad_Backup.ModifiedDate";
        public const string FIELDNAME_AD_BACKUP_SYNCSTATUS = "Ad_Backup.SyncStatus";
        public const string FIELDNAME_AD_BACKUP_SYNCDATE = "Ad_Backup.SyncDate";
        public const string FIELDNAME_AD_BACKUP_SYNCERRORCODE = "Ad_Backup.SyncErrorCode";
        public const string FIELDNAME_AD_BACKUP_CONFLICTSTATUS = "Ad_Backup.ConflictStatus";
        public const string FIELDNAME_AD_BACKUP_SERVERCREATEDDATE = "Ad_Backup.ServerCreatedDate";
        public const string FIELDNAME_AD_BACKUP_SERVERMODIFIEDDATE = "Ad_Backup.ServerModifiedDate";
        /// <summary>
        /// Campaign_Backup has eighteen members. Region, Schedule, StartDate and EndDate appear
        /// only on the Campaign tables. Budget also appears on the Account tables.
        /// </summary>
        public const string FIELDNAME_CAMPAIGN_BACKUP_KEY = "Campaign_Backup.Key";
        public const string FIELDNAME_CAMPAIGN_BACKUP_BELONGEDACCOUNTKEY = "Campaign_Backup.BelongedAccountKey";
        public const string FIELDNAME_CAMPAIGN_BACKUP_ID = "Campaign_Backup.ID";
        public const string FIELDNAME_CAMPAIGN_BACKUP_NAME = "Campaign_Backup.Name";
        public const string FIELDNAME_CAMPAIGN_BACKUP_BUDGET = "Campaign_Backup.Budget";
        public const string FIELDNAME_CAMPAIGN_BACKUP_REGION = "Campaign_Backup.Region";
        public const string FIELDNAME_CAMPAIGN_BACKUP_SCHEDULE = "Campaign_Backup.Schedule";
        public const string FIELDNAME_CAMPAIGN_BACKUP_STARTDATE = "Campaign_Backup.StartDate";
        public const string FIELDNAME_CAMPAIGN_BACKUP_ENDDATE = "Campaign_Backup.EndDate";
        public const string FIELDNAME_CAMPAIGN_BACKUP_STATUS = "Campaign_Backup.Status";
        public const string FIELDNAME_CAMPAIGN_BACKUP_CREATEDDATE = "Campaign_Backup.CreatedDate";
        public const string FIELDNAME_CAMPAIGN_BACKUP_MODIFIEDDATE = "Campaign_Backup.ModifiedDate";
        public const string FIELDNAME_CAMPAIGN_BACKUP_SYNCSTATUS = "Campaign_Backup.SyncStatus";
        public const string FIELDNAME_CAMPAIGN_BACKUP_SYNCDATE = "Campaign_Backup.SyncDate";
        public const string FIELDNAME_CAMPAIGN_BACKUP_SYNCERRORCODE = "Campaign_Backup.SyncErrorCode";
        public const string FIELDNAME_CAMPAIGN_BACKUP_CONFLICTSTATUS = "Campaign_Backup.ConflictStatus";
        public const string FIELDNAME_CAMPAIGN_BACKUP_SERVERCREATEDDATE = "Campaign_Backup.ServerCreatedDate";
        public const string FIELDNAME_CAMPAIGN_BACKUP_SERVERMODIFIEDDATE = "Campaign_Backup.ServerModifiedDate";
        /// <summary>
        /// Keyword_Backup has twenty members. MatchType appears only on the Keyword tables, and
        /// these are the only tables besides AdGroup that carry a Price.
        /// </summary>
        public const string FIELDNAME_KEYWORD_BACKUP_KEY = "Keyword_Backup.Key";
        public const string FIELDNAME_KEYWORD_BACKUP_BELONGEDACCOUNTKEY = "Keyword_Backup.BelongedAccountKey";
        public const string FIELDNAME_KEYWORD_BACKUP_BELONGEDCAMPAIGNKEY = "Keyword_Backup.BelongedCampaignKey";
        public const string FIELDNAME_KEYWORD_BACKUP_BELONGEDCAMPAIGNID = "Keyword_Backup.BelongedCampaignID";
        public const string FIELDNAME_KEYWORD_BACKUP_BELONGEDADGROUPKEY = "Keyword_Backup.BelongedAdGroupKey";
        public const string FIELDNAME_KEYWORD_BACKUP_BELONGEDADGROUPID = "Keyword_Backup.BelongedAdGroupID";
        public const string FIELDNAME_KEYWORD_BACKUP_ID = "Keyword_Backup.ID";
        public const string FIELDNAME_KEYWORD_BACKUP_NAME = "Keyword_Backup.Name";
        public const string FIELDNAME_KEYWORD_BACKUP_MATCHTYPE = "Keyword_Backup.MatchType";
        public const string FIELDNAME_KEYWORD_BACKUP_PRICE = "Keyword_Backup.Price";
        public const string FIELDNAME_KEYWORD_BACKUP_DESTINATIONURL = "Keyword_Backup.DestinationUrl";
        public const string FIELDNAME_KEYWORD_BACKUP_STATUS = "Keyword_Backup.Status";
        public const string FIELDNAME_KEYWORD_BACKUP_CREATEDDATE = "Keyword_Backup.CreatedDate";
        public const string FIELDNAME_KEYWORD_BACKUP_MODIFIEDDATE = "Keyword_Backup.ModifiedDate";
        public const string FIELDNAME_KEYWORD_BACKUP_SYNCSTATUS = "Keyword_Backup.SyncStatus";
        public const string FIELDNAME_KEYWORD_BACKUP_SYNCDATE = "Keyword_Backup.SyncDate";
        public const string FIELDNAME_KEYWORD_BACKUP_SYNCERRORCODE = "Keyword_Backup.SyncErrorCode";
        public const string FIELDNAME_KEYWORD_BACKUP_CONFLICTSTATUS = "Keyword_Backup.ConflictStatus";
        public const string FIELDNAME_KEYWORD_BACKUP_SERVERCREATEDDATE = "Keyword_Backup.ServerCreatedDate";
        public const string FIELDNAME_KEYWORD_BACKUP_SERVERMODIFIEDDATE = "Keyword_Backup.ServerModifiedDate";
        /// <summary>
        /// After the backup sets, the plain Ad set comes first, and the other plain tables follow
        /// interleaved with their _Conflict sets. The order is not alphabetical. The FieldInfo
        /// fields and per-table lists further down repeat the same table order.
        /// </summary>
        public const string FIELDNAME_AD_KEY = "Ad.Key";
        public const string FIELDNAME_AD_BELONGEDACCOUNTKEY = "Ad.BelongedAccountKey";
        public const string FIELDNAME_AD_BELONGEDCAMPAIGNKEY = "Ad.BelongedCampaignKey";
        public const string FIELDNAME_AD_BELONGEDCAMPAIGNID = "Ad.BelongedCampaignID";
        public const string FIELDNAME_AD_BELONGEDADGROUPKEY = "Ad.BelongedAdGroupKey";
        public const string FIELDNAME_AD_BELONGEDADGROUPID = "Ad.BelongedAdGroupID";
        public const string FIELDNAME_AD_ID = "Ad.ID";
        public const string FIELDNAME_AD_TITLE = "Ad.Title";
        public const string FIELDNAME_AD_DESCRIPTION1 = "Ad.Description1";
        public const string FIELDNAME_AD_DESCRIPTION2 = "Ad.Description2";
        public const string FIELDNAME_AD_DESTINATIONURL = "Ad.DestinationUrl";
        public const string FIELDNAME_AD_DISPLAYURL = "Ad.DisplayUrl";
        public const string FIELDNAME_AD_STATUS = "Ad.Status";
        public const string FIELDNAME_AD_CREATEDDATE = "Ad.CreatedDate";
        public const string FIELDNAME_AD_MODIFIEDDATE = "Ad.ModifiedDate";
        public const string FIELDNAME_AD_SYNCSTATUS = "Ad.SyncStatus";
        public const string FIELDNAME_AD_SYNCDATE = "Ad.SyncDate";
        public const string FIELDNAME_AD_SYNCERRORCODE = "Ad.SyncErrorCode";
        public const string FIELDNAME_AD_CONFLICTSTATUS = "Ad.ConflictStatus";
        public const string FIELDNAME_AD_SERVERCREATEDDATE = "Ad.ServerCreatedDate";
        public const string FIELDNAME_AD_SERVERMODIFIEDDATE = "Ad.ServerModifiedDate";
        /// <summary>
        /// NegativeKeywords and ExactNegativeKeywords appear only on the AdGroup tables.
        /// </summary>
        public const string FIELDNAME_ADGROUP_KEY = "AdGroup.Key";
        public const string FIELDNAME_ADGROUP_BELONGEDACCOUNTKEY = "AdGroup.BelongedAccountKey";
        public const string FIELDNAME_ADGROUP_BELONGEDCAMPAIGNKEY = "AdGroup.BelongedCampaignKey";
        public const string FIELDNAME_ADGROUP_BELONGEDCAMPAIGNID = "AdGroup.BelongedCampaignID";
        public const string FIELDNAME_ADGROUP_ID = "AdGroup.ID";
        public const string FIELDNAME_ADGROUP_NAME = "AdGroup.Name";
        public const string FIELDNAME_ADGROUP_NEGATIVEKEYWORDS = "AdGroup.NegativeKeywords";
        public const string FIELDNAME_ADGROUP_EXACTNEGATIVEKEYWORDS = "AdGroup.ExactNegativeKeywords";
        public const string FIELDNAME_ADGROUP_PRICE = "AdGroup.Price";
        public const string FIELDNAME_ADGROUP_STATUS = "AdGroup.Status";
        public const string FIELDNAME_ADGROUP_CREATEDDATE = "AdGroup.CreatedDate";
        public const string FIELDNAME_ADGROUP_MODIFIEDDATE = "AdGroup.ModifiedDate";
        public const string FIELDNAME_ADGROUP_SYNCSTATUS = "AdGroup.SyncStatus";
        public const string FIELDNAME_ADGROUP_SYNCDATE = "AdGroup.SyncDate";
        public const string FIELDNAME_ADGROUP_SYNCERRORCODE = "AdGroup.SyncErrorCode";
        /// <summary>
        /// Three constants here differ only by one underscore, so compare them carefully. This one,
        /// FIELDNAME_ADGROUP_CONFLICTSTATUS, is "AdGroup.ConflictStatus".
        /// FIELDNAME_ADGROUP_CONFLICT_STATUS is "AdGroup_Conflict.Status", and
        /// FIELDNAME_ADGROUP_CONFLICT_CONFLICTSTATUS is "AdGroup_Conflict.ConflictStatus".
        /// </summary>
        public const string FIELDNAME_ADGROUP_CONFLICTSTATUS = "AdGroup.ConflictStatus";
        public const string FIELDNAME_ADGROUP_SERVERCREATEDDATE = "AdGroup.ServerCreatedDate";
        public const string FIELDNAME_ADGROUP_SERVERMODIFIEDDATE = "AdGroup.ServerModifiedDate";
        /// <summary>
        /// AdGroup_Conflict repeats AdGroup's eighteen members under the "AdGroup_Conflict."
        /// prefix. Its names therefore sit one underscore away from the plain AdGroup constants,
        /// such as FIELDNAME_ADGROUP_CONFLICT_KEY against FIELDNAME_ADGROUP_KEY.
        /// </summary>
        public const string FIELDNAME_ADGROUP_CONFLICT_KEY = "AdGroup_Conflict.Key";
        public const string FIELDNAME_ADGROUP_CONFLICT_BELONGEDACCOUNTKEY = "AdGroup_Conflict.BelongedAccountKey";
        public const string FIELDNAME_ADGROUP_CONFLICT_BELONGEDCAMPAIGNKEY = "AdGroup_Conflict.BelongedCampaignKey";
        public const string FIELDNAME_ADGROUP_CONFLICT_BELONGEDCAMPAIGNID = "AdGroup_Conflict.BelongedCampaignID";
        public const string FIELDNAME_ADGROUP_CONFLICT_ID = "AdGroup_Conflict.ID";
        public const string FIELDNAME_ADGROUP_CONFLICT_NAME = "AdGroup_Conflict.Name";
        public const string FIELDNAME_ADGROUP_CONFLICT_NEGATIVEKEYWORDS = "AdGroup_Conflict.NegativeKeywords";
        public const string FIELDNAME_ADGROUP_CONFLICT_EXACTNEGATIVEKEYWORDS = "AdGroup_Conflict.ExactNegativeKeywords";
        public const string FIELDNAME_ADGROUP_CONFLICT_PRICE = "AdGroup_Conflict.Price";
        /// <summary>
        /// This is the Status member of the AdGroup_Conflict table. It is not AdGroup's
        /// ConflictStatus, which is FIELDNAME_ADGROUP_CONFLICTSTATUS further up.
        /// </summary>
        public const string FIELDNAME_ADGROUP_CONFLICT_STATUS = "AdGroup_Conflict.Status";
        public const string FIELDNAME_ADGROUP_CONFLICT_CREATEDDATE = "AdGroup_Conflict.CreatedDate";
        public const string FIELDNAME_ADGROUP_CONFLICT_MODIFIEDDATE = "AdGroup_Conflict.ModifiedDate";
        public const string FIELDNAME_ADGROUP_CONFLICT_SYNCSTATUS = "AdGroup_Conflict.SyncStatus";
        public const string FIELDNAME_ADGROUP_CONFLICT_SYNCDATE = "AdGroup_Conflict.SyncDate";
        public const string FIELDNAME_ADGROUP_CONFLICT_SYNCERRORCODE = "AdGroup_Conflict.SyncErrorCode";
        public const string FIELDNAME_ADGROUP_CONFLICT_CONFLICTSTATUS = "AdGroup_Conflict.ConflictStatus";
        public const string FIELDNAME_ADGROUP_CONFLICT_SERVERCREATEDDATE = "AdGroup_Conflict.ServerCreatedDate";
        public const string FIELDNAME_ADGROUP_CONFLICT_SERVERMODIFIEDDATE = "AdGroup_Conflict.ServerModifiedDate";
        /// <summary>
        /// Ad_Conflict has the same underscore overlap as AdGroup_Conflict.
        /// FIELDNAME_AD_CONFLICTSTATUS is "Ad.ConflictStatus", while FIELDNAME_AD_CONFLICT_STATUS
        /// below is "Ad_Conflict.Status".
        /// </summary>
        public const string FIELDNAME_AD_CONFLICT_KEY = "Ad_Conflict.Key";
        public const string FIELDNAME_AD_CONFLICT_BELONGEDACCOUNTKEY = "Ad_Conflict.BelongedAccountKey";
        public const string FIELDNAME_AD_CONFLICT_BELONGEDCAMPAIGNKEY = "Ad_Conflict.BelongedCampaignKey";
        public const string FIELDNAME_AD_CONFLICT_BELONGEDCAMPAIGNID = "Ad_Conflict.BelongedCampaignID";
        public const string FIELDNAME_AD_CONFLICT_BELONGEDADGROUPKEY = "Ad_Conflict.BelongedAdGroupKey";
        public const string FIELDNAME_AD_CONFLICT_BELONGEDADGROUPID = "Ad_Conflict.BelongedAdGroupID";
        public const string FIELDNAME_AD_CONFLICT_ID = "Ad_Conflict.ID";
        public const string FIELDNAME_AD_CONFLICT_TITLE = "Ad_Conflict.Title";
        public const string FIELDNAME_AD_CONFLICT_DESCRIPTION1 = "Ad_Conflict.Description1";
        public const string FIELDNAME_AD_CONFLICT_DESCRIPTION2 = "Ad_Conflict.Description2";
        public const string FIELDNAME_AD_CONFLICT_DESTINATIONURL = "Ad_Conflict.DestinationUrl";
        public const string FIELDNAME_AD_CONFLICT_DISPLAYURL = "Ad_Conflict.DisplayUrl";
        public const string FIELDNAME_AD_CONFLICT_STATUS = "Ad_Conflict.Status";
        public const string FIELDNAME_AD_CONFLICT_CREATEDDATE = "Ad_Conflict.CreatedDate";
        public const string FIELDNAME_AD_CONFLICT_MODIFIEDDATE = "Ad_Conflict.ModifiedDate";
        public const string FIELDNAME_AD_CONFLICT_SYNCSTATUS = "Ad_Conflict.SyncStatus";
        public const string FIELDNAME_AD_CONFLICT_SYNCDATE = "Ad_Conflict.SyncDate";
        public const string FIELDNAME_AD_CONFLICT_SYNCERRORCODE = "Ad_Conflict.SyncErrorCode";
        public const string FIELDNAME_AD_CONFLICT_CONFLICTSTATUS = "Ad_Conflict.ConflictStatus";
        public const string FIELDNAME_AD_CONFLICT_SERVERCREATEDDATE = "Ad_Conflict.ServerCreatedDate";
        public const string FIELDNAME_AD_CONFLICT_SERVERMODIFIEDDATE = "Ad_Conflict.ServerModifiedDate";
        /// <summary>
        /// The plain Campaign set has eighteen members. Its only Belonged member is
        /// BelongedAccountKey, because a campaign sits directly under an account.
        /// </summary>
        public const string FIELDNAME_CAMPAIGN_KEY = "Campaign.Key";
        public const string FIELDNAME_CAMPAIGN_BELONGEDACCOUNTKEY = "Campaign.BelongedAccountKey";
        public const string FIELDNAME_CAMPAIGN_ID = "Campaign.ID";
        public const string FIELDNAME_CAMPAIGN_NAME = "Campaign.Name";
        public const string FIELDNAME_CAMPAIGN_BUDGET = "Campaign.Budget";
        public const string FIELDNAME_CAMPAIGN_REGION = "Campaign.Region";
        public const string FIELDNAME_CAMPAIGN_SCHEDULE = "Campaign.Schedule";
        public const string FIELDNAME_CAMPAIGN_STARTDATE = "Campaign.StartDate";
        public const string FIELDNAME_CAMPAIGN_ENDDATE = "Campaign.EndDate";
        public const string FIELDNAME_CAMPAIGN_STATUS = "Campaign.Status";
        public const string FIELDNAME_CAMPAIGN_CREATEDDATE = "Campaign.CreatedDate";
        public const string FIELDNAME_CAMPAIGN_MODIFIEDDATE = "Campaign.ModifiedDate";
        public const string FIELDNAME_CAMPAIGN_SYNCSTATUS = "Campaign.SyncStatus";
        public const string FIELDNAME_CAMPAIGN_SYNCDATE = "Campaign.SyncDate";
        public const string FIELDNAME_CAMPAIGN_SYNCERRORCODE = "Campaign.SyncErrorCode";
        /// <summary>
        /// FIELDNAME_CAMPAIGN_CONFLICTSTATUS is "Campaign.ConflictStatus". Do not confuse it with
        /// FIELDNAME_CAMPAIGN_CONFLICT_STATUS, which is "Campaign_Conflict.Status".
        /// </summary>
        public const string FIELDNAME_CAMPAIGN_CONFLICTSTATUS = "Campaign.ConflictStatus";
        public const string FIELDNAME_CAMPAIGN_SERVERCREATEDDATE = "Campaign.ServerCreatedDate";
        public const string FIELDNAME_CAMPAIGN_SERVERMODIFIEDDATE = "Campaign.ServerModifiedDate";
        /// <summary>
        /// Campaign_Conflict mirrors Campaign member for member, under the "Campaign_Conflict."
        /// prefix.
        /// </summary>
        public const string FIELDNAME_CAMPAIGN_CONFLICT_KEY = "Campaign_Conflict.Key";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_BELONGEDACCOUNTKEY = "Campaign_Conflict.BelongedAccountKey";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_ID = "Campaign_Conflict.ID";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_NAME = "Campaign_Conflict.Name";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_BUDGET = "Campaign_Conflict.Budget";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_REGION = "Campaign_Conflict.Region";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_SCHEDULE = "Campaign_Conflict.Schedule";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_STARTDATE = "Campaign_Conflict.StartDate";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_ENDDATE = "Campaign_Conflict.EndDate";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_STATUS = "Campaign_Conflict.Status";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_CREATEDDATE = "Campaign_Conflict.CreatedDate";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_MODIFIEDDATE = "Campaign_Conflict.ModifiedDate";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_SYNCSTATUS = "Campaign_Conflict.SyncStatus";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_SYNCDATE = "Campaign_Conflict.SyncDate";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_SYNCERRORCODE = "Campaign_Conflict.SyncErrorCode";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_CONFLICTSTATUS = "Campaign_Conflict.ConflictStatus";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_SERVERCREATEDDATE = "Campaign_Conflict.ServerCreatedDate";
        public const string FIELDNAME_CAMPAIGN_CONFLICT_SERVERMODIFIEDDATE = "Campaign_Conflict.ServerModifiedDate";
        /// <summary>
        /// FilterTempalte has seven members, and the value strings use the same spelling as the
        /// constant names. Any string compared against these must therefore match "FilterTempalte"
        /// exactly. This table has BelongedAccountKey and CreatedDate, but no ModifiedDate, no sync
        /// or conflict members, and no _Backup or _Conflict set.
        /// </summary>
        public const string FIELDNAME_FILTERTEMPALTE_KEY = "FilterTempalte.Key";
        public const string FIELDNAME_FILTERTEMPALTE_BELONGEDACCOUNTKEY = "FilterTempalte.BelongedAccountKey";
        public const string FIELDNAME_FILTERTEMPALTE_NAME = "FilterTempalte.Name";
        public const string FIELDNAME_FILTERTEMPALTE_CATEGORY = "FilterTempalte.Category";
        public const string FIELDNAME_FILTERTEMPALTE_FILTERS = "FilterTempalte.Filters";
        public const string FIELDNAME_FILTERTEMPALTE_DESCRIPTION = "FilterTempalte.Description";
        public const string FIELDNAME_FILTERTEMPALTE_CREATEDDATE = "FilterTempalte.CreatedDate";
        /// <summary>
        /// The plain Keyword set has twenty members and references account, campaign and ad group
        /// through the Belonged names.
        /// </summary>
        public const string FIELDNAME_KEYWORD_KEY = "Keyword.Key";
        public const string FIELDNAME_KEYWORD_BELONGEDACCOUNTKEY = "Keyword.BelongedAccountKey";
        public const string FIELDNAME_KEYWORD_BELONGEDCAMPAIGNKEY = "Keyword.BelongedCampaignKey";
        public const string FIELDNAME_KEYWORD_BELONGEDCAMPAIGNID = "Keyword.BelongedCampaignID";
        public const string FIELDNAME_KEYWORD_BELONGEDADGROUPKEY = "Keyword.BelongedAdGroupKey";
        public const string FIELDNAME_KEYWORD_BELONGEDADGROUPID = "Keyword.BelongedAdGroupID";
        public const string FIELDNAME_KEYWORD_ID = "Keyword.ID";
        public const string FIELDNAME_KEYWORD_NAME = "Keyword.Name";
        public const string FIELDNAME_KEYWORD_MATCHTYPE = "Keyword.MatchType";
        public const string FIELDNAME_KEYWORD_PRICE = "Keyword.Price";
        public const string FIELDNAME_KEYWORD_DESTINATIONURL = "Keyword.DestinationUrl";
        public const string FIELDNAME_KEYWORD_STATUS = "Keyword.Status";
        public const string FIELDNAME_KEYWORD_CREATEDDATE = "Keyword.CreatedDate";
        public const string FIELDNAME_KEYWORD_MODIFIEDDATE = "Keyword.ModifiedDate";
        public const string FIELDNAME_KEYWORD_SYNCSTATUS = "Keyword.SyncStatus";
        public const string FIELDNAME_KEYWORD_SYNCDATE = "Keyword.SyncDate";
        public const string FIELDNAME_KEYWORD_SYNCERRORCODE = "Keyword.SyncErrorCode";
        /// <summary>
        /// FIELDNAME_KEYWORD_CONFLICTSTATUS is "Keyword.ConflictStatus".
        /// FIELDNAME_KEYWORD_CONFLICT_STATUS further down is "Keyword_Conflict.Status".
        /// </summary>
        public const string FIELDNAME_KEYWORD_CONFLICTSTATUS = "Keyword.ConflictStatus";
        public const string FIELDNAME_KEYWORD_SERVERCREATEDDATE = "Keyword.ServerCreatedDate";
        public const string FIELDNAME_KEYWORD_SERVERMODIFIEDDATE = "Keyword.ServerModifiedDate";
        /// <summary>
        /// Keyword_Conflict mirrors Keyword member for member, under the "Keyword_Conflict."
        /// prefix.
        /// </summary>
        public const string FIELDNAME_KEYWORD_CONFLICT_KEY = "Keyword_Conflict.Key";
        public const string FIELDNAME_KEYWORD_CONFLICT_BELONGEDACCOUNTKEY = "Keyword_Conflict.BelongedAccountKey";
        public const string FIELDNAME_KEYWORD_CONFLICT_BELONGEDCAMPAIGNKEY = "Keyword_Conflict.BelongedCampaignKey";
        public const string FIELDNAME_KEYWORD_CONFLICT_BELONGEDCAMPAIGNID = "Keyword_Conflict.BelongedCampaignID";
        public const string FIELDNAME_KEYWORD_CONFLICT_BELONGEDADGROUPKEY = "Keyword_Conflict.BelongedAdGroupKey";
        public const string FIELDNAME_KEYWORD_CONFLICT_BELONGEDADGROUPID = "Keyword_Conflict.BelongedAdGroupID";
        public const string FIELDNAME_KEYWORD_CONFLICT_ID = "Keyword_Conflict.ID";
        public const string FIELDNAME_KEYWORD_CONFLICT_NAME = "Keyword_Conflict.Name";
        public const string FIELDNAME_KEYWORD_CONFLICT_MATCHTYPE = "Keyword_Conflict.MatchType";
        public const string FIELDNAME_KEYWORD_CONFLICT_PRICE = "Keyword_Conflict.Price";
        public const string FIELDNAME_KEYWORD_CONFLICT_DESTINATIONURL = "Keyword_Conflict.DestinationUrl";
        public const string FIELDNAME_KEYWORD_CONFLICT_STATUS = "Keyword_Conflict.Status";
        public const string FIELDNAME_KEYWORD_CONFLICT_CREATEDDATE = "Keyword_Conflict.CreatedDate";
        public const string FIELDNAME_KEYWORD_CONFLICT_MODIFIEDDATE = "Keyword_Conflict.ModifiedDate";
        public const string FIELDNAME_KEYWORD_CONFLICT_SYNCSTATUS = "Keyword_Conflict.SyncStatus";
        public const string FIELDNAME_KEYWORD_CONFLICT_SYNCDATE = "Keyword_Conflict.SyncDate";
        public const string FIELDNAME_KEYWORD_CONFLICT_SYNCERRORCODE = "Keyword_Conflict.SyncErrorCode";
        public const string FIELDNAME_KEYWORD_CONFLICT_CONFLICTSTATUS = "Keyword_Conflict.ConflictStatus";
        public const string FIELDNAME_KEYWORD_CONFLICT_SERVERCREATEDDATE = "Keyword_Conflict.ServerCreatedDate";
        public const string FIELDNAME_KEYWORD_CONFLICT_SERVERMODIFIEDDATE = "Keyword_Conflict.ServerModifiedDate";
        /// <summary>
        /// SystemConfig has four members: Key, Code, Value and Description. It has no Belonged,
        /// date or sync members.
        /// </summary>
        public const string FIELDNAME_SYSTEMCONFIG_KEY = "SystemConfig.Key";
        public const string FIELDNAME_SYSTEMCONFIG_CODE = "SystemConfig.Code";
        public const string FIELDNAME_SYSTEMCONFIG_VALUE = "SystemConfig.Value";
        public const string FIELDNAME_SYSTEMCONFIG_DESCRIPTION = "SystemConfig.Description";
        /// <summary>
        /// Account_Backup has twenty-one members. As the top level, it has no Belonged member.
        /// </summary>
        public const string FIELDNAME_ACCOUNT_BACKUP_KEY = "Account_Backup.Key";
        public const string FIELDNAME_ACCOUNT_BACKUP_ID = "Account_Backup.ID";
        public const string FIELDNAME_ACCOUNT_BACKUP_LOGINNAME = "Account_Backup.LoginName";
        public const string FIELDNAME_ACCOUNT_BACKUP_ISSAVEPASSWORD = "Account_Backup.IsSavePassword";
        public const string FIELDNAME_ACCOUNT_BACKUP_PASSWORD = "Account_Backup.Password";
        public const string FIELDNAME_ACCOUNT_BACKUP_DISPLAYNAME = "Account_Backup.DisplayName";
        public const string FIELDNAME_ACCOUNT_BACKUP_BALANCE = "Account_Backup.Balance";
        public const string FIELDNAME_ACCOUNT_BACKUP_BUDGET = "Account_Backup.Budget";
        public const string FIELDNAME_ACCOUNT_BACKUP_RESOURCES = "Account_Backup.Resources";
        public const string FIELDNAME_ACCOUNT_BACKUP_ALLOWDOMAIN = "Account_Backup.AllowDomain";
        public const string FIELDNAME_ACCOUNT_BACKUP_EXCLUDEIP = "Account_Backup.ExcludeIP";
        public const string FIELDNAME_ACCOUNT_BACKUP_CREATEDDATE = "Account_Backup.CreatedDate";
        public const string FIELDNAME_ACCOUNT_BACKUP_MODIFIEDDATE = "Account_Backup.ModifiedDate";
        public const string FIELDNAME_ACCOUNT_BACKUP_SYNCSTATUS = "Account_Backup.SyncStatus";
        public const string FIELDNAME_ACCOUNT_BACKUP_SYNCDATE = "Account_Backup.SyncDate";
        public const string FIELDNAME_ACCOUNT_BACKUP_SYNCERRORCODE = "Account_Backup.SyncErrorCode";
        /// <summary>
        /// IsAuthorized and QuotaRemained appear only on the Account tables, along with LoginName,
        /// IsSavePassword, Password, DisplayName, Balance, Resources, AllowDomain and ExcludeIP.
        /// </summary>
        public const string FIELDNAME_ACCOUNT_BACKUP_ISAUTHORIZED = "Account_Backup.IsAuthorized";
        public const string FIELDNAME_ACCOUNT_BACKUP_CONFLICTSTATUS = "Account_Backup.ConflictStatus";
        public const string FIELDNAME_ACCOUNT_BACKUP_SERVERCREATEDDATE = "Account_Backup.ServerCreatedDate";
        public const string FIELDNAME_ACCOUNT_BACKUP_SERVERMODIFIEDDATE = "Account_Backup.ServerModifiedDate";
        public const string FIELDNAME_ACCOUNT_BACKUP_QUOTAREMAINED = "Account_Backup.QuotaRemained";
        /// <summary>
        /// The plain Account set lists the same twenty-one members in the same order as
        /// Account_Backup. Account has no Status member, so FIELDNAME_ACCOUNT_CONFLICTSTATUS has no
        /// underscore twin of the kind the other levels have.
        /// </summary>
        public const string FIELDNAME_ACCOUNT_KEY = "Account.Key";
        public const string FIELDNAME_ACCOUNT_ID = "Account.ID";
        public const string FIELDNAME_ACCOUNT_LOGINNAME = "Account.LoginName";
        public const string FIELDNAME_ACCOUNT_ISSAVEPASSWORD = "Account.IsSavePassword";
        public const string FIELDNAME_ACCOUNT_PASSWORD = "Account.Password";
        public const string FIELDNAME_ACCOUNT_DISPLAYNAME = "Account.DisplayName";
        public const string FIELDNAME_ACCOUNT_BALANCE = "Account.Balance";
        public const string FIELDNAME_ACCOUNT_BUDGET = "Account.Budget";
        public const string FIELDNAME_ACCOUNT_RESOURCES = "Account.Resources";
        public const string FIELDNAME_ACCOUNT_ALLOWDOMAIN = "Account.AllowDomain";
        public const string FIELDNAME_ACCOUNT_EXCLUDEIP = "Account.ExcludeIP";
        public const string FIELDNAME_ACCOUNT_CREATEDDATE = "Account.CreatedDate";
        public const string FIELDNAME_ACCOUNT_MODIFIEDDATE = "Account.ModifiedDate";
        public const string FIELDNAME_ACCOUNT_SYNCSTATUS = "Account.SyncStatus";
        public const string FIELDNAME_ACCOUNT_SYNCDATE = "Account.SyncDate";
        public const string FIELDNAME_ACCOUNT_SYNCERRORCODE = "Account.SyncErrorCode";
        public const string FIELDNAME_ACCOUNT_ISAUTHORIZED = "Account.IsAuthorized";
        public const string FIELDNAME_ACCOUNT_CONFLICTSTATUS = "Account.ConflictStatus";
        public const string FIELDNAME_ACCOUNT_SERVERCREATEDDATE = "Account.ServerCreatedDate";
        public const string FIELDNAME_ACCOUNT_SERVERMODIFIEDDATE = "Account.ServerModifiedDate";
        public const string FIELDNAME_ACCOUNT_QUOTAREMAINED = "Account.QuotaRemained";
        /// <summary>
        /// Account_Conflict completes the account trio, again with the same twenty-one members in
        /// the same order.
        /// </summary>
        public const string FIELDNAME_ACCOUNT_CONFLICT_KEY = "Account_Conflict.Key";
        public const string FIELDNAME_ACCOUNT_CONFLICT_ID = "Account_Conflict.ID";
        public const string FIELDNAME_ACCOUNT_CONFLICT_LOGINNAME = "Account_Conflict.LoginName";
        public const string FIELDNAME_ACCOUNT_CONFLICT_ISSAVEPASSWORD = "Account_Conflict.IsSavePassword";
        public const string FIELDNAME_ACCOUNT_CONFLICT_PASSWORD = "Account_Conflict.Password";
        public const string FIELDNAME_ACCOUNT_CONFLICT_DISPLAYNAME = "Account_Conflict.DisplayName";
        public const string FIELDNAME_ACCOUNT_CONFLICT_BALANCE = "Account_Conflict.Balance";
        public const string FIELDNAME_ACCOUNT_CONFLICT_BUDGET = "Account_Conflict.Budget";
        public const string FIELDNAME_ACCOUNT_CONFLICT_RESOURCES = "Account_Conflict.Resources";
        public const string FIELDNAME_ACCOUNT_CONFLICT_ALLOWDOMAIN = "Account_Conflict.AllowDomain";
        public const string FIELDNAME_ACCOUNT_CONFLICT_EXCLUDEIP = "Account_Conflict.ExcludeIP";
        public const string FIELDNAME_ACCOUNT_CONFLICT_CREATEDDATE = "Account_Conflict.CreatedDate";
        public const string FIELDNAME_ACCOUNT_CONFLICT_MODIFIEDDATE = "Account_Conflict.ModifiedDate";
        public const string FIELDNAME_ACCOUNT_CONFLICT_SYNCSTATUS = "Account_Conflict.SyncStatus";
        public const string FIELDNAME_ACCOUNT_CONFLICT_SYNCDATE = "Account_Conflict.SyncDate";
        public const string FIELDNAME_ACCOUNT_CONFLICT_SYNCERRORCODE = "Account_Conflict.SyncErrorCode";
        public const string FIELDNAME_ACCOUNT_CONFLICT_ISAUTHORIZED = "Account_Conflict.IsAuthorized";
        public const string FIELDNAME_ACCOUNT_CONFLICT_CONFLICTSTATUS = "Account_Conflict.ConflictStatus";
        public const string FIELDNAME_ACCOUNT_CONFLICT_SERVERCREATEDDATE = "Account_Conflict.ServerCreatedDate";
        public const string FIELDNAME_ACCOUNT_CONFLICT_SERVERMODIFIEDDATE = "Account_Conflict.ServerModifiedDate";
        public const string FIELDNAME_ACCOUNT_CONFLICT_QUOTAREMAINED = "Account_Conflict.QuotaRemained";
        /// <summary>
        /// This list is not readonly, so any code can replace it with another list at any time.
        /// Code that read the old reference keeps using the old list. List&lt;T&gt; does not
        /// synchronize concurrent writes.
        /// </summary>
        public static List<string> EncryptionFields;
        /// <summary>
        /// Readonly fixes only which dictionary this field refers to after type initialization.
        /// Entries can still be added or removed.
        /// </summary>
        public static readonly Dictionary<string, string> ObjectNames;
        /// <summary>
        /// Each PARENT_ field is named after a parent constant above, with FIELDNAME_ removed. The
        /// names keep the underscore between PARENT and the member.
        /// </summary>
        public static readonly FieldInfo PARENT_PARENTACCOUNTNAME;
        public static readonly FieldInfo PARENT_PARENTCAMPAIGNNAME;
        public static readonly FieldInfo PARENT_PARENTADGROUPNAME;
        public static readonly FieldInfo PARENT_PARENTCAMPAIGNSYNCSTATUS;
        public static readonly FieldInfo PARENT_PARENTCAMPAIGNCONFLICTSTATUS;
        public static readonly FieldInfo PARENT_PARENTADGROUPSYNCSTATUS;
        public static readonly FieldInfo PARENT_PARENTADGROUPCONFLICTSTATUS;
        public static readonly FieldInfo PARENT_PARENTADGROUPPRICE;
        /// <summary>
        /// There are five string-to-string maps, one per entity level from Account down to Ad.
        /// Their value type is the same as the inner dictionary type of ParentFields below.
        /// </summary>
        public static readonly Dictionary<string, string> AccountFieldParents;
        public static readonly Dictionary<string, string> CampaignFieldParents;
        public static readonly Dictionary<string, string> AdGroupFieldParents;
        public static readonly Dictionary<string, string> KeywordFieldParents;
        public static readonly Dictionary<string, string> AdFieldParents;
        /// <summary>
        /// The inner type, Dictionary&lt;string, string&gt;, is the same as the type of the five
        /// per-level maps above, so any of them can be stored as a value here. Readonly protects
        /// only the outer reference.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<string, string>> ParentFields;
        /// <summary>
        /// Unlike ParentFields, this field is not readonly, so assignment can replace the whole
        /// dictionary.
        /// </summary>
        public static Dictionary<string, List<string>> ParentFieldNames;
        /// <summary>
        /// This is a readonly string-to-string map. Its reference is fixed after type
        /// initialization, but its entries can still change.
        /// </summary>
        public static readonly Dictionary<string, string> PropertyNames;
        /// <summary>
        /// There are five statistic name lists, one per level from Account down to Ad, in the same
        /// level order as the FieldParents maps. None is readonly, so each can be replaced by
        /// assignment.
        /// </summary>
        public static List<string> AccountFullQueryStatistics;
        public static List<string> CampaignFullQueryStatistics;
        public static List<string> AdGroupFullQueryStatistics;
        public static List<string> KeywordFullQueryStatistics;
        public static List<string> AdFullQueryStatistics;
        /// <summary>
        /// The twelve STATISTIC_ fields match by name the twelve statistic constants above. Like
        /// the PARENT_ fields, they keep the underscore between group and member.
        /// </summary>
        public static readonly FieldInfo STATISTIC_CAMPAIGNCOUNT;
        public static readonly FieldInfo STATISTIC_ADGROUPCOUNT;
        public static readonly FieldInfo STATISTIC_KEYWORDCOUNT;
        public static readonly FieldInfo STATISTIC_ADCOUNT;
        public static readonly FieldInfo STATISTIC_ENABLEDCAMPAIGNCOUNT;
        public static readonly FieldInfo STATISTIC_ENABLEDADGROUPCOUNT;
        public static readonly FieldInfo STATISTIC_ENABLEDKEYWORDCOUNT;
        public static readonly FieldInfo STATISTIC_ENABLEDADCOUNT;
        public static readonly FieldInfo STATISTIC_DISABLEDCAMPAIGNCOUNT;
        public static readonly FieldInfo STATISTIC_DISABLEDADGROUPCOUNT;
        public static readonly FieldInfo STATISTIC_DISABLEDKEYWORDCOUNT;
        public static readonly FieldInfo STATISTIC_DISABLEDADCOUNT;
        /// <summary>
        /// The keys are strings and the values are FieldInfo, which is the same shape as FieldInfos
        /// further down but declared separately for the statistic group.
        /// </summary>
        public static readonly Dictionary<string, FieldInfo> Statistic_FieldInfos;
        /// <summary>
        /// The table-qualified FieldInfo fields drop the underscore between table and member. For
        /// example, the constant FIELDNAME_CALENDARDATETIME_HOUR pairs by name with
        /// CALENDARDATETIMEHOUR, not CALENDARDATETIME_HOUR.
        /// </summary>
        public static readonly FieldInfo CALENDARDATETIMEDATETIMEKEY;
        public static readonly FieldInfo CALENDARDATETIMEDATEPART;
        public static readonly FieldInfo CALENDARDATETIMEHOUR;
        public static readonly FieldInfo CALENDARDATETIMEPRECISEDATETIME;
        public static readonly FieldInfo CALENDARDATETIMEDAYOFWEEK;
        public static readonly FieldInfo CALENDARDATETIMETENDAYOFMONTH;
        public static readonly FieldInfo CALENDARDATETIMEWEEKNUMBER;
        public static readonly FieldInfo CALENDARDATETIMEMONTHNUMBER;
        public static readonly FieldInfo CALENDARDATETIMEMONTH;
        public static readonly FieldInfo CALENDARDATETIMEISWEEKEND;
        public static readonly FieldInfo CALENDARDATETIMEISHOLIDAY;
        /// <summary>
        /// Any underscore that is part of the table name stays. Table AdGroup_Backup plus member
        /// Key gives ADGROUP_BACKUPKEY, and the eighteen fields here follow AdGroup_Backup's member
        /// order.
        /// </summary>
        public static readonly FieldInfo ADGROUP_BACKUPKEY;
        public static readonly FieldInfo ADGROUP_BACKUPBELONGEDACCOUNTKEY;
        public static readonly FieldInfo ADGROUP_BACKUPBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo ADGROUP_BACKUPBELONGEDCAMPAIGNID;
        public static readonly FieldInfo ADGROUP_BACKUPID;
        public static readonly FieldInfo ADGROUP_BACKUPNAME;
        public static readonly FieldInfo ADGROUP_BACKUPNEGATIVEKEYWORDS;
        public static readonly FieldInfo ADGROUP_BACKUPEXACTNEGATIVEKEYWORDS;
        public static readonly FieldInfo ADGROUP_BACKUPPRICE;
        public static readonly FieldInfo ADGROUP_BACKUPSTATUS;
        public static readonly FieldInfo ADGROUP_BACKUPCREATEDDATE;
        public static readonly FieldInfo ADGROUP_BACKUPMODIFIEDDATE;
        public static readonly FieldInfo ADGROUP_BACKUPSYNCSTATUS;
        public static readonly FieldInfo ADGROUP_BACKUPSYNCDATE;
        public static readonly FieldInfo ADGROUP_BACKUPSYNCERRORCODE;
        public static readonly FieldInfo ADGROUP_BACKUPCONFLICTSTATUS;
        public static readonly FieldInfo ADGROUP_BACKUPSERVERCREATEDDATE;
        public static readonly FieldInfo ADGROUP_BACKUPSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the twenty-one Ad_Backup fields, in the same member order as the Ad_Backup
        /// constants, from AD_BACKUPKEY through AD_BACKUPSERVERMODIFIEDDATE.
        /// </summary>
        public static readonly FieldInfo AD_BACKUPKEY;
        public static readonly FieldInfo AD_BACKUPBELONGEDACCOUNTKEY;
        public static readonly FieldInfo AD_BACKUPBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo AD_BACKUPBELONGEDCAMPAIGNID;
        public static readonly FieldInfo AD_BACKUPBELONGEDADGROUPKEY;
        public static readonly FieldInfo AD_BACKUPBELONGEDADGROUPID;
        public static readonly FieldInfo AD_BACKUPID;
        public static readonly FieldInfo AD_BACKUPTITLE;
        public static readonly FieldInfo AD_BACKUPDESCRIPTION1;
        public static readonly FieldInfo AD_BACKUPDESCRIPTION2;
        public static readonly FieldInfo AD_BACKUPDESTINATIONURL;
        public static readonly FieldInfo AD_BACKUPDISPLAYURL;
        public static readonly FieldInfo AD_BACKUPSTATUS;
        public static readonly FieldInfo AD_BACKUPCREATEDDATE;
        public static readonly FieldInfo AD_BACKUPMODIFIEDDATE;
        public static readonly FieldInfo AD_BACKUPSYNCSTATUS;
        public static readonly FieldInfo AD_BACKUPSYNCDATE;
        public static readonly FieldInfo AD_BACKUPSYNCERRORCODE;
        public static readonly FieldInfo AD_BACKUPCONFLICTSTATUS;
        public static readonly FieldInfo AD_BACKUPSERVERCREATEDDATE;
        public static readonly FieldInfo AD_BACKUPSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the eighteen Campaign_Backup fields. CAMPAIGN_BACKUPBUDGET through
        /// CAMPAIGN_BACKUPENDDATE cover the campaign-only members.
        /// </summary>
        public static readonly FieldInfo CAMPAIGN_BACKUPKEY;
        public static readonly FieldInfo CAMPAIGN_BACKUPBELONGEDACCOUNTKEY;
        public static readonly FieldInfo CAMPAIGN_BACKUPID;
        public static readonly FieldInfo CAMPAIGN_BACKUPNAME;
        public static readonly FieldInfo CAMPAIGN_BACKUPBUDGET;
        public static readonly FieldInfo CAMPAIGN_BACKUPREGION;
        public static readonly FieldInfo CAMPAIGN_BACKUPSCHEDULE;
        public static readonly FieldInfo CAMPAIGN_BACKUPSTARTDATE;
        public static readonly FieldInfo CAMPAIGN_BACKUPENDDATE;
        public static readonly FieldInfo CAMPAIGN_BACKUPSTATUS;
        public static readonly FieldInfo CAMPAIGN_BACKUPCREATEDDATE;
        public static readonly FieldInfo CAMPAIGN_BACKUPMODIFIEDDATE;
        public static readonly FieldInfo CAMPAIGN_BACKUPSYNCSTATUS;
        public static readonly FieldInfo CAMPAIGN_BACKUPSYNCDATE;
        public static readonly FieldInfo CAMPAIGN_BACKUPSYNCERRORCODE;
        public static readonly FieldInfo CAMPAIGN_BACKUPCONFLICTSTATUS;
        public static readonly FieldInfo CAMPAIGN_BACKUPSERVERCREATEDDATE;
        public static readonly FieldInfo CAMPAIGN_BACKUPSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the twenty Keyword_Backup fields, including KEYWORD_BACKUPMATCHTYPE and
        /// KEYWORD_BACKUPPRICE.
        /// </summary>
        public static readonly FieldInfo KEYWORD_BACKUPKEY;
        public static readonly FieldInfo KEYWORD_BACKUPBELONGEDACCOUNTKEY;
        public static readonly FieldInfo KEYWORD_BACKUPBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo KEYWORD_BACKUPBELONGEDCAMPAIGNID;
        public static readonly FieldInfo KEYWORD_BACKUPBELONGEDADGROUPKEY;
        public static readonly FieldInfo KEYWORD_BACKUPBELONGEDADGROUPID;
        public static readonly FieldInfo KEYWORD_BACKUPID;
        public static readonly FieldInfo KEYWORD_BACKUPNAME;
        public static readonly FieldInfo KEYWORD_BACKUPMATCHTYPE;
        public static readonly FieldInfo KEYWORD_BACKUPPRICE;
        public static readonly FieldInfo KEYWORD_BACKUPDESTINATIONURL;
        public static readonly FieldInfo KEYWORD_BACKUPSTATUS;
        public static readonly FieldInfo KEYWORD_BACKUPCREATEDDATE;
        public static readonly FieldInfo KEYWORD_BACKUPMODIFIEDDATE;
        public static readonly FieldInfo KEYWORD_BACKUPSYNCSTATUS;
        public static readonly FieldInfo KEYWORD_BACKUPSYNCDATE;
        public static readonly FieldInfo KEYWORD_BACKUPSYNCERRORCODE;
        public static readonly FieldInfo KEYWORD_BACKUPCONFLICTSTATUS;
        public static readonly FieldInfo KEYWORD_BACKUPSERVERCREATEDDATE;
        public static readonly FieldInfo KEYWORD_BACKUPSERVERMODIFIEDDATE;
        /// <summary>
        /// The plain Ad fields have no separator at all, for example ADKEY and ADTITLE. They appear
        /// at the same point in the table order as the plain Ad constants.
        /// </summary>
        public static readonly FieldInfo ADKEY;
        public static readonly FieldInfo ADBELONGEDACCOUNTKEY;
        public static readonly FieldInfo ADBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo ADBELONGEDCAMPAIGNID;
        public static readonly FieldInfo ADBELONGEDADGROUPKEY;
        public static readonly FieldInfo ADBELONGEDADGROUPID;
        public static readonly FieldInfo ADID;
        public static readonly FieldInfo ADTITLE;
        public static readonly FieldInfo ADDESCRIPTION1;
        public static readonly FieldInfo ADDESCRIPTION2;
        public static readonly FieldInfo ADDESTINATIONURL;
        public static readonly FieldInfo ADDISPLAYURL;
        public static readonly FieldInfo ADSTATUS;
        public static readonly FieldInfo ADCREATEDDATE;
        public static readonly FieldInfo ADMODIFIEDDATE;
        public static readonly FieldInfo ADSYNCSTATUS;
        public static readonly FieldInfo ADSYNCDATE;
        public static readonly FieldInfo ADSYNCERRORCODE;
        /// <summary>
        /// ADCONFLICTSTATUS is Ad's ConflictStatus. AD_CONFLICTSTATUS further down belongs to the
        /// Ad_Conflict table's Status member; the two names differ by one underscore.
        /// </summary>
        public static readonly FieldInfo ADCONFLICTSTATUS;
        public static readonly FieldInfo ADSERVERCREATEDDATE;
        public static readonly FieldInfo ADSERVERMODIFIEDDATE;
        /// <summary>
        /// The plain AdGroup fields begin with ADGROUP and no separator. ADGROUPKEY therefore
        /// differs from ADGROUP_BACKUPKEY and ADGROUP_CONFLICTKEY only in the text after ADGROUP.
        /// </summary>
        public static readonly FieldInfo ADGROUPKEY;
        public static readonly FieldInfo ADGROUPBELONGEDACCOUNTKEY;
        public static readonly FieldInfo ADGROUPBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo ADGROUPBELONGEDCAMPAIGNID;
        public static readonly FieldInfo ADGROUPID;
        public static readonly FieldInfo ADGROUPNAME;
        public static readonly FieldInfo ADGROUPNEGATIVEKEYWORDS;
        public static readonly FieldInfo ADGROUPEXACTNEGATIVEKEYWORDS;
        public static readonly FieldInfo ADGROUPPRICE;
        public static readonly FieldInfo ADGROUPSTATUS;
        public static readonly FieldInfo ADGROUPCREATEDDATE;
        public static readonly FieldInfo ADGROUPMODIFIEDDATE;
        public static readonly FieldInfo ADGROUPSYNCSTATUS;
        public static readonly FieldInfo ADGROUPSYNCDATE;
        public static readonly FieldInfo ADGROUPSYNCERRORCODE;
        /// <summary>
        /// ADGROUPCONFLICTSTATUS follows AdGroup plus ConflictStatus. ADGROUP_CONFLICTSTATUS, a few
        /// fields down, follows AdGroup_Conflict plus Status. Pick by the underscore.
        /// </summary>
        public static readonly FieldInfo ADGROUPCONFLICTSTATUS;
        public static readonly FieldInfo ADGROUPSERVERCREATEDDATE;
        public static readonly FieldInfo ADGROUPSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the eighteen AdGroup_Conflict fields, in AdGroup's member order, each prefixed
        /// ADGROUP_CONFLICT.
        /// </summary>
        public static readonly FieldInfo ADGROUP_CONFLICTKEY;
        public static readonly FieldInfo ADGROUP_CONFLICTBELONGEDACCOUNTKEY;
        public static readonly FieldInfo ADGROUP_CONFLICTBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo ADGROUP_CONFLICTBELONGEDCAMPAIGNID;
        public static readonly FieldInfo ADGROUP_CONFLICTID;
        public static readonly FieldInfo ADGROUP_CONFLICTNAME;
        public static readonly FieldInfo ADGROUP_CONFLICTNEGATIVEKEYWORDS;
        public static readonly FieldInfo ADGROUP_CONFLICTEXACTNEGATIVEKEYWORDS;
        public static readonly FieldInfo ADGROUP_CONFLICTPRICE;
        /// <summary>
        /// This name comes from table AdGroup_Conflict and member Status. The conflict table's own
        /// ConflictStatus is ADGROUP_CONFLICTCONFLICTSTATUS, six fields down.
        /// </summary>
        public static readonly FieldInfo ADGROUP_CONFLICTSTATUS;
        public static readonly FieldInfo ADGROUP_CONFLICTCREATEDDATE;
        public static readonly FieldInfo ADGROUP_CONFLICTMODIFIEDDATE;
        public static readonly FieldInfo ADGROUP_CONFLICTSYNCSTATUS;
        public static readonly FieldInfo ADGROUP_CONFLICTSYNCDATE;
        public static readonly FieldInfo ADGROUP_CONFLICTSYNCERRORCODE;
        public static readonly FieldInfo ADGROUP_CONFLICTCONFLICTSTATUS;
        public static readonly FieldInfo ADGROUP_CONFLICTSERVERCREATEDDATE;
        public static readonly FieldInfo ADGROUP_CONFLICTSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the twenty-one Ad_Conflict fields, in Ad's member order, each prefixed
        /// AD_CONFLICT.
        /// </summary>
        public static readonly FieldInfo AD_CONFLICTKEY;
        public static readonly FieldInfo AD_CONFLICTBELONGEDACCOUNTKEY;
        public static readonly FieldInfo AD_CONFLICTBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo AD_CONFLICTBELONGEDCAMPAIGNID;
        public static readonly FieldInfo AD_CONFLICTBELONGEDADGROUPKEY;
        public static readonly FieldInfo AD_CONFLICTBELONGEDADGROUPID;
        public static readonly FieldInfo AD_CONFLICTID;
        public static readonly FieldInfo AD_CONFLICTTITLE;
        public static readonly FieldInfo AD_CONFLICTDESCRIPTION1;
        public static readonly FieldInfo AD_CONFLICTDESCRIPTION2;
        public static readonly FieldInfo AD_CONFLICTDESTINATIONURL;
        public static readonly FieldInfo AD_CONFLICTDISPLAYURL;
        /// <summary>
        /// This is the Ad_Conflict table's Status. ADCONFLICTSTATUS further up is the plain Ad
        /// table's ConflictStatus.
        /// </summary>
        public static readonly FieldInfo AD_CONFLICTSTATUS;
        public static readonly FieldInfo AD_CONFLICTCREATEDDATE;
        public static readonly FieldInfo AD_CONFLICTMODIFIEDDATE;
        public static readonly FieldInfo AD_CONFLICTSYNCSTATUS;
        public static readonly FieldInfo AD_CONFLICTSYNCDATE;
        public static readonly FieldInfo AD_CONFLICTSYNCERRORCODE;
        public static readonly FieldInfo AD_CONFLICTCONFLICTSTATUS;
        public static readonly FieldInfo AD_CONFLICTSERVERCREATEDDATE;
        public static readonly FieldInfo AD_CONFLICTSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the eighteen plain Campaign fields, beginning with CAMPAIGNKEY.
        /// </summary>
        public static readonly FieldInfo CAMPAIGNKEY;
        public static readonly FieldInfo CAMPAIGNBELONGEDACCOUNTKEY;
        public static readonly FieldInfo CAMPAIGNID;
        public static readonly FieldInfo CAMPAIGNNAME;
        public static readonly FieldInfo CAMPAIGNBUDGET;
        public static readonly FieldInfo CAMPAIGNREGION;
        public static readonly FieldInfo CAMPAIGNSCHEDULE;
        public static readonly FieldInfo CAMPAIGNSTARTDATE;
        public static readonly FieldInfo CAMPAIGNENDDATE;
        public static readonly FieldInfo CAMPAIGNSTATUS;
        public static readonly FieldInfo CAMPAIGNCREATEDDATE;
        public static readonly FieldInfo CAMPAIGNMODIFIEDDATE;
        public static readonly FieldInfo CAMPAIGNSYNCSTATUS;
        public static readonly FieldInfo CAMPAIGNSYNCDATE;
        public static readonly FieldInfo CAMPAIGNSYNCERRORCODE;
        /// <summary>
        /// CAMPAIGNCONFLICTSTATUS is Campaign's ConflictStatus. CAMPAIGN_CONFLICTSTATUS further
        /// down is Campaign_Conflict's Status.
        /// </summary>
        public static readonly FieldInfo CAMPAIGNCONFLICTSTATUS;
        public static readonly FieldInfo CAMPAIGNSERVERCREATEDDATE;
        public static readonly FieldInfo CAMPAIGNSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the eighteen Campaign_Conflict fields, in Campaign's member order.
        /// </summary>
        public static readonly FieldInfo CAMPAIGN_CONFLICTKEY;
        public static readonly FieldInfo CAMPAIGN_CONFLICTBELONGEDACCOUNTKEY;
        public static readonly FieldInfo CAMPAIGN_CONFLICTID;
        public static readonly FieldInfo CAMPAIGN_CONFLICTNAME;
        public static readonly FieldInfo CAMPAIGN_CONFLICTBUDGET;
        public static readonly FieldInfo CAMPAIGN_CONFLICTREGION;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSCHEDULE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSTARTDATE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTENDDATE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSTATUS;
        public static readonly FieldInfo CAMPAIGN_CONFLICTCREATEDDATE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTMODIFIEDDATE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSYNCSTATUS;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSYNCDATE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSYNCERRORCODE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTCONFLICTSTATUS;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSERVERCREATEDDATE;
        public static readonly FieldInfo CAMPAIGN_CONFLICTSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the seven FilterTempalte fields, spelled the same way as their constants and
        /// value strings.
        /// </summary>
        public static readonly FieldInfo FILTERTEMPALTEKEY;
        public static readonly FieldInfo FILTERTEMPALTEBELONGEDACCOUNTKEY;
        public static readonly FieldInfo FILTERTEMPALTENAME;
        public static readonly FieldInfo FILTERTEMPALTECATEGORY;
        public static readonly FieldInfo FILTERTEMPALTEFILTERS;
        public static readonly FieldInfo FILTERTEMPALTEDESCRIPTION;
        public static readonly FieldInfo FILTERTEMPALTECREATEDDATE;
        /// <summary>
        /// These are the twenty plain Keyword fields, beginning with KEYWORDKEY.
        /// </summary>
        public static readonly FieldInfo KEYWORDKEY;
        public static readonly FieldInfo KEYWORDBELONGEDACCOUNTKEY;
        public static readonly FieldInfo KEYWORDBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo KEYWORDBELONGEDCAMPAIGNID;
        public static readonly FieldInfo KEYWORDBELONGEDADGROUPKEY;
        public static readonly FieldInfo KEYWORDBELONGEDADGROUPID;
        public static readonly FieldInfo KEYWORDID;
        public static readonly FieldInfo KEYWORDNAME;
        public static readonly FieldInfo KEYWORDMATCHTYPE;
        public static readonly FieldInfo KEYWORDPRICE;
        public static readonly FieldInfo KEYWORDDESTINATIONURL;
        public static readonly FieldInfo KEYWORDSTATUS;
        public static readonly FieldInfo KEYWORDCREATEDDATE;
        public static readonly FieldInfo KEYWORDMODIFIEDDATE;
        public static readonly FieldInfo KEYWORDSYNCSTATUS;
        public static readonly FieldInfo KEYWORDSYNCDATE;
        public static readonly FieldInfo KEYWORDSYNCERRORCODE;
        /// <summary>
        /// KEYWORDCONFLICTSTATUS is Keyword's ConflictStatus. KEYWORD_CONFLICTSTATUS further down
        /// is the Status of Keyword_Conflict.
        /// </summary>
        public static readonly FieldInfo KEYWORDCONFLICTSTATUS;
        public static readonly FieldInfo KEYWORDSERVERCREATEDDATE;
        public static readonly FieldInfo KEYWORDSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the twenty Keyword_Conflict fields, in Keyword's member order.
        /// </summary>
        public static readonly FieldInfo KEYWORD_CONFLICTKEY;
        public static readonly FieldInfo KEYWORD_CONFLICTBELONGEDACCOUNTKEY;
        public static readonly FieldInfo KEYWORD_CONFLICTBELONGEDCAMPAIGNKEY;
        public static readonly FieldInfo KEYWORD_CONFLICTBELONGEDCAMPAIGNID;
        public static readonly FieldInfo KEYWORD_CONFLICTBELONGEDADGROUPKEY;
        public static readonly FieldInfo KEYWORD_CONFLICTBELONGEDADGROUPID;
        public static readonly FieldInfo KEYWORD_CONFLICTID;
        public static readonly FieldInfo KEYWORD_CONFLICTNAME;
        public static readonly FieldInfo KEYWORD_CONFLICTMATCHTYPE;
        public static readonly FieldInfo KEYWORD_CONFLICTPRICE;
        public static readonly FieldInfo KEYWORD_CONFLICTDESTINATIONURL;
        public static readonly FieldInfo KEYWORD_CONFLICTSTATUS;
        public static readonly FieldInfo KEYWORD_CONFLICTCREATEDDATE;
        public static readonly FieldInfo KEYWORD_CONFLICTMODIFIEDDATE;
        public static readonly FieldInfo KEYWORD_CONFLICTSYNCSTATUS;
        public static readonly FieldInfo KEYWORD_CONFLICTSYNCDATE;
        public static readonly FieldInfo KEYWORD_CONFLICTSYNCERRORCODE;
        public static readonly FieldInfo KEYWORD_CONFLICTCONFLICTSTATUS;
        public static readonly FieldInfo KEYWORD_CONFLICTSERVERCREATEDDATE;
        public static readonly FieldInfo KEYWORD_CONFLICTSERVERMODIFIEDDATE;
        /// <summary>
        /// These are the four SystemConfig fields, in the same order as the SystemConfig constants.
        /// </summary>
        public static readonly FieldInfo SYSTEMCONFIGKEY;
        public static readonly FieldInfo SYSTEMCONFIGCODE;
        public static readonly FieldInfo SYSTEMCONFIGVALUE;
        public static readonly FieldInfo SYSTEMCONFIGDESCRIPTION;
        /// <summary>
        /// These are the twenty-one Account_Backup fields. Account has no Status member, so the
        /// account groups have no single-underscore name overlap like ADGROUP_CONFLICTSTATUS.
        /// </summary>
        public static readonly FieldInfo ACCOUNT_BACKUPKEY;
        public static readonly FieldInfo ACCOUNT_BACKUPID;
        public static readonly FieldInfo ACCOUNT_BACKUPLOGINNAME;
        public static readonly FieldInfo ACCOUNT_BACKUPISSAVEPASSWORD;
        public static readonly FieldInfo ACCOUNT_BACKUPPASSWORD;
        public static readonly FieldInfo ACCOUNT_BACKUPDISPLAYNAME;
        public static readonly FieldInfo ACCOUNT_BACKUPBALANCE;
        public static readonly FieldInfo ACCOUNT_BACKUPBUDGET;
        public static readonly FieldInfo ACCOUNT_BACKUPRESOURCES;
        public static readonly FieldInfo ACCOUNT_BACKUPALLOWDOMAIN;
        public static readonly FieldInfo ACCOUNT_BACKUPEXCLUDEIP;
        public static readonly FieldInfo ACCOUNT_BACKUPCREATEDDATE;
        public static readonly FieldInfo ACCOUNT_BACKUPMODIFIEDDATE;
        public static readonly FieldInfo ACCOUNT_BACKUPSYNCSTATUS;
        public static readonly FieldInfo ACCOUNT_BACKUPSYNCDATE;
        public static readonly FieldInfo ACCOUNT_BACKUPSYNCERRORCODE;
        public static readonly FieldInfo ACCOUNT_BACKUPISAUTHORIZED;
        public static readonly FieldInfo ACCOUNT_BACKUPCONFLICTSTATUS;
        public static readonly FieldInfo ACCOUNT_BACKUPSERVERCREATEDDATE;
        public static readonly FieldInfo ACCOUNT_BACKUPSERVERMODIFIEDDATE;
        public static readonly FieldInfo ACCOUNT_BACKUPQUOTAREMAINED;
        /// <summary>
        /// These are the twenty-one plain Account fields, from ACCOUNTKEY through
        /// ACCOUNTQUOTAREMAINED.
        /// </summary>
        public static readonly FieldInfo ACCOUNTKEY;
        public static readonly FieldInfo ACCOUNTID;
        public static readonly FieldInfo ACCOUNTLOGINNAME;
        public static readonly FieldInfo ACCOUNTISSAVEPASSWORD;
        public static readonly FieldInfo ACCOUNTPASSWORD;
        public static readonly FieldInfo ACCOUNTDISPLAYNAME;
        public static readonly FieldInfo ACCOUNTBALANCE;
        public static readonly FieldInfo ACCOUNTBUDGET;
        public static readonly FieldInfo ACCOUNTRESOURCES;
        public static readonly FieldInfo ACCOUNTALLOWDOMAIN;
        public static readonly FieldInfo ACCOUNTEXCLUDEIP;
        public static readonly FieldInfo ACCOUNTCREATEDDATE;
        public static readonly FieldInfo ACCOUNTMODIFIEDDATE;
        public static readonly FieldInfo ACCOUNTSYNCSTATUS;
        public static readonly FieldInfo ACCOUNTSYNCDATE;
        public static readonly FieldInfo ACCOUNTSYNCERRORCODE;
        public static readonly FieldInfo ACCOUNTISAUTHORIZED;
        public static readonly FieldInfo ACCOUNTCONFLICTSTATUS;
        public static readonly FieldInfo ACCOUNTSERVERCREATEDDATE;
        public static readonly FieldInfo ACCOUNTSERVERMODIFIEDDATE;
        public static readonly FieldInfo ACCOUNTQUOTAREMAINED;
        /// <summary>
        /// These are the twenty-one Account_Conflict fields, the last FieldInfo group; they end
        /// with ACCOUNT_CONFLICTQUOTAREMAINED.
        /// </summary>
        public static readonly FieldInfo ACCOUNT_CONFLICTKEY;
        public static readonly FieldInfo ACCOUNT_CONFLICTID;
        public static readonly FieldInfo ACCOUNT_CONFLICTLOGINNAME;
        public static readonly FieldInfo ACCOUNT_CONFLICTISSAVEPASSWORD;
        public static readonly FieldInfo ACCOUNT_CONFLICTPASSWORD;
        public static readonly FieldInfo ACCOUNT_CONFLICTDISPLAYNAME;
        public static readonly FieldInfo ACCOUNT_CONFLICTBALANCE;
        public static readonly FieldInfo ACCOUNT_CONFLICTBUDGET;
        public static readonly FieldInfo ACCOUNT_CONFLICTRESOURCES;
        public static readonly FieldInfo ACCOUNT_CONFLICTALLOWDOMAIN;
        public static readonly FieldInfo ACCOUNT_CONFLICTEXCLUDEIP;
        public static readonly FieldInfo ACCOUNT_CONFLICTCREATEDDATE;
        public static readonly FieldInfo ACCOUNT_CONFLICTMODIFIEDDATE;
        public static readonly FieldInfo ACCOUNT_CONFLICTSYNCSTATUS;
        public static readonly FieldInfo ACCOUNT_CONFLICTSYNCDATE;
        public static readonly FieldInfo ACCOUNT_CONFLICTSYNCERRORCODE;
        public static readonly FieldInfo ACCOUNT_CONFLICTISAUTHORIZED;
        public static readonly FieldInfo ACCOUNT_CONFLICTCONFLICTSTATUS;
        public static readonly FieldInfo ACCOUNT_CONFLICTSERVERCREATEDDATE;
        public static readonly FieldInfo ACCOUNT_CONFLICTSERVERMODIFIEDDATE;
        public static readonly FieldInfo ACCOUNT_CONFLICTQUOTAREMAINED;
        /// <summary>
        /// This dictionary maps a string to a FieldInfo. Its reference is fixed after type
        /// initialization, but its entries can still change.
        /// </summary>
        public static readonly Dictionary<string, FieldInfo> FieldInfos;
        /// <summary>
        /// There are eighteen per-table lists, one for each table prefix used by the constants,
        /// declared in the same table order as the constants and FieldInfo groups. The parent and
        /// statistic groups have no list here.
        /// </summary>
        public static readonly List<FieldInfo> CalendarDateTime_FieldInfos;
        public static readonly List<FieldInfo> AdGroup_Backup_FieldInfos;
        public static readonly List<FieldInfo> Ad_Backup_FieldInfos;
        public static readonly List<FieldInfo> Campaign_Backup_FieldInfos;
        public static readonly List<FieldInfo> Keyword_Backup_FieldInfos;
        public static readonly List<FieldInfo> Ad_FieldInfos;
        public static readonly List<FieldInfo> AdGroup_FieldInfos;
        public static readonly List<FieldInfo> AdGroup_Conflict_FieldInfos;
        public static readonly List<FieldInfo> Ad_Conflict_FieldInfos;
        public static readonly List<FieldInfo> Campaign_FieldInfos;
        public static readonly List<FieldInfo> Campaign_Conflict_FieldInfos;
        public static readonly List<FieldInfo> FilterTempalte_FieldInfos;
        public static readonly List<FieldInfo> Keyword_FieldInfos;
        public static readonly List<FieldInfo> Keyword_Conflict_FieldInfos;
        public static readonly List<FieldInfo> SystemConfig_FieldInfos;
        public static readonly List<FieldInfo> Account_Backup_FieldInfos;
        public static readonly List<FieldInfo> Account_FieldInfos;
        public static readonly List<FieldInfo> Account_Conflict_FieldInfos;
        /// <summary>
        /// The value type, List&lt;FieldInfo&gt;, matches the eighteen per-table lists above, so
        /// any of them can be stored here under a string key.
        /// </summary>
        public static readonly Dictionary<string, List<FieldInfo>> FieldsInTables;
        /// <summary>
        /// Readonly keeps this field pointing at one list after type initialization. Code can still
        /// add to or remove from the list itself.
        /// </summary>
        public static readonly List<string> ReadOnlyFields;
        /// <summary>
        /// This is a readonly string-to-string map. Only its reference is fixed; its entries can
        /// change.
        /// </summary>
        public static readonly Dictionary<string, string> FieldDisplayNames;
        /// <summary>
        /// There are five full-query property lists, one per entity level from Account down to Ad,
        /// in the same level order as the FullQueryStatistics lists. None is readonly, so
        /// assignment can replace any of them.
        /// </summary>
        public static List<string> AccountFullQueryProperties;
        public static List<string> CampaignFullQueryProperties;
        public static List<string> AdGroupFullQueryProperties;
        public static List<string> KeywordFullQueryProperties;
        public static List<string> AdFullQueryProperties;
        /// <summary>
        /// There are five conflict-query property lists, one for each of the five levels that have
        /// a _Conflict table. None is readonly.
        /// </summary>
        public static List<string> AccountConflictQueryProperties;
        public static List<string> CampaignConflictQueryProperties;
        public static List<string> AdGroupConflictQueryProperties;
        public static List<string> KeywordConflictQueryProperties;
        public static List<string> AdConflictQueryProperties;
    }
}
