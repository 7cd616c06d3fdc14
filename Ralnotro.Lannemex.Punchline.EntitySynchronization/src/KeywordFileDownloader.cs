/*
 * Reads keywords from a gb2312-encoded CSV export instead of the service, overriding the three
 * virtual methods of KeywordDownloader. A row is a campaign, ad group or keyword row according to
 * which status column is filled in. GetServerEntities walks the file in order and remembers each
 * campaign's and ad group's row ID by name. This lets each keyword row be given the IDs of its
 * campaign and ad group.
 */
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    internal class KeywordFileDownloader : KeywordDownloader, IEntityDownloader
    {
        private string fileName;
        /// <summary>
        /// These fields map campaign name to the ID of its campaign row, and campaign ID to ad
        /// group name to the ID of the ad group row. Both persist across calls on the same
        /// instance, and the first row seen for a name wins.
        /// </summary>
        private Dictionary<string, long> dicCampaign = new Dictionary<string, long>();
        private Dictionary<long, Dictionary<string, long>> dicAdGroup = new Dictionary<long, Dictionary<string, long>>();

        public KeywordFileDownloader(string fileName)
        {
            this.fileName = fileName;
        }

        #region IEntityDownloader Member

        /// <summary>
        /// Reads the whole file, and every row with a non-empty 关键词状态 column adds its ID.
        /// Convert.ToInt64 throws FormatException if such a row's ID is empty or not numeric.
        /// </summary>
        public override List<long> GetEntityIDs(int accountKey, long parentID, CancellationToken cancelToken, DateTime? fromTime = null)
        {
            List<long> ids = new List<long>();
            using (CsvFileParser parser = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")))
            {
                parser.Delimiter = ",";
                parser.AllowMissingField = true;
                Entry entry = parser.NextEntry();
                while (null != entry)
                {
                    if (!string.IsNullOrEmpty(entry["关键词状态"]))
                    {
                        ids.Add(Convert.ToInt64(entry["ID"]));
                    }
                    entry = parser.NextEntry();
                }
            }
            return ids;
        }

        public override EntityDownloadContext GetChangesByParent(int accountKey, IEnumerable<long> parentIDs, CancellationToken cancelToken)
        {
            EntityDownloadContext context = new EntityDownloadContext();
            List<long> clientIDs = EntityKeyDataAccess.GetEntityIDs(EntityType.AdGroup, EntityType.Keyword, accountKey, parentIDs);

            // The server side here is every keyword ID in the file, while clientIDs is still
            // limited to parentIDs.
            List<long> serverIDs = GetEntityIDs(accountKey,-1, cancelToken);

            //cover the list
            context.EntityToBeAdded = serverIDs.Except(clientIDs).ToList();
            context.EntityToBeDeleted = clientIDs.Except(serverIDs).ToList();
            context.EntityToBeUpdated = serverIDs.Intersect(clientIDs).ToList();
            //return result
            return context;
        }

        public override List<IEntity> GetServerEntities(int accountKey, IEnumerable<long> entityIDs, CancellationToken cancelToken)
        {
            // Copied to a list so the IDs can be searched and counted repeatedly while the file is
            // read.
            List<long> ids = entityIDs.ToList();

            List<IEntity> keywordEntities = new List<IEntity>();
            using (CsvFileParser parser = new CsvFileParser(fileName, Encoding.GetEncoding("gb2312")))
            {
                parser.Delimiter = ",";
                parser.AllowMissingField = true;
                Entry entry = parser.NextEntry();
                while (null != entry)
                {
                    var id = Convert.ToInt64(entry["ID"]);
                    var campaignName = entry["推广计划名称"];
                    var adGroupName = entry["推广组名称"];

                    if (!string.IsNullOrEmpty(entry["推广计划状态"]))
                    {
                        if (!dicCampaign.ContainsKey(campaignName))
                        {
                            dicCampaign.Add(campaignName, id);
                        }
                    }
                    if (!string.IsNullOrEmpty(entry["推广组状态"]))
                    {
                        // A campaign row must come before its ad group rows, and an ad group row
                        // before its keywords. Otherwise these lookups throw KeyNotFoundException.
                        var pID = dicCampaign[campaignName];
                        if (!dicAdGroup.ContainsKey(pID))
                        {
                            dicAdGroup.Add(pID, new Dictionary<string, long>());
                        }
                        if (!dicAdGroup[pID].ContainsKey(adGroupName))
                        {
                            dicAdGroup[pID].Add(adGroupName, id);
                        }
                    }
                    if (ids.Contains(id))
                    {
                        var pID = dicCampaign[campaignName];
                        Keyword keyword = new Keyword();
                        keyword.BelongedAccountKey = accountKey;
                        keyword.ID = id;
                        keyword.Name = entry["关键词"];
                        keyword.BelongedCampaignID = pID;
                        keyword.BelongedAdGroupID = dicAdGroup[pID][adGroupName];
                        keyword.MatchType = EntityDisplayNameProvider.KeywordMatchTypes.GetKey(entry["关键词匹配模式"]);
                        keyword.Price = Convert.ToDecimal(entry["关键词出价"]);
                        keyword.DestinationUrl = entry["链接网址"];
                        // This one status text is set to Reject directly. Any other text goes
                        // through the KeywordStatuses display-name lookup.
                        if (entry["关键词状态"]=="审核拒绝")
                        {
                            keyword.Status = KeywordStatus.Reject;
                        }else
                        {
                            keyword.Status = EntityDisplayNameProvider.KeywordStatuses.GetKey(entry["关键词状态"]);
                        }
                        keyword.SyncDate = DateTime.Now.Ticks;
                        this.SetCommonFieldValue(keyword, entry);
                        keywordEntities.Add(keyword);
                    }
                    // Stops reading once every requested ID has been found. With no IDs this holds
                    // after the first row. With repeated IDs or IDs missing from the file it never
                    // holds, and the whole file is read.
                    if (ids.Count == keywordEntities.Count)
                    {
                        break;
                    }
                    entry = parser.NextEntry();
                }
            }
            return keywordEntities;
        } 
        #endregion
    }
}
