/*
 * Gives campaign field names shorter aliases under EntityFieldNameDefine, each one equal to the
 * FieldMetadata constant of the same field. Because these are const, the compiler copies each
 * value into the code that uses it, so an assembly that references these names must be recompiled
 * after FieldMetadata changes before it sees the new values. Key and ID are separate constants,
 * mapped to FIELDNAME_CAMPAIGN_KEY and FIELDNAME_CAMPAIGN_ID.
 */
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    /// <summary>
    /// 实体字段名定义：providers 用于文本/CSV 列和编辑字段的 "类型.字段" 名，与 FieldMetadata 的键一致
    /// </summary>
    public static class EntityFieldNameDefine
    {
        public const string CampaignKey = FieldMetadata.FIELDNAME_CAMPAIGN_KEY;
        public const string CampaignBelongedAccountKey = FieldMetadata.FIELDNAME_CAMPAIGN_BELONGEDACCOUNTKEY;
        public const string CampaignID = FieldMetadata.FIELDNAME_CAMPAIGN_ID;
        public const string CampaignName = FieldMetadata.FIELDNAME_CAMPAIGN_NAME;
        public const string CampaignBudget = FieldMetadata.FIELDNAME_CAMPAIGN_BUDGET;
        public const string CampaignRegion = FieldMetadata.FIELDNAME_CAMPAIGN_REGION;
        public const string CampaignSchedule = FieldMetadata.FIELDNAME_CAMPAIGN_SCHEDULE;
        public const string CampaignStartDate = FieldMetadata.FIELDNAME_CAMPAIGN_STARTDATE;
        public const string CampaignEndDate = FieldMetadata.FIELDNAME_CAMPAIGN_ENDDATE;
        public const string CampaignStatus = FieldMetadata.FIELDNAME_CAMPAIGN_STATUS;
        public const string CampaignCreatedDate = FieldMetadata.FIELDNAME_CAMPAIGN_CREATEDDATE;
        public const string CampaignModifiedDate = FieldMetadata.FIELDNAME_CAMPAIGN_MODIFIEDDATE;
        public const string CampaignSyncStatus = FieldMetadata.FIELDNAME_CAMPAIGN_SYNCSTATUS;
        public const string CampaignSyncErrorCode = FieldMetadata.FIELDNAME_CAMPAIGN_SYNCERRORCODE;
        public const string CampaignConflictStatus = FieldMetadata.FIELDNAME_CAMPAIGN_CONFLICTSTATUS;
    }
}
