/*
 * Turns one keyword row of the import file into an unsaved Keyword entity for the given account.
 * Its campaign and ad group are new objects that hold only names, and BaiduEntityImporter later
 * matches them to stored parents through the provider's ResolveParent.
 */
using System;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Json;
using System.IO;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Export;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public class BaiduKeywordImporter : IBaiduEntityImporter
    {
        private IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(EntityType.Keyword);
        public EntityResult Analysis(int accountKey, Entry entry)
        {
            string campaignName = entry["推广计划名称"];
            string adGroupName = entry["推广单元名称"];

            // Validation runs with IgnoreParent because the parents here hold only names. Any
            // errors stay on the entity, and Import then leaves it out and counts it as failed.
            Keyword keyword = new Keyword() { ValidationBehavior = ValidationBehavior.IgnoreParent }; ;
            keyword.BelongedAccountKey = accountKey;

            keyword.Name = entry["关键词名称"];
            keyword.Campaign = new Campaign()
            {
                Name = campaignName
            };
            keyword.AdGroup = new AdGroup()
            {
                Name = adGroupName
            };
            keyword.MatchType = EntityDisplayNameProvider.KeywordMatchTypes.GetKey(entry["关键词匹配模式"]);
            // Angle brackets are removed before parsing, so "<1.5>" becomes 1.5. An empty or
            // non-numeric value throws FormatException, which propagates out of Import.
            keyword.Price = Convert.ToDecimal(entry["关键词出价"].Replace("<", "").Replace(">", ""));
            keyword.DestinationUrl = entry["关键词访问URL"];
            keyword.Status = EntityDisplayNameProvider.KeywordStatuses.GetKey(entry["关键词启用/暂停信息"]);
            keyword.Validate(null, null);
            return new EntityResult()
            {
                Entity = keyword
            };
        }
    }
}
