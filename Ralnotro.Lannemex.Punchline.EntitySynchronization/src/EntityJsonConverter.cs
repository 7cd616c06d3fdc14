/*
 * Converts advertising entities to and from JsonObject trees. The generic ToJsonObject branches on
 * each entity's EntityType to build one object, and maps status to "enable" or "pause". The two
 * batch overloads group ad groups or keywords under a parent ID taken from the first element. The
 * keyword batch overload also writes position and order numbers into each keyword's RuntimeInfo
 * under the two public key constants, so callers can read them back later. ToEntity works the
 * other way: it dispatches on the requested EntityType and uses ToCampaign and ToAdGroup for
 * payloads that hold either a list wrapper or a single object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Json;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// Every member is static and no instance state is kept, so calls may come in any order.
    /// </summary>
    public class EntityJsonConverter
    {        
        /// <summary>
        /// Represents DateTime used in json
        /// </summary>
        private const string DATETIME_FORMAT = "yyyy-MM-dd";
        /// <summary>
        /// RuntimeInfo key for a keyword's zero-based index within its own match-type array
        /// (phrase, exact or broad) in the batch keyword JSON.
        /// </summary>
        public const string KEYWORD_RUNTIME_JSON_POSITION_INFO = "KeywordRuntimeJsonPositionInfo";
        /// <summary>
        /// RuntimeInfo key for a keyword's zero-based index across the whole input sequence,
        /// whatever its match type.
        /// </summary>
        public const string KEYWORD_RUNTIME_JSON_ORDER_INFO = "KeywordRuntimeJsonOrderInfo";
        /// <summary>
        /// The branch is chosen by the EntityType property, not by T. Any other type, such as
        /// Account, yields an empty object. Optional values are left out rather than sent as null
        /// or empty.
        /// </summary>
        public static JsonObject ToJsonObject<T>(T entity) where T : IEntity
        {
            JsonObject jo = new JsonObject();
            if (entity.EntityType == EntityType.Campaign)
            {
                Campaign campaign = entity as Campaign;
                jo["id"] = new JsonValue(campaign.ID);
                jo["name"] = new JsonValue(campaign.Name);
                if (campaign.Budget.HasValue)
                {
                    // The decimal budget is written as a double, and a null budget omits the key
                    // entirely.
                    jo["budget"] = new JsonValue(Convert.ToDouble(campaign.Budget.Value));
                }
                if (!string.IsNullOrEmpty(campaign.Region))
                {
                    jo["region"] = new JsonValue(campaign.Region);
                }
                if (!string.IsNullOrEmpty(campaign.Schedule))
                {
                    jo["schedule"] = new JsonValue(campaign.Schedule);
                }
                // Dates before today's local date are not sent. With today as the reference, a
                // StartDate of yesterday is dropped, while an EndDate of today is kept because the
                // check is >= midnight. Kept dates are formatted as yyyy-MM-dd.
                if (campaign.StartDate.HasValue && campaign.StartDate.Value >= DateTime.Now.Date)
                {
                    jo["startDate"] = new JsonValue(campaign.StartDate.Value.ToString(DATETIME_FORMAT));
                }
                if (campaign.EndDate.HasValue && campaign.EndDate.Value >= DateTime.Now.Date)
                {
                    jo["endDate"] = new JsonValue(campaign.EndDate.Value.ToString(DATETIME_FORMAT));
                }
                // Any status other than Enabled is sent as "pause".
                jo["status"] = new JsonValue((campaign.Status == CampaignStatus.Enabled ? "enable" : "pause"));
            }
            else if (entity.EntityType == EntityType.AdGroup)
            {
                AdGroup adGroup = entity as AdGroup;
                jo["campaignId"] = new JsonValue(adGroup.BelongedCampaignID);
                jo["id"] = new JsonValue(adGroup.ID);
                jo["status"] = new JsonValue((adGroup.Status == AdGroupStatus.Enabled ? "enable" : "pause"));
                jo["name"] = new JsonValue(adGroup.Name);
                jo["price"] = new JsonValue(Convert.ToDouble(adGroup.Price));
                // "negativeWords" is added only if at least one list is non-empty, and inside it
                // "phrase" and "exact" appear only for non-empty sources.
                if (!string.IsNullOrEmpty(adGroup.NegativeKeywords) || !string.IsNullOrEmpty(adGroup.ExactNegativeKeywords))
                {
                    JsonObject negativeObj = new JsonObject();
                    if (!string.IsNullOrEmpty(adGroup.NegativeKeywords))
                    {
                        JsonArray phraseList = new JsonArray();
                        // Comma-separated text becomes an array of trimmed entries, e.g. " a, b ,c
                        // " gives ["a","b","c"]. Split keeps empty pieces, so "a,,b" gives
                        // ["a","","b"].
                        string[] phrases = adGroup.NegativeKeywords.Trim().Split(',');
                        foreach (string phrase in phrases)
                        {
                            phraseList.Add(new JsonValue(phrase.Trim()));
                        }
                        negativeObj["phrase"] = phraseList;
                    }
                    if (!string.IsNullOrEmpty(adGroup.ExactNegativeKeywords))
                    {
                        JsonArray exactList = new JsonArray();
                        string[] phrases = adGroup.ExactNegativeKeywords.Trim().Split(',');
                        foreach (string phrase in phrases)
                        {
                            exactList.Add(new JsonValue(phrase.Trim()));
                        }
                        negativeObj["exact"] = exactList;
                    }
                    jo["negativeWords"] = negativeObj;
                }
            }
            else if (entity.EntityType == EntityType.Ad)
            {
                Ad ad = entity as Ad;
                jo["id"] = new JsonValue(ad.ID);
                jo["groupId"] = new JsonValue(ad.BelongedAdGroupID);           
                jo["title"] = new JsonValue(ad.Title);
                // Description1 goes out as stored. After ToEntity it may hold both descriptions
                // joined by "^", and Description2 is never written here.
                jo["description1"] = new JsonValue(ad.Description1);
                jo["destinationUrl"] = new JsonValue(ad.DestinationUrl);
                jo["displayUrl"] = new JsonValue(ad.DisplayUrl);
                // Pending or Reject ads get no "status" key at all.
                if (ad.Status == AdStatus.Enabled || ad.Status == AdStatus.Paused)
                {
                    jo["status"] = new JsonValue((ad.Status == AdStatus.Enabled ? "enable" : "pause"));
                }               
            }
            else if (entity.EntityType == EntityType.Keyword)
            {
                Keyword kw = entity as Keyword;
                jo["id"] = new JsonValue(kw.ID);
                // As with ads, only Enabled and Paused keywords carry a status. The keyword text
                // itself is not written by this single-entity branch.
                if (kw.Status == KeywordStatus.Enabled || kw.Status == KeywordStatus.Paused)
                {
                    jo["status"] = new JsonValue((kw.Status == KeywordStatus.Enabled ? "enable" : "pause"));
                }
                if (!string.IsNullOrEmpty(kw.DestinationUrl))
                {
                    jo["url"] = new JsonValue(kw.DestinationUrl);
                }
                if (kw.Price.HasValue)
                {
                    jo["price"] = new JsonValue((double)kw.Price.Value);
                }
                // Match types other than these three leave "matchType" out.
                if (kw.MatchType == KeywordMatchType.Broad)
                {
                    jo["matchType"] = new JsonValue("broad");
                }
                else if (kw.MatchType == KeywordMatchType.Phrase)
                {
                    jo["matchType"] = new JsonValue("phrase");
                }
                else if (kw.MatchType == KeywordMatchType.Exact)
                {
                    jo["matchType"] = new JsonValue("exact");
                }
            }
            return jo;
        }

        /// <summary>
        /// Produces {campaignId, groups:[...]}. First() throws InvalidOperationException on an
        /// empty sequence. campaignId comes from the first group only, but each group object also
        /// carries its own campaignId.
        /// </summary>
        public static JsonObject ToJsonObject(IEnumerable<AdGroup> adGroups)
        {
            JsonObject jo = new JsonObject();
            jo["campaignId"] = new JsonValue(adGroups.First().BelongedCampaignID);
            JsonArray adGroupArr = new JsonArray();
            foreach (var adGroup in adGroups)
            {
                // An AdGroup is not an IEnumerable, so this resolves to the generic single-entity
                // overload.
                adGroupArr.Add(ToJsonObject(adGroup));
            }
            jo["groups"] = adGroupArr;
            return jo;
        }

        /// <summary>
        /// Produces {groupId, keywords:{phrase:[...], exact:[...], broad:[...]}}. First() throws on
        /// an empty sequence, and groupId comes from the first keyword only. Each entry holds word,
        /// plus price and url when present.
        /// </summary>
        public static JsonObject ToJsonObject(IEnumerable<Keyword> keywords)
        {
            JsonObject jo = new JsonObject();
            jo["groupId"] = new JsonValue(keywords.First().BelongedAdGroupID);
            JsonObject temp_jo = new JsonObject();
            JsonArray phraseArr = new JsonArray();
            JsonArray exactArr = new JsonArray();
            JsonArray broadArr = new JsonArray();
            // Per-match-type counters feed the position key and runtimeOrderPos feeds the order
            // key. For input [Phrase, Exact, Phrase] the positions are 0, 0, 1 and the orders are
            // 0, 1, 2.
            int runtimePhrasePos = 0;
            int runtimeExactPos = 0;
            int runtimeBroadPos = 0;
            int runtimeOrderPos = 0;

            foreach (var kw in keywords)
            {
                JsonObject kwObj = new JsonObject();
                kwObj["word"] = new JsonValue(kw.Name);
                if (kw.Price.HasValue)
                {
                    kwObj["price"] = new JsonValue(Convert.ToDouble(kw.Price.Value));
                }
                if (!string.IsNullOrEmpty(kw.DestinationUrl))
                {
                    kwObj["url"] = new JsonValue(kw.DestinationUrl);
                }
                switch (kw.MatchType)
                {
                    case KeywordMatchType.Phrase:
                        phraseArr.Add(kwObj);
                        kw.RuntimeInfo.Add(KEYWORD_RUNTIME_JSON_POSITION_INFO, runtimePhrasePos);
                        runtimePhrasePos++;
                        break;
                    case KeywordMatchType.Exact:
                        exactArr.Add(kwObj);
                        kw.RuntimeInfo.Add(KEYWORD_RUNTIME_JSON_POSITION_INFO, runtimeExactPos);
                        runtimeExactPos++;
                        break;
                    case KeywordMatchType.Broad:
                        broadArr.Add(kwObj);
                        kw.RuntimeInfo.Add(KEYWORD_RUNTIME_JSON_POSITION_INFO, runtimeBroadPos);
                        runtimeBroadPos++;
                        break;
                    default:
                        // An unknown match type throws before its order is recorded. Keywords
                        // already handled keep the RuntimeInfo entries added for them.
                        throw new ArgumentException(String.Format("{0} is invalid", kw.MatchType));
                }
                kw.RuntimeInfo.Add(KEYWORD_RUNTIME_JSON_ORDER_INFO, runtimeOrderPos);
                runtimeOrderPos++;
            }
            // All three arrays are written even when empty.
            temp_jo["phrase"] = phraseArr;
            temp_jo["exact"] = exactArr;
            temp_jo["broad"] = broadArr;
            jo["keywords"] = temp_jo;
            return jo;
        }

        /// <summary>
        /// Convert json to entity
        /// </summary>
        public static List<IEntity> ToEntity(JsonObject jo, EntityType entityType)
        {
            List<IEntity> entities = new List<IEntity>();
            if (entityType == EntityType.Account)
            {
                Entities.Account account = new Entities.Account();
                account.ID = jo.GetInt("uid");
                account.DisplayName = jo.GetString("userName");
                // Numbers arrive as strings and go through Convert.ToDecimal, which returns 0 for
                // a null string and throws FormatException for non-numeric text.
                account.Balance = Convert.ToDecimal(jo.GetString("balance"));
                account.Budget = Convert.ToDecimal(jo.GetString("budget"));
                account.Resources = jo.GetString("resources");
                account.AllowDomain = jo.GetString("allowDomain");
                entities.Add(account);
            }
            //campaign might come with one or more json
            else if (entityType == EntityType.Campaign)
            {
                // A "campaignList" array means many campaigns. Otherwise the whole object is
                // parsed as one campaign.
                if (jo.GetArray("campaignList") != null) 
                {
                    JsonArray campaigns = jo.GetArray("campaignList");
                    for (int i = 0; i < campaigns.Length; i++)
                    {
                        JsonObject campaignJO = campaigns.GetObject(i);
                        Campaign campaign = ToCampaign(campaignJO);
                        entities.Add(campaign);
                    }
                }
                else
                {
                    Campaign campaign = ToCampaign(jo);
                    entities.Add(campaign);
                }                
            }
            else if (entityType == EntityType.AdGroup)
            {
                // Same pattern as campaigns, keyed on "groupList".
                if (jo.GetArray("groupList") != null)
                {
                    JsonArray adGroups = jo.GetArray("groupList");
                    for (int i = 0; i < adGroups.Length; i++)
                    {
                        JsonObject adGroupJO = adGroups.GetObject(i);
                        AdGroup adGroup = ToAdGroup(adGroupJO);
                        entities.Add(adGroup);
                    }
                }
                else
                {
                    AdGroup adGroup = ToAdGroup(jo);
                    entities.Add(adGroup);
                }
            }
            else if (entityType == EntityType.Ad)
            {
                // Ads require "creativeList". The campaign ID is read from the outer object and
                // shared by every ad, while the group ID comes from each creative.
                JsonArray ads = jo.GetArray("creativeList");
                for (int i = 0; i < ads.Length; i++)
                {
                    JsonObject creativeJO = ads.GetObject(i);
                    Ad ad = new Ad();
                    ad.ID = creativeJO.GetInt("id");
                    ad.Title = creativeJO.GetString("title");
                    ad.BelongedCampaignID = jo.GetInt("campaignId");
                    ad.BelongedAdGroupID = creativeJO.GetInt("groupId");
                    ad.Description2 = creativeJO.GetString("description2");
                    // When description2 is present it is appended to description1 after a "^". For
                    // example, "Fast" and "Cheap" give "Fast^Cheap", and Description2 still holds
                    // "Cheap" on its own.
                    if (!string.IsNullOrEmpty(ad.Description2))
                    {
                        ad.Description1 = creativeJO.GetString("description1") + "^" + ad.Description2;
                    }
                    else
                    {
                        ad.Description1 = creativeJO.GetString("description1");
                    }
                    ad.DestinationUrl = creativeJO.GetString("destinationUrl");
                    ad.DisplayUrl = creativeJO.GetString("displayUrl");
                    
                    // A status string outside these four leaves Status at its default value.
                    if (creativeJO.GetString("status") == "enable")
                    {
                        ad.Status = AdStatus.Enabled;
                    }
                    else if (creativeJO.GetString("status") == "pause")
                    {
                        ad.Status = AdStatus.Paused;
                    }
                    else if (creativeJO.GetString("status") == "pending")
                    {
                        ad.Status = AdStatus.Pending;
                    }
                    else if (creativeJO.GetString("status") == "reject")
                    {
                        ad.Status = AdStatus.Reject;
                    }

                    // Timestamps are read from the outer object, not from the creative, so every
                    // ad in the list gets the same CreatedDate and ServerModifiedDate.
                    // Convert.ToDateTime parses with the current culture.
                    string createTime = jo.GetString("createTime");
                    if (!string.IsNullOrEmpty(createTime))
                    {
                        ad.CreatedDate = Convert.ToDateTime(createTime);
                    }
                    string updateTime = jo.GetString("updateTime");
                    if (!string.IsNullOrEmpty(updateTime))
                    {
                        ad.ServerModifiedDate = Convert.ToDateTime(updateTime);
                    }
                    entities.Add(ad);
                }
            }
            else if (entityType == EntityType.Keyword)
            {
                // Keywords require "keywordList", and each element supplies its own group ID.
                JsonArray kws = jo.GetArray("keywordList");
                for (int i = 0; i < kws.Length; i++)
                {
                    JsonObject kwJO = kws.GetObject(i);
                    Keyword kw = new Keyword();
                    kw.ID = kwJO.GetInt("id");
                    kw.BelongedAdGroupID = kwJO.GetInt("groupId");
                    kw.Name = kwJO.GetString("word");
                    string matchTypeStr = kwJO.GetString("matchType");
                    // An unrecognised matchType leaves MatchType at its default value.
                    if (matchTypeStr == "exact")
                    {
                        kw.MatchType = KeywordMatchType.Exact;
                    }
                    else if (matchTypeStr == "phrase")
                    {
                        kw.MatchType = KeywordMatchType.Phrase;
                    }
                    else if (matchTypeStr == "broad")
                    {
                        kw.MatchType = KeywordMatchType.Broad;
                    }
                    // Unlike ToCampaign's budget, a zero or missing price stays 0 and is not
                    // turned into null.
                    kw.Price = Convert.ToDecimal(kwJO.GetString("price"));
                    kw.DestinationUrl = kwJO.GetString("destinationUrl");

                    if (kwJO.GetString("status") == "enable")
                    {
                        kw.Status = KeywordStatus.Enabled;
                    }
                    else if (kwJO.GetString("status") == "pause")
                    {
                        kw.Status = KeywordStatus.Paused;
                    }
                    else if (kwJO.GetString("status") == "pending")
                    {
                        kw.Status = KeywordStatus.Pending;
                    }
                    else if (kwJO.GetString("status") == "reject")
                    {
                        kw.Status = KeywordStatus.Reject;
                    }

                    // As with ads, these timestamps come from the outer object and are shared by
                    // all keywords in the list.
                    string createTime = jo.GetString("createTime");
                    if (!string.IsNullOrEmpty(createTime))
                    {
                        kw.CreatedDate = Convert.ToDateTime(createTime);
                    }
                    string updateTime = jo.GetString("updateTime");
                    if (!string.IsNullOrEmpty(updateTime))
                    {
                        kw.ServerModifiedDate = Convert.ToDateTime(updateTime);
                    }

                    entities.Add(kw);
                }
            }
            return entities;
        }

        /// <summary>
        /// Builds one ad group from a flat object. Negative keywords stay as the raw strings
        /// received, which the generic ToJsonObject later splits on commas.
        /// </summary>
        private static AdGroup ToAdGroup(JsonObject jo)
        {
            AdGroup g = new AdGroup();
            g.ID = jo.GetInt("id");
            g.Name = jo.GetString("name");
            g.BelongedCampaignID = jo.GetInt("campaignId");
            g.ExactNegativeKeywords = jo.GetString("exactNegativeWords");
            g.NegativeKeywords = jo.GetString("negativeWords");
            g.Price = Convert.ToDecimal(jo.GetString("price"));
            // Anything other than "enable", including a missing status, becomes Paused.
            g.Status = jo.GetString("status") == "enable" ? AdGroupStatus.Enabled : AdGroupStatus.Paused;
            string createTime = jo.GetString("createTime");
            if (!string.IsNullOrEmpty(createTime))
            {
                g.CreatedDate = Convert.ToDateTime(createTime);
            }
            string updateTime = jo.GetString("updateTime");
            if (!string.IsNullOrEmpty(updateTime))
            {
                g.ServerModifiedDate = Convert.ToDateTime(updateTime);
            }
            return g;
        }

        /// <summary>
        /// Builds one campaign from a flat object. ToEntity calls it for single or list-wrapped
        /// campaign payloads.
        /// </summary>
        public static Campaign ToCampaign(JsonObject jo)
        {
            Campaign campaign = new Campaign();
            campaign.ID = jo.GetInt("id");
            campaign.Name = jo.GetString("name");
            campaign.Budget = Convert.ToDecimal(jo.GetString("budget"));
            //because entity comparer uses Budget,  Budget might be zero in some situation, but Api returns null
            if (campaign.Budget == null || campaign.Budget == 0)
            {
                campaign.Budget = null;
            }
            campaign.Region = jo.GetString("region");
            // The literal text "null" is treated as no schedule.
            campaign.Schedule = jo.GetString("schedule") == "null" ? null : jo.GetString("schedule");
            // Convert.ToDateTime returns DateTime.MinValue for a null string, so missing dates
            // become MinValue rather than null. ToJsonObject's today-or-later check keeps such
            // dates from being sent back.
            campaign.StartDate = Convert.ToDateTime(jo.GetString("startDate"));
            campaign.EndDate = Convert.ToDateTime(jo.GetString("endDate"));
            // Only "enable" maps to Enabled, and every other value maps to Paused.
            campaign.Status = jo.GetString("status") == "enable" ? CampaignStatus.Enabled : CampaignStatus.Paused;

            // Empty or missing timestamps leave CreatedDate and ServerModifiedDate unset.
            string createTime = jo.GetString("createTime");
            if (!string.IsNullOrEmpty(createTime))
            {
                campaign.CreatedDate = Convert.ToDateTime(createTime);
            }
            string updateTime = jo.GetString("updateTime");
            if (!string.IsNullOrEmpty(updateTime))
            {
                campaign.ServerModifiedDate = Convert.ToDateTime(updateTime);
            }
            return campaign;
        }
    }
}
