/*
 * Maps one Baidu creative row to an Ad for the given account, with its campaign and ad group known
 * only by name. Only the title, description and two URL fields are passed to validation before the
 * Ad is returned.
 */
using System.Collections.Generic;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public class BaiduAdImporter : IBaiduEntityImporter
    {
        private IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(EntityType.Ad);

        public EntityResult Analysis(int accountKey, Entry entry)
        {
            string CampaignName = entry["推广计划名称"];
            string AdGroupName = entry["推广单元名称"];

            Ad entity = new Ad()
            {
                ValidationBehavior = ValidationBehavior.IgnoreParent,
                BelongedAccountKey = accountKey,
                Title = entry["创意标题"],
                Campaign = new Campaign() { Name = CampaignName },
                AdGroup = new AdGroup() { Name = AdGroupName },
                Description1 = entry["创意描述1"] + (string.IsNullOrEmpty(entry["创意描述2"]) ? string.Empty : ("^" + entry["创意描述2"])),
                DestinationUrl = entry["创意默认访问URL"],
                DisplayUrl = entry["创意默认显示URL"],
                Status = EntityDisplayNameProvider.AdStatuses.GetKey(entry["创意启用/暂停信息"])
            };

            List<string> validationFields = new List<string>(){
                "Ad.Title", 
                "Ad.Description1", 
                "Ad.DestinationUrl", 
                "Ad.DisplayUrl"
            };
            entity.Validate(validationFields);

            return new EntityResult() { Entity = entity };
        }
    }
}
