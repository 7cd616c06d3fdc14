/*
 * Holds the ordered field keys exported for each entity type. The query classes resolve these keys
 * through FieldMetadata to get both the selected columns and their header text. The order of each
 * list is the column order in the SQL select and in the CSV file.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.Export
{
    public static class ExportFiledNames
    {
        /// <summary>
        /// Returns the shared static list itself, so a caller that changes it changes every later
        /// export of that type.
        /// </summary>
        public static List<string> GetFieldNames(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Account:
                    return AccountFieldNames;
                case EntityType.Campaign:
                    return CampaignFieldNames;
                case EntityType.AdGroup:
                    return AdGroupFieldNames;
                case EntityType.Keyword:
                    return KeywordFieldNames;
                case EntityType.Ad:
                    return AdFieldNames;
                default:
                    throw new System.InvalidOperationException("未处理的类型!");
            }

        }

        /// <summary>
        /// Each key has to be present in FieldMetadata.FieldInfos, because Query resolves every
        /// entry there before building the select.
        /// </summary>
        public static List<string> AccountFieldNames = new List<string>() 
        {
            "Account.DisplayName",
            "Account.LoginName",
            "Account.Budget",
            "Account.Balance",
            "Account.Resources",
            "Account.AllowDomain",
            "Account.ExcludeIP"
        };

        public static List<string> CampaignFieldNames = new List<string>() 
        {
            "Campaign.Name",
            "Campaign.Status",
            "Campaign.Budget",
            "Campaign.Schedule",
            "Campaign.Region",
            "Campaign.StartDate",
            "Campaign.EndDate"
        };

        /// <summary>
        /// Keys without an entity prefix, such as ParentCampaignName, are looked up in
        /// FieldMetadata the same way as prefixed ones.
        /// </summary>
        public static List<string> AdGroupFieldNames = new List<string>()
        {
            "ParentCampaignName",
            "AdGroup.Name",
            "AdGroup.Status",
            "AdGroup.Price",
            "AdGroup.NegativeKeywords",
            "AdGroup.ExactNegativeKeywords",
        };


        public static List<string> KeywordFieldNames = new List<string>()
        {
            "ParentCampaignName",
            "ParentAdGroupName",
            "Keyword.Name",
            "Keyword.Status",
            "Keyword.MatchType",
            "Keyword.Price",
            "Keyword.DestinationUrl"
        };

        /// <summary>
        /// Ad.ID comes first, so it becomes the first column of the ad export.
        /// </summary>
        public static List<string> AdFieldNames = new List<string>()
        {
            "Ad.ID",
            "ParentCampaignName",
            "ParentAdGroupName",
            "Ad.Title",
            "Ad.Status",
            "Ad.Description1",
            "Ad.DestinationUrl",
            "Ad.DisplayUrl"
        };
    }
}
