/*
 * Reads advertising campaigns from a GB2312-encoded, comma-delimited CSV file and turns them into
 * the synchronization results the base downloader works with. GetEntityIDs collects the IDs of
 * rows whose status column is filled. GetChangesByParent compares those IDs with the ones stored
 * in the database to sort them into adds, deletes and updates. GetServerEntities reads the file
 * again and builds Campaign entities for the requested IDs, converting the region and schedule
 * columns into a JSON-like text form. Each call opens the file anew, so calls need no set order
 * and share only the file path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Json;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    /// <summary>
    /// Works as an entity downloader whose data source is a local export file rather than a remote
    /// service.
    /// </summary>
    class CampaignFileDownloader : CampaignDownloader, IEntityDownloader
    {
        /// <summary>
        /// Path of the CSV file, set once by the constructor and reopened by every read.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Maps the weekday labels used in the schedule column to 1 through 7. A label missing from
        /// this table makes the schedule lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, int> weeks = new Dictionary<string, int>
        {
            {"周一", 1},
            {"周二", 2},
            {"周三", 3},
            {"周四", 4},
            {"周五", 5},
            {"周六", 6},
            {"周日", 7},
        };
        public CampaignFileDownloader(string fileName)
        {
            this.fileName = fileName;
        }

        public override List<Int64> GetEntityIDs(int accountKey, Int64 parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            List<Int64> ids = new List<Int64>();
            // AllowMissingField lets short rows be read, so a missing column presumably comes back
            // as null or empty rather than failing the row.
            using (var parser = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")) { Delimiter=",", AllowMissingField = true })
            {
                var entry = parser.NextEntry();
                while (entry != null)
                {
                    if (!String.IsNullOrEmpty(entry["推广计划状态"])) //是当前账户的推广计划
                    {
                        // A non-numeric ID makes Convert.ToInt64 throw, which ends the whole scan.
                        ids.Add(Convert.ToInt64(entry["ID"]));
                    }                  
                    entry = parser.NextEntry();
                }
            }
            return ids;
        }

        public override EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<Int64> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext ctx = new EntityDownloadContext();
            // The parentIDs argument is not used; the database IDs come from the account key
            // alone, and the file IDs come from a fresh read of the file.
            List<Int64> dbids = EntityKeyDataAccess.GetEntityIDs(EntityType.Account, EntityType.Campaign, accountKey, new List<int> { accountKey });
            List<Int64> fileids = GetEntityIDs(accountKey, -1, cancelToken);

            // Plain set arithmetic: with database {1,2,3} and file {2,3,4}, 4 is added, 1 is
            // deleted, and 2 and 3 are updated.
            ctx.EntityToBeAdded = fileids.Except(dbids).ToList();
            ctx.EntityToBeDeleted = dbids.Except(fileids).ToList();
            ctx.EntityToBeUpdated = fileids.Intersect(dbids).ToList();
            return ctx;
        }

        public override List<IEntity> GetServerEntities(int accountKey, IEnumerable<Int64> entityIDs, CancellationToken cancelToken)
        {
            // Regions are split by ParentID so that names can be looked up in two orders below.
            // ToDictionary throws if two regions in the same group share a name.
            Dictionary<string, Region> dicRegionProvince = Regions.All.Where(p => p.ParentID >= 20000 && p.ParentID != null).ToDictionary(p => p.Name);
            Dictionary<string, Region> dicRegionOther = Regions.All.Where(p => p.ParentID < 20000 || p.ParentID == null).ToDictionary(p => p.Name);
            List<Int64> ids = entityIDs.ToList();
            List<IEntity> campaigns = new List<IEntity>();
            using (var parser = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")) { Delimiter=",", AllowMissingField = true })
            {
                var entry = parser.NextEntry();
                while (entry != null)
                {
                    // The ID is parsed for every row, including rows without a status that
                    // GetEntityIDs would skip.
                    Int64 campaignId = Convert.ToInt64(entry["ID"]);
                    if(entityIDs.Contains(campaignId))
                    {
                        Campaign cpany = new Campaign();
                        cpany.BelongedAccountKey = accountKey;
                        cpany.ID = campaignId;
                        cpany.Name = entry["推广计划名称"];
                        cpany.Budget = Convert.ToDecimal(entry["推广计划每日预算"]);
                        if (cpany.Budget == null || cpany.Budget==0) cpany.Budget = null;
                       
                        //推广地域
                        string region = entry["推广计划推广地域"];
                        // Groups are separated by '|' and items within a group by ';'. A group
                        // with a single item is looked up first among the regions with ParentID
                        // 20000 or more. In a group with several items, the first item is ignored
                        // and the rest are looked up among the other regions first.
                        string[] regions = region.Split('|');
                        List<Int64> allRegionIDs = new List<long>();                     
                        // Names found in neither dictionary are only written to debug output and
                        // leave no ID, so the region list can come out shorter than the text.
                        regions.Everyone(p =>
                        {
                            string[] regionArr = p.Split(';');
                            if (regionArr.Length == 1)
                            {
                                if(dicRegionProvince.ContainsKey(regionArr[0]))
                                    allRegionIDs.Add(dicRegionProvince[regionArr[0]].ID);
                                else if(dicRegionOther.ContainsKey(regionArr[0]))
                                     allRegionIDs.Add(dicRegionOther[regionArr[0]].ID);
                                else
                                    System.Diagnostics.Debug.WriteLine("Unexpected region: {0}", new object[] { regionArr[0] });
                            }
                            else
                            {
                                for (int i = 1; i < regionArr.Length; i++)
                                {
                                    if(dicRegionOther.ContainsKey(regionArr[i]))
                                        allRegionIDs.Add(dicRegionOther[regionArr[i]].ID);
                                    else if (dicRegionProvince.ContainsKey(regionArr[i]))
                                        allRegionIDs.Add(dicRegionProvince[regionArr[i]].ID);
                                    else
                                        System.Diagnostics.Debug.WriteLine("Unexpected region: {0}", new object[] { regionArr[i] });
                                }
                            }
                        });
                        // IDs 5 and 7 give "[5,7]"; if no names match, the result is "[]".
                        cpany.Region = String.Format("[{0}]", String.Join(",", allRegionIDs));
                        
                        //推广时段
                        string schedule = entry["推广计划推广时段"];
                        // An empty schedule means every hour of all seven days is active.
                        if (String.IsNullOrEmpty(schedule))
                        {
                            cpany.Schedule = "[{\"week\":1,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":2,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":3,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":4,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":5,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":6,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]},{\"week\":7,\"hour\":[1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1]}]";
                        }
                        else
                        {
                            Dictionary<int, JsonObject> week2jsos = new Dictionary<int, JsonObject>();
                            // Each group has the form day;start-end;start-end with inclusive
                            // hours. For example, the group for the first weekday with "8-10"
                            // becomes week 1 with hours 8, 9 and 10 set to 1.
                            string[] schedules = schedule.Split('|');
                            foreach (string s in schedules)
                            {
                                string[] days = s.Split(';');
                                int week = weeks[days[0]];
                                JsonObject jo = new JsonObject();
                                jo["week"] = new JsonValue(week);
                                int[] hours = new int[24];
                                for (int i = 1; i < days.Length; i++)
                                {
                                    string hs = days[i];
                                    int startTime = Convert.ToInt32(hs.Substring(0, hs.IndexOf('-')));
                                    int endTime = Convert.ToInt32(hs.Substring(hs.IndexOf('-') + 1));
                                    for (int h = startTime; h <= endTime; h++)
                                    {
                                        hours[h] = 1;
                                    }
                                }
                                JsonArray ja_hour = new JsonArray();
                                for (int i = 0; i < hours.Length; i++)
                                {
                                    ja_hour.Add(new JsonValue(hours[i]));
                                }
                                jo["hour"] = ja_hour;
                                // If the same weekday appears twice, Dictionary.Add throws
                                // ArgumentException.
                                week2jsos.Add(week, jo);
                            }

                            JsonArray ja_sched = new JsonArray();
                            // Output always lists weeks 1 to 7 in order, whatever order the file
                            // uses. Days missing from the file get 24 zeros.
                            for (int i = 1; i <= 7; i++)
                            {
                                if (week2jsos.ContainsKey(i))
                                {
                                    ja_sched.Add(week2jsos[i]);
                                }
                                else
                                {
                                    JsonObject jo = new JsonObject();
                                    jo["week"] = new JsonValue(i);
                                    JsonArray ja_hour = new JsonArray();
                                    for (int j = 0; j < 24; j++)
                                    {
                                        ja_hour.Add(new JsonValue(0));
                                    }
                                    jo["hour"] = ja_hour;
                                    ja_sched.Add(jo);
                                }
                            }
                            cpany.Schedule = ja_sched.ToString();
                        }
                        // Dates are parsed with Convert.ToDateTime under the current culture, so
                        // the file's date format must match it.
                        cpany.StartDate = Convert.ToDateTime(entry["推广计划开始时间"]);
                        cpany.EndDate = Convert.ToDateTime(entry["推广计划结束时间"]);
                        // The display text in the status column is turned back into its status key
                        // through the display name table.
                        cpany.Status = EntityDisplayNameProvider.CampaignStatuses.GetKey((entry["推广计划状态"])); 
                        // Records when this copy was built, as local-time ticks.
                        cpany.SyncDate = DateTime.Now.Ticks;
                        // The base class helper fills the remaining shared fields from the same
                        // row.
                        SetCommonFieldValue(cpany, entry);
                        campaigns.Add(cpany);
                    }
                    // Reading ends early once as many campaigns have been built as IDs were
                    // requested, so rows after that point are never parsed.
                    if (ids.Count == campaigns.Count)
                    {
                        break;
                    }
                    entry = parser.NextEntry();
                }
            }
            return campaigns;
        }
    }
}
