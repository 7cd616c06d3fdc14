/*
 * Builds entities in memory and checks each validation rule through the string indexer, where an
 * empty string means valid and any other text is the error message for a code. Validate and the
 * Errors list are used where the test needs the whole entity judged at once. The
 * AccountDomainCache test touches process-wide state, so it uses its own account key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Xunit;

namespace Ralnotro.Punchline.Tests.Entities
{
    /// <summary>
    /// The entities' own validators (OnCreate mappings onto EntityValidation), read through the
    /// IDataErrorInfo indexer the views bind to, and through Validate.
    /// </summary>
    public class EntityValidationTests
    {
        /// <summary>
        /// The expected message for a code. Assertions compare the indexer's text with this, so
        /// they hold whatever the wording is.
        /// </summary>
        private static string Message(ErrorCode code)
        {
            return ErrorDetailDefination.GetErrorDescription(code);
        }

        private static Campaign ValidCampaign()
        {
            // Every field the campaign rules check is filled: two regions, one schedule for week 1
            // whose 24 hour flags are all set but the last, a start of today and an end of
            // tomorrow. Tests change one field at a time from here.
            return new Campaign
            {
                Name = "春季推广", Budget = 100m, Region = "[1,2]",
                Schedule = "[{\"week\":1,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,0]}]",
                StartDate = DateTime.Now.Date, EndDate = DateTime.Now.Date.AddDays(1), Status = CampaignStatus.Enabled
            };
        }

        [Fact]
        public void ValidEntitiesPassEveryRule_AnInvalidOneReportsItsError()
        {
            var adGroup = new AdGroup { BelongedCampaignKey = 1, Name = "单元", Price = 0.3m, NegativeKeywords = "a,b" };
            var keyword = new Keyword { BelongedCampaignKey = 1, BelongedAdGroupKey = 2, Name = "鲜花", Price = null, DestinationUrl = "http://a.com/x" };
            var ad = new Ad { BelongedCampaignKey = 1, BelongedAdGroupKey = 2, Title = "{鲜花}速递", Description1 = "描述", DestinationUrl = "http://a.com/x", DisplayUrl = "http://a.com" };

            foreach (EntityBase entity in new EntityBase[] { ValidCampaign(), adGroup, keyword, ad })
            {
                // The failure message lists the error codes, so a broken rule is named in the
                // output.
                Assert.True(entity.Validate(), entity.EntityType + ": " + string.Join(",", entity.Errors.Select(e => e.Code)));
                Assert.False(entity.HasError);
            }

            var campaign = ValidCampaign();
            campaign.Name = null;
            Assert.False(campaign.Validate());
            // Exactly one code is expected, so a null name must trip no other rule.
            Assert.Equal(new[] { ErrorCode._30201 }, campaign.Errors.Select(e => e.Code).ToArray());
        }

        [Fact]
        public void NamesAreCountedInGb2312Bytes()
        {
            // 20 Chinese characters are 40 bytes (the limit); 21 are 42.
            var campaign = new Campaign { Name = new string('中', 20) };
            var adGroup = new AdGroup { Name = new string('中', 21) };
            // 40 ASCII letters count as 40 bytes, which is at the limit. Twenty Chinese characters
            // plus one letter count as 41 bytes, one over.
            var keyword = new Keyword { Name = new string('a', 40) };

            Assert.Equal(string.Empty, campaign["Name"]);
            Assert.Equal(Message(ErrorCode._40402), adGroup["Name"]);
            Assert.Equal(string.Empty, keyword["Name"]);
            keyword.Name = new string('中', 20) + "a";
            Assert.Equal(Message(ErrorCode._60406), keyword["Name"]);
        }

        [Fact]
        public void BudgetScheduleAndRegionRules()
        {
            // The account budget goes in steps of 10.
            var account = new Account { Budget = 20m };
            // 20 is a multiple of 10 and passes; 25 is not and fails.
            Assert.Equal(string.Empty, account["Budget"]);
            account.Budget = 25m;
            Assert.Equal(Message(ErrorCode._20302), account["Budget"]);

            var campaign = ValidCampaign();
            // 100.5 and 5 fail with different codes, while a null campaign budget passes.
            campaign.Budget = 100.5m;
            Assert.Equal(Message(ErrorCode._30503), campaign["Budget"]);
            campaign.Budget = 5m;
            Assert.Equal(Message(ErrorCode._30501), campaign["Budget"]);
            campaign.Budget = null;
            Assert.Equal(string.Empty, campaign["Budget"]);

            // Region 1 passes in the valid campaign, so 123456 is the entry that fails.
            campaign.Region = "[1,123456]";
            Assert.Equal(Message(ErrorCode._30602), campaign["Region"]);

            // Yesterday fails on StartDate itself. A start two days ahead, with the end still
            // tomorrow, puts the end before the start, and that is reported on EndDate.
            campaign.StartDate = DateTime.Now.Date.AddDays(-1);
            Assert.Equal(Message(ErrorCode._141001), campaign["StartDate"]);
            campaign.StartDate = DateTime.Now.Date.AddDays(2);
            Assert.Equal(Message(ErrorCode._141002), campaign["EndDate"]);
        }

        [Fact]
        public void ScheduleAndRegionTextsReadAsListsAndBack()
        {
            var campaign = ValidCampaign();

            // The region text "[1,2]" parses to a list, and the schedule's hour flags parse to
            // booleans with 23 set and hour 23 clear.
            Assert.Equal(new List<int> { 1, 2 }, campaign.RegionInfo);
            var schedule = campaign.ScheduleInfo.Single();
            Assert.Equal(1, schedule.Week);
            Assert.Equal(23, schedule.Hours.Count(h => h));
            Assert.False(schedule.Hours[23]);

            schedule.Week = 7;
            // Assigning the lists writes the texts back: RegionInfo [0] becomes "[0]". A null
            // Schedule gives a null ScheduleInfo.
            campaign.ScheduleInfo = new List<Schedule> { schedule };
            campaign.RegionInfo = new List<int> { 0 };

            Assert.Equal("[0]", campaign.Region);
            Assert.Equal(schedule, campaign.ScheduleInfo.Single());
            campaign.Schedule = null;
            Assert.Null(campaign.ScheduleInfo);
        }

        [Fact]
        public void PriceRanges()
        {
            var adGroup = new AdGroup();
            var keyword = new Keyword();
            // 0.3 and 999.99 are the edges that pass, and 0.29 and 1000 are just outside. Ad
            // groups and keywords report the same range under different codes.
            foreach (var price in new[] { 0.3m, 999.99m })
            {
                adGroup.Price = price;
                keyword.Price = price;
                Assert.Equal(string.Empty, adGroup["Price"]);
                Assert.Equal(string.Empty, keyword["Price"]);
            }
            foreach (var price in new[] { 0.29m, 1000m })
            {
                adGroup.Price = price;
                keyword.Price = price;
                Assert.Equal(Message(ErrorCode._140011), adGroup["Price"]);
                Assert.Equal(Message(ErrorCode._60502), keyword["Price"]);
            }
            // A keyword without its own bid uses the group's.
            keyword.Price = null;
            Assert.Equal(string.Empty, keyword["Price"]);
        }

        [Fact]
        public void NegativeKeywordLimits()
        {
            // w0 through w100 make 101 words, and the exact negative list is a single 41-character
            // entry.
            var adGroup = new AdGroup
            {
                NegativeKeywords = string.Join(",", Enumerable.Range(0, 101).Select(i => "w" + i)),
                ExactNegativeKeywords = new string('x', 41)
            };

            Assert.Equal(101, adGroup.NegativeKeywordsInfo.Count);
            Assert.Equal(Message(ErrorCode._40405), adGroup["NegativeKeywords"]);
            Assert.Equal(Message(ErrorCode._40403), adGroup["ExactNegativeKeywords"]);

            // Assigning the list joins it with commas, and two words are within the limit.
            adGroup.NegativeKeywordsInfo = new List<string> { "a", "b" };
            Assert.Equal("a,b", adGroup.NegativeKeywords);
            Assert.Equal(string.Empty, adGroup["NegativeKeywords"]);
        }

        [Fact]
        public void InvalidCharactersAreRejected()
        {
            // Angle brackets in a keyword, and a pipe or a tab in ad text, fail with each type's
            // code. Braces pass, as in the valid ad's title.
            var keyword = new Keyword { Name = "鲜花<速递>" };
            var ad = new Ad { Title = "标题|", Description1 = "描述\t", Description2 = "{描述}" };

            Assert.Equal(Message(ErrorCode._60606), keyword["Name"]);
            Assert.Equal(Message(ErrorCode._50606), ad["Title"]);
            Assert.Equal(Message(ErrorCode._50606), ad["Description1"]);
            Assert.Equal(string.Empty, ad["Description2"]);
        }

        [Fact]
        public void AdTextRules()
        {
            // A title made only of "{}^" fails with its own code. A null Description1 fails and a
            // null Description2 passes.
            var ad = new Ad { Title = "{}^", Description1 = null, Description2 = null };
            Assert.Equal(Message(ErrorCode._50202), ad["Title"]);
            Assert.Equal(Message(ErrorCode._50203), ad["Description1"]);
            Assert.Equal(string.Empty, ad["Description2"]);

            // Twenty-five Chinese characters plus a letter count as 51 bytes.
            ad.Title = new string('中', 25) + "a";
            Assert.Equal(Message(ErrorCode._50403), ad["Title"]);
        }

        [Fact]
        public void UrlRules()
        {
            var keyword = new Keyword { DestinationUrl = "http://a.com/" + new string('x', 1004) };
            var ad = new Ad { DestinationUrl = null, DisplayUrl = "http://a.com/" + new string('x', 24) };

            Assert.Equal(string.Empty, keyword["DestinationUrl"]);
            keyword.DestinationUrl += "x";
            Assert.Equal(Message(ErrorCode._60407), keyword["DestinationUrl"]);
            keyword.DestinationUrl = "http://a.com/中文";
            Assert.Equal(Message(ErrorCode._60604), keyword["DestinationUrl"]);

            Assert.Equal(Message(ErrorCode._50204), ad["DestinationUrl"]);
            Assert.Equal(Message(ErrorCode._50405), ad["DisplayUrl"]);
        }

        [Fact]
        public void UrlsOutsideTheAccountDomainFailOnceTheOptionNamesIt()
        {
            var ad = new Ad { BelongedAccountKey = 7001, BelongedCampaignKey = 1, BelongedAdGroupKey = 2, Title = "标题", Description1 = "描述", DestinationUrl = "http://b.com/x", DisplayUrl = "http://a.com" };

            // The option gives account 7001 the domain a.com. Only the b.com destination fails;
            // the a.com display URL passes.
            Assert.False(ad.Validate(null, new AdValidationOption { AccountKey = 7001, AccountDomain = "a.com" }));
            Assert.Equal(new[] { ErrorCode.DestinationUrlNotInAccountDomain }, ad.Errors.Select(e => e.Code).ToArray());

            var keyword = new Keyword { BelongedAccountKey = 7002, DestinationUrl = "http://b.com/x" };
            // The cached option supplies the comma-separated domains for account 7002. The
            // indexer, given no option, then accepts b.com.
            AccountDomainCache.Instance.Cache(new KeywordValidationOption { AccountKey = 7002, AccountDomain = "a.com,b.com" });
            Assert.Equal(string.Empty, keyword["DestinationUrl"]);
        }

        [Fact]
        public void ParentKeysAreRequiredUnlessParentsAreIgnored()
        {
            // The keyword has a campaign key but no ad group key, and the ad has the reverse, so
            // each reports the one that is missing. IgnoreParent then silences the check.
            var keyword = new Keyword { BelongedCampaignKey = 1 };
            var ad = new Ad { BelongedAdGroupKey = 2 };

            Assert.Equal(Message(ErrorCode._150001), keyword["BelongedAdGroupKey"]);
            Assert.Equal(Message(ErrorCode._150000), ad["BelongedCampaignKey"]);

            keyword.ValidationBehavior = ValidationBehavior.IgnoreParent;
            Assert.Equal(string.Empty, keyword["BelongedAdGroupKey"]);
        }
    }
}
