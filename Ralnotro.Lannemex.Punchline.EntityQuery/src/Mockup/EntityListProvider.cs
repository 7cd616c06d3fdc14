/*
 * Builds a fixed mock hierarchy once, in the static constructor, and hands out copies of its
 * lists. Each level loops over the level above it and copies the parent's keys into its Belonged
 * keys, so children can be filtered by account, campaign or ad group. Counts multiply down the
 * tree: 3 accounts, 30 campaigns, 600 ad groups, 30,000 keywords and 30,000 ads. Statuses and
 * keyword match types are random and differ between runs, while keys, names and prices are the
 * same each time.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public static class EntityListProvider
    {
        static List<Account> AccountsCache = new List<Account>();
        static List<Campaign> CampaignsCache = new List<Campaign>();
        static List<AdGroup> AdGroupsCache = new List<AdGroup>();
        static List<Keyword> KeywordsCache = new List<Keyword>();
        static List<Ad> AdsCache = new List<Ad>();
        /// <summary>
        /// Runs once, before the first use of any getter, so every caller in the process sees the
        /// same generated data.
        /// </summary>
        static EntityListProvider()
        {
            var random = new Random();

            #region Account
            var accountCount = 3;            
            AccountsCache.Clear();
            for (int i = 0; i < accountCount; i++)
            {
                // Account keys start at 1, unlike every other level, and budgets step by 100: 100,
                // 200, 300.
                var account = new Account
                {
                    Key = (i + 1),
                    EntityName = "Account " + (i + 1),
                    Budget = 100 + 100 * i,
                    LoginName = "",
                };
                // The login name is copied from the display name after it is built, so Account 2
                // logs in as "Account 2".
                account.LoginName = account.EntityName;
                AccountsCache.Add(account);
            }
            #endregion

            #region Campaign
            var campaignCount = 10;
            CampaignsCache.Clear();
            // One counter runs across all accounts, so campaign keys are unique from 0 to 29
            // rather than restarting per account. Names use the counter after its increment, which
            // makes key 0 "Camapign 1".
            int count = 0;
            foreach (var account in AccountsCache)
            {
                for (int i = 0; i < campaignCount; i++)
                {
                    // random.Next(5) % 2 yields only 0 or 1, so only the first two CampaignStatus
                    // values occur.
                    var campaign = new Campaign
                    {
                        Key = count++,
                        Status = (CampaignStatus)(random.Next(5) % 2),
                        Region = "Region " + count,
                        Schedule = "Schedule " + count,
                        BelongedAccountKey = account.Key
                    };
                    campaign.EntityName = string.Format("Camapign {0}", count);
                    // Budgets restart for each account because i is the inner index, so every
                    // account has campaigns budgeted from 100 to 1000.
                    campaign.Budget = 100 + 100 * i;
                    campaign.StartDate = DateTime.Today;
                    campaign.EndDate = DateTime.Today.AddDays(10);
                    CampaignsCache.Add(campaign);
                }
            }
            #endregion

            #region AdGroup
            var adGroupCount = 20;
            AdGroupsCache.Clear();
            count = 0;
            foreach (var campaign in CampaignsCache)
            {
                for (int i = 0; i < adGroupCount; i++)
                {
                    var adGroup = new AdGroup
                    {
                        Key = count++,
                        Status = (AdGroupStatus)(random.Next(5) % 2),
                        NegativeKeywords = "NegativeKeywords " + count,
                        ExactNegativeKeywords = "ExactNegativeKeywords " + count,
                        BelongedAccountKey = campaign.BelongedAccountKey,
                        BelongedCampaignKey = campaign.Key
                    };
                    // Because of count % 3, ad group names repeat: only "AdGroup 0", "AdGroup 1"
                    // and "AdGroup 2" appear.
                    adGroup.EntityName = string.Format("AdGroup {0}", count % 3);
                    adGroup.Price = 1M;
                    AdGroupsCache.Add(adGroup);
                }
            }
            #endregion

            #region Keyword
            var keywordCount = 50;
            KeywordsCache.Clear();
            count = 0;
            foreach (var adGroup in AdGroupsCache)
            {
                for (int i = 0; i < keywordCount; i++)
                {
                    // Status uses % 4, so values 0 to 3 occur, and match type takes 0, 1 or 2.
                    // Price climbs by 0.05 per keyword within a group, from 1.00 to 3.45.
                    var keyword = new Keyword
                    {
                        Key = count++,
                        Status =(KeywordStatus)(random.Next(5) % 4),
                        BelongedAccountKey = adGroup.BelongedAccountKey,
                        BelongedCampaignKey = adGroup.BelongedCampaignKey,
                        BelongedAdGroupKey = adGroup.Key,
                        EntityName = "Keyword " + count,
                        Price = 1M + (decimal)0.05 * i,
                        MatchType = (KeywordMatchType)random.Next(3),
                        DestinationUrl = "www.xxx.com/page" + count + ".html"
                    };
                    KeywordsCache.Add(keyword);
                }
            }
            #endregion

            #region Ad
            var adCount = 50;
            AdsCache.Clear();
            count = 0;
            foreach (var adGroup in AdGroupsCache)
            {
                for (int i = 0; i < adCount; i++)
                {
                    // Descriptions use the per-group index i, so they repeat in every ad group,
                    // while titles use the global counter.
                    var ad = new Ad
                    {
                        Key = count++,
                        BelongedAccountKey = adGroup.BelongedAccountKey,
                        BelongedCampaignKey = adGroup.BelongedCampaignKey,
                        BelongedAdGroupKey = adGroup.Key,
                        Title = "Ad " + count,
                        Status = (AdStatus)(random.Next(5) % 2),
                        Description1 = "Ad Description 1 " + i,
                        Description2 = "Ad Description 2 " + i,
                        DestinationUrl = "www.xxx.com",
                        DisplayUrl = "www.xxx.com"
                    };
                    AdsCache.Add(ad);
                }
            }
            #endregion
        }

        /// <summary>
        /// Each getter returns a new list filled from the cache, so adding to or removing from the
        /// result leaves the cache untouched.
        /// </summary>
        public static List<Account> GetAccounts()
        {
            var result = new List<Account>();
            result.AddRange(AccountsCache);
            return result;
        }

        public static List<Campaign> GetCampaigns()
        {
            var result = new List<Campaign>();
            result.AddRange(CampaignsCache);
            return result;
        }

        public static List<AdGroup> GetAdGroups()
        {
            var result = new List<AdGroup>();
            result.AddRange(AdGroupsCache);
            return result;
        }

        public static List<Keyword> GetKeywords()
        {
            var result = new List<Keyword>();
            result.AddRange(KeywordsCache);
            return result;
        }

        public static List<Ad> GetAds()
        {
            var result = new List<Ad>();
            result.AddRange(AdsCache);
            return result;
        }
    }
}
