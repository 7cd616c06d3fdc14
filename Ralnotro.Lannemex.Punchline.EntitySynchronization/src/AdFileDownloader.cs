/*
 * Reads ads from a gb2312-encoded CSV file instead of the remote service, while reusing the base
 * class's local-store queries. GetEntityIDs and GetChangesByParent treat every row with a
 * non-empty ad status value as a server ad and ignore the parent IDs. GetServerEntities walks the
 * file in order, builds campaign and ad group lookups from earlier rows, and turns the requested
 * rows into Ad objects. Those lookups live in instance fields, so they persist across calls on the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Threading;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.DataAccess;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    internal class AdFileDownloader : AdDownloader, IEntityDownloader
    {
        private string fileName;
        /// <summary>
        /// Maps a campaign name to the ID of the first row where that campaign's status column is
        /// non-empty; that row ID is then used as the campaign ID.
        /// </summary>
        private Dictionary<string, long> dicCampaign = new Dictionary<string, long>();
        /// <summary>
        /// For each campaign ID, maps an ad group name to the ID of the first row where that
        /// group's status column is non-empty.
        /// </summary>
        private Dictionary<long, Dictionary<string, long>> dicAdGroup = new Dictionary<long, Dictionary<string, long>>();
        public AdFileDownloader(string fileName)
        {
            this.fileName = fileName;
        }
        /// <summary>
        /// Scans the whole file and ignores parentID and fromTime. A row counts as an ad when the
        /// column that also feeds ad.Status is non-empty; Convert.ToInt64 throws if that row's ID
        /// is not numeric.
        /// </summary>
        public override List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            List<long> results = new List<Int64>();
            using (CsvFileParser csvFileParser = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")))
            {
                csvFileParser.Delimiter = ",";
                csvFileParser.AllowMissingField = true;
                Entry entry = csvFileParser.NextEntry();
                while (entry != null)
                {
                    if (!string.IsNullOrEmpty(entry["创意状态"]))
                    {
                        results.Add(Convert.ToInt64(entry["ID"]));
                    }
                    entry = csvFileParser.NextEntry();
                }
            }
            return results;
        }
        public override EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext entityDownloadContext = new EntityDownloadContext();
            List<long> localIDs = EntityKeyDataAccess.GetEntityIDs(EntityType.AdGroup, EntityType.Ad, accountKey, parentIDs);
            // The IDs read from the file serve as the server list. The -1 parentID is ignored by
            // the file reader, so every ad in the file is compared with the local ads of the given
            // ad groups.
            List<long> serverIDs = GetEntityIDs(accountKey, -1, cancelToken, null);
            entityDownloadContext.EntityToBeAdded = serverIDs.Except(localIDs).ToList();
            entityDownloadContext.EntityToBeDeleted = localIDs.Except(serverIDs).ToList();
            entityDownloadContext.EntityToBeUpdated = serverIDs.Intersect(localIDs).ToList();
            return entityDownloadContext;
        }
        public override List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            List<long> ids = entityIDs.ToList();
            List<IEntity> metadataEnumerator = new List<IEntity>();
            using (CsvFileParser csvFileParser = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")))
            {
                csvFileParser.Delimiter = ",";
                csvFileParser.AllowMissingField = true;
                Entry entry = csvFileParser.NextEntry();
                while (entry != null)
                {
                    // Every row is converted here, including campaign and group rows, so each one
                    // needs a numeric ID.
                    long currentAdId = Convert.ToInt64(entry["ID"]);
                    string campaignName = entry["推广计划名称"];
                    string adgroupName = entry["推广组名称"];
                    if (!string.IsNullOrEmpty(entry["推广计划状态"]))
                    {
                        if (!dicCampaign.ContainsKey(campaignName))
                        {
                            dicCampaign.Add(campaignName, currentAdId);
                        }
                    }
                    if (!string.IsNullOrEmpty(entry["推广组状态"]))
                    {
                        // A row with the same campaign name and a non-empty campaign status must
                        // appear earlier; otherwise this lookup throws KeyNotFoundException.
                        long campaignID = dicCampaign[campaignName];
                        if (!dicAdGroup.ContainsKey(campaignID))
                        {
                            dicAdGroup.Add(campaignID, new Dictionary<string, long>());
                        }
                        if (!dicAdGroup[campaignID].ContainsKey(adgroupName))
                        {
                            dicAdGroup[campaignID].Add(adgroupName, currentAdId);
                        }
                    }

                    // ids.Contains is a linear search, so it runs once per row over the whole
                    // requested list.
                    if (ids.Contains(currentAdId))
                    {
                        string description1 = entry["创意描述"];
                        long campaignID = dicCampaign[campaignName];
                        var ad = new Ad();
                        ad.BelongedAccountKey = accountKey;
                        ad.ID = currentAdId;
                        ad.Title = entry["创意标题"];
                        ad.BelongedCampaignID = campaignID;
                        // Needs an earlier group row for this campaign and group name; otherwise
                        // the lookup throws.
                        ad.BelongedAdGroupID = dicAdGroup[campaignID][adgroupName];
                        ad.Description1 = description1;
                        ad.DestinationUrl = entry["链接网址"];
                        ad.DisplayUrl = entry["显示网址"];
                        ad.Status = EntityDisplayNameProvider.AdStatuses.GetKey(entry["创意状态"]);
                        // The sync date is stamped with the current tick count.
                        ad.SyncDate = DateTime.Now.Ticks;
                        SetCommonFieldValue(ad, entry);
                        metadataEnumerator.Add(ad);
                    }
                    // Stops reading once as many ads have been built as IDs were requested. For
                    // example, asking for 3 IDs ends the scan at the row that yields the third ad,
                    // and later rows add nothing to the lookups.
                    if (ids.Count == metadataEnumerator.Count)
                    {
                        break;
                    }
                    entry = csvFileParser.NextEntry();
                }
            }

            return metadataEnumerator;
        }
    }
}
