/*
 * Turns one parsed Baidu row into an AdGroup for the given account, with its parent campaign known
 * only by name. The bid comes from the row when it is filled in; otherwise it comes from the
 * campaign daily budget or a minimum price. The entity is validated before it is wrapped in an
 * EntityResult.
 */
using System;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public class BaiduAdGroupImporter : IBaiduEntityImporter
    {
        private IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(EntityType.AdGroup);

        public EntityResult Analysis(int accountKey, Entry entry)
        {
            string CampaignName = entry["推广计划名称"];
            string AdGroupName = entry["推广单元名称"];

            AdGroup entity = new AdGroup()
            {
                ValidationBehavior = ValidationBehavior.IgnoreParent,
                BelongedAccountKey = accountKey,
                Name = AdGroupName,
                Campaign = new Campaign() { Name = CampaignName }
            };

            // An empty bid column falls back to the campaign budget. A filled one that is not a
            // decimal makes Convert.ToDecimal throw.
            if (!string.IsNullOrEmpty(entry["推广单元出价"]))
            {
                entity.Price = System.Convert.ToDecimal(entry["推广单元出价"]);
            }
            else
            {
                string strCampaignBudget = entry["推广计划每日预算"];
                decimal campaignBudget = 0;
                // The no-limit marker and any text that TryParse rejects both leave the budget at
                // 0, so both end at AdGroupMinPrice. A budget of "50" gives a price of 50.
                if (strCampaignBudget == "<不限定>")//百度里的不限定
                {

                }
                else
                {
                    decimal.TryParse(strCampaignBudget, out campaignBudget);//这里有可能读出来是负数
                }
                    if (campaignBudget != 0) entity.Price = campaignBudget;
                else entity.Price = EntityLimitation.AdGroupMinPrice;
            }

            entity.Status = EntityDisplayNameProvider.AdGroupStatuses.GetKey(entry["推广单元状态"]);

            // The negative keyword columns are optional. When present, their '|' separators become
            // commas, so "a|b" is stored as "a,b".
            if (entry.FieldMappings.ContainsKey("推广单元否定关键词"))
            {
                entity.NegativeKeywords = entry["推广单元否定关键词"].Replace('|', ',');
            }

            if (entry.FieldMappings.ContainsKey("推广单元精确否定关键词"))
            {
                entity.ExactNegativeKeywords = entry["推广单元精确否定关键词"].Replace('|', ',');
            }

            entity.Validate();

            return new EntityResult() { Entity = entity };
        }
    }
}
