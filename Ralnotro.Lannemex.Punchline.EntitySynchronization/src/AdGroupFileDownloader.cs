/*
 * Reads ad group IDs and records from a comma-delimited CSV file in the gb2312 encoding instead of
 * from the remote service. Each method reopens and scans the whole file. GetServerEntities depends
 * on row order: a campaign's row must come before the ad groups that name that campaign, and
 * negative keyword rows must come after their ad group. The campaign name map is an instance
 * field, so it carries over between calls on the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.FileParser;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    class AdGroupFileDownloader : AdGroupDownloader,IEntityDownloader
    {
        private string fileName;
        private Dictionary<string, long> dicCampaign = new Dictionary<string,long>();
        public AdGroupFileDownloader(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Ignores parentID and returns the ID of every row whose 推广组状态 column is non-empty; an ID
        /// that is not a number makes Convert.ToInt64 throw.
        /// </summary>
        public override List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            List<long> result = new List<long>();
            using (CsvFileParser cfp = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")) {Delimiter=",",AllowMissingField = true} )
            {
                for (Entry entry = cfp.NextEntry(); entry != null; entry = cfp.NextEntry())
                {
                    if (!string.IsNullOrEmpty(entry["推广组状态"]))
                    {
                        result.Add(Convert.ToInt64(entry["ID"]));

                    }
                }
            }
            return result;
        }
        public override EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext result = new EntityDownloadContext();
            List<long> localKeys = EntityKeyDataAccess.GetEntityIDs(EntityType.Campaign, EntityType.AdGroup, accountKey, parentIDs);

            // -1 stands for no campaign filter here, so every listed file ID is compared with the
            // local keys of the given campaigns, and file IDs outside those campaigns land in
            // EntityToBeAdded.
            List<long> serverIDs = this.GetEntityIDs(accountKey, -1,cancelToken);

            result.EntityToBeAdded = serverIDs.Except(localKeys).ToList();
            result.EntityToBeDeleted = localKeys.Except(serverIDs).ToList();
            result.EntityToBeUpdated = serverIDs.Intersect(localKeys).ToList();
            return result;

        }





        public override List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            List<long> ids = entityIDs.ToList();
            List<IEntity> result = new List<IEntity>();
            // Indexes built ad groups by campaign ID and then by name, so later negative keyword
            // rows can find them; a repeated name within one campaign makes Add throw.
            Dictionary<long, Dictionary<string, IEntity>> dicResult = new Dictionary<long, Dictionary<string, IEntity>>();
            using (CsvFileParser cfp = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")) { Delimiter = ",", AllowMissingField = true })
            {
                for (Entry entry = cfp.NextEntry(); entry != null; entry = cfp.NextEntry())
                {
                    long adgroupId = Convert.ToInt64(entry["ID"]);
                    string campaignName = entry["推广计划名称"];
                    string adgroupName = entry["推广组名称"];

                    if (!string.IsNullOrEmpty(campaignName) && !string.IsNullOrEmpty(entry["推广计划状态"]) )
                    {

                        if (!dicCampaign.ContainsKey(campaignName))
                        {
                            // The first row that has both a campaign name and a 推广计划状态 value fixes
                            // that campaign's ID from its own ID column, and later rows with the
                            // same name keep it.
                            dicCampaign.Add(campaignName, adgroupId);
                        }
                    }
                    if (ids.Contains(adgroupId))
                    {
                        AdGroup adGroup = new AdGroup();
                        adGroup.BelongedAccountKey = accountKey;
                        adGroup.ID = adgroupId;
                        adGroup.Name = adgroupName;
                        // Throws if no earlier row has registered this campaign name.
                        adGroup.BelongedCampaignID = dicCampaign[campaignName];
                        adGroup.Price = Convert.ToDecimal(entry["推广组出价"]);
                        adGroup.Status = EntityDisplayNameProvider.AdGroupStatuses.GetKey(entry["推广组状态"]);
                        adGroup.SyncDate = DateTime.Now.Ticks;
                        SetCommonFieldValue(adGroup, entry);
                        result.Add(adGroup);
                        if (!dicResult.ContainsKey(adGroup.BelongedCampaignID))
                        {
                            dicResult.Add(adGroup.BelongedCampaignID, new Dictionary<string, IEntity>());
                        }
                        dicResult[adGroup.BelongedCampaignID].Add(adGroup.Name, adGroup);
                    }

                    // This lookup runs for every row. Rows whose campaign name is empty or not yet
                    // known are skipped here.
                    long campaignId;
                    if (!string.IsNullOrEmpty(campaignName) && dicCampaign.TryGetValue(campaignName, out campaignId) && dicResult.ContainsKey(campaignId) && dicResult[campaignId].ContainsKey(entry["推广组名称"]) && !string.IsNullOrEmpty(entry["否定关键词"]))
                    {
                        AdGroup localAdGroup = dicResult[campaignId][adgroupName] as AdGroup;
                        // The 短语 match mode adds the keyword to NegativeKeywordsInfo and 精确 adds
                        // it to ExactNegativeKeywordsInfo; any other value adds nothing.
                        if (entry["关键词匹配模式"] == "短语")
                        {
                            List<string> negatives = localAdGroup.NegativeKeywordsInfo;
                            negatives.Add(entry["否定关键词"]);
                            // The list is read, extended and assigned back, so the change passes
                            // through the setter even if the getter hands out a separate list.
                            localAdGroup.NegativeKeywordsInfo = negatives;
                        }
                        else if (entry["关键词匹配模式"] == "精确")
                        {
                            List<string> negatives = localAdGroup.ExactNegativeKeywordsInfo;
                            negatives.Add(entry["否定关键词"]);
                            localAdGroup.ExactNegativeKeywordsInfo = negatives;
                        }
                    }
                }

            }


            return result;

        }
    }
}
