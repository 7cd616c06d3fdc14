/*
 * List of the sync status, sync error code and name or title fields for campaigns, ad groups,
 * keywords and ads, plus the ad ID. The shared instance is filled once by the constructor, and
 * ColumnInfoCollection checks it when setting IsChecked so these columns always stay visible.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class FixedColumns : List<FieldInfo>
    {
        public static FixedColumns instance = new FixedColumns();

        public FixedColumns()
        {
            Add(FieldMetadata.CAMPAIGNSYNCSTATUS);
            Add(FieldMetadata.CAMPAIGNSYNCERRORCODE);
            Add(FieldMetadata.CAMPAIGNNAME);
            Add(FieldMetadata.ADGROUPSYNCSTATUS);
            Add(FieldMetadata.ADGROUPNAME);
            Add(FieldMetadata.ADGROUPSYNCERRORCODE);
            Add(FieldMetadata.KEYWORDSYNCSTATUS);
            Add(FieldMetadata.KEYWORDSYNCERRORCODE);
            Add(FieldMetadata.KEYWORDNAME);
            Add(FieldMetadata.ADSYNCSTATUS);
            Add(FieldMetadata.ADSYNCERRORCODE);
            Add(FieldMetadata.ADTITLE);
            Add(FieldMetadata.ADID);
        }
    }
}
