/*
 * Builds a Campaign from one Baidu campaign row: the daily budget, the target regions as a JSON
 * array of region IDs, and a weekly schedule as JSON per-hour flags. Region names are resolved
 * against two name lookups, which are rebuilt from Regions.All on every call. The paused-hours
 * text is inverted into a grid of hours that run. The start date is set to today, the end date is
 * cleared, the status is mapped from its display name, and only the start date is passed for
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Json;

namespace Ralnotro.Normezo.Punchline.Feature
{
    public class BaiduCampaignImporter : IBaiduEntityImporter
    {
        /// <summary>
        /// Maps the three-character day names that begin each schedule segment to week numbers,
        /// from 1 for Monday to 7 for Sunday.
        /// </summary>
        private static readonly Dictionary<string, int> weeks = new Dictionary<string, int>()
        {
            { "星期一", 1 },
            { "星期二", 2 },
            { "星期三", 3 },
            { "星期四", 4 },
            { "星期五", 5 },
            { "星期六", 6 },
            { "星期日", 7 }
        };
        private IEntityProvider entityProvider = EntityProviderFactory.GetEntityProvider(EntityType.Campaign);

        public EntityResult Analysis(int accountKey, Entry entry)
        {
            // Regions whose ParentID is 20000 or more go into the first lookup and all others into
            // the second. A name repeated within either set makes ToDictionary throw.
            var dicRegionProvince = Regions.All.Where(p => p.ParentID >= 20000 && p.ParentID != null).ToDictionary(p => p.Name, p => p);
            var dicRegionOther = Regions.All.Where(p => !(p.ParentID >= 20000 && p.ParentID != null) || p.ParentID == null).ToDictionary(p => p.Name, p => p);

            Campaign entity = new Campaign();
            entity.BelongedAccountKey = accountKey;
            entity.Name = entry["推广计划名称"];
            string strCampaignBudget = entry["推广计划每日预算"];
            decimal campaignBudget = 0;
            // The no-limit marker and any text that TryParse rejects both leave the budget at 0.
            if (strCampaignBudget == "<不限定>")//百度里的不限定
            {

            }
            else
            {
                decimal.TryParse(strCampaignBudget, out campaignBudget);//这里有可能读出来是负数
            }
            entity.Budget = campaignBudget;
            if (entry.FieldMappings.ContainsKey("推广计划推广地域"))
            {
                string campaignRegion = entry["推广计划推广地域"];
                // These two values, like a missing region column, give "[0]".
                if (campaignRegion == "使用账户推广地域" || campaignRegion == "全部地域")
                {
                    entity.Region = "[0]";
                }
                else
                {
                    // The field is split into segments on '|'. A segment without ';' is looked up
                    // as one name, trying the province lookup first. Otherwise the part before the
                    // first ';' is skipped, and each later part is looked up with the other lookup
                    // tried first. So "X|Y;A;B" yields the IDs of X, A and B.
                    var regs = campaignRegion.Split(new char[] { '|' });
                    var allRegionIDs = new List<long>();
                    regs.Everyone(p =>//将百度的区域字符串 转换成  竞价查询的json
                    {
                        string[] provinceAndCities = p.Split(new char[] { ';' });
                        if (provinceAndCities.Length == 1)
                        {
                            if (dicRegionProvince.ContainsKey(provinceAndCities[0]))
                            {
                                allRegionIDs.Add(dicRegionProvince[provinceAndCities[0]].ID);
                            }
                            else if (dicRegionOther.ContainsKey(provinceAndCities[0]))
                            {
                                allRegionIDs.Add(dicRegionOther[provinceAndCities[0]].ID);
                            }
                            else
                            {
                                // Names found in neither lookup are only written to debug output
                                // and then dropped, so an all-unknown field ends as "[]".
                                Debug.WriteLine("Unexpected region: {0}", new object[] { provinceAndCities[0] });
                            }
                        }
                        else
                        {
                            for (int i = 1; i < provinceAndCities.Length; i++)
                            {
                                if (dicRegionOther.ContainsKey(provinceAndCities[i]))
                                {
                                    allRegionIDs.Add(dicRegionOther[provinceAndCities[i]].ID);
                                }
                                else if (dicRegionProvince.ContainsKey(provinceAndCities[i]))
                                {
                                    allRegionIDs.Add(dicRegionProvince[provinceAndCities[i]].ID);
                                }
                                else
                                {
                                    Debug.WriteLine("Unexpected region: {0}", new object[] { provinceAndCities[i] });
                                }
                            }
                        }
                    });
                    // The collected IDs are joined with commas inside brackets, for example
                    // "[3,17]".
                    entity.Region = string.Format("[{0}]", string.Join(",", allRegionIDs));
                }
            }
            else
            {
                entity.Region = "[0]";
            }

            /*
             Field Name	            Type	        Required		Description
            week	                int             Required		表示星期数,1表示周一，2表示周二…… 7表示周日
            hour[]	                array<0 as int or 1 as int>	Required	长度为 24 的数组，表示从 0 点到 24 点的投放时段
            hour[x] =0       表示x-(x+1)时段为非投放
            hour[x] =1       表示x-(x+1)时段为投放状态          
             */
            if (entry.FieldMappings.ContainsKey("推广计划暂停推广时段"))
            {
                string campaignArrivalSchedule = entry["推广计划暂停推广时段"];
                // An empty or missing pause column gives all seven days with every hour set to 1,
                // which means running around the clock.
                if (string.IsNullOrEmpty(campaignArrivalSchedule))
                {
                    entity.Schedule = "[{\"week\":1,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":2,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":3,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":4,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":5,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":6,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":7,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]}]";
                }
                else
                {
                    // Each '|' segment is a day name followed by ';'-separated ranges. Its first
                    // three characters must be a key of weeks, or the lookup throws.
                    string[] rows = campaignArrivalSchedule.Split(new char[] { '|' });
                    JsonArray jsonRoot = new JsonArray();
                    foreach (var str in rows)
                    {
                        JsonObject jsonWeek = new JsonObject();
                        jsonWeek["week"] = new JsonValue(weeks[str.Substring(0, 3)]);
                        string[] times = str.Substring(3).Split(new char[] { ';' });
                        int[] hourItem = new int[24];
                        // Every hour starts at 1, meaning running, and each range "b-e" clears
                        // hours b through e-1. So "星期一0-8;22-24" gives week 1 with hours 0-7 and
                        // 22-23 set to 0.
                        for (int h = 0; h < hourItem.Length; h++) hourItem[h] = 1;
                        for (int i = 0; i < times.Length; i++)
                        {
                            string time = times[i];
                            // Empty pieces, such as the one left after a trailing ';', are
                            // skipped.
                            if (!string.IsNullOrEmpty(time))
                            {
                                int beginHour = Convert.ToInt32(time.Substring(0, time.IndexOf('-')));
                                int endHour = Convert.ToInt32(time.Substring(time.IndexOf('-') + 1));
                                // Hours must fit in 0..24. An end above 24 indexes past the array
                                // and throws, and a begin not below the end clears nothing.
                                for (int j = beginHour; j < endHour; j++)
                                {
                                    hourItem[j] = 0;
                                }
                            }
                        }
                        // The 24 flags are copied in hour order, so position x stands for the hour
                        // from x to x+1.
                        JsonArray jsonHourItems = new JsonArray();
                        for (int i = 0; i < hourItem.Length; i++)
                        {
                            jsonHourItems.Add(new JsonValue(hourItem[i]));
                        }
                        jsonWeek["hour"] = jsonHourItems;

                        jsonRoot.Add(jsonWeek);
                    }
                    entity.Schedule = jsonRoot.ToString();
                }
            }
            else
            {
                entity.Schedule = "[{\"week\":1,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":2,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":3,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":4,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":5,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":6,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":7,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]}]";
            }

            // The start date is today with the time dropped, and no end date is set.
            entity.StartDate = DateTime.Now.Date;
            entity.EndDate = null;
            entity.Status = EntityDisplayNameProvider.CampaignStatuses.GetKey(entry["推广计划启用/暂停信息"]);

            // Only the start date is named for validation.
            List<string> validationFields = new List<string>(){
                "Campaign.StartDate"
            };
            entity.Validate(validationFields);

            return new EntityResult() { Entity = entity };
        }
    }
}
