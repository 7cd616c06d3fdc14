/*
 * Turns imported spreadsheet rows into ad group entities and links them to campaigns stored in the
 * local SQLite database. ConvertEntity reads each row into an AdGroup, records validation errors,
 * and remembers every error-free row so that later duplicates in the same import can be flagged.
 * ResolveParent and AutoGenerateByName then map campaign and ad group names to stored records,
 * inserting missing ones with default values inside the caller's transaction. GetExists looks up
 * stored ad groups by name, scoped either to one campaign key or to each campaign name.
 * ProcessDuplicate and ValidateExcess check saved entities against the database for repeated names
 * and for the limit of 1000 ad groups per campaign.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    class AdGroupEntityProvider :EntityProvider
    {

        /// <summary>
        /// Selects the ad group tables and metadata that the shared base-class and data-access code
        /// use for this provider.
        /// </summary>
        protected override EntityType EntityType
        {
            get { return EntityType.AdGroup;}
        }

        /// <summary>
        /// Rows converted so far, keyed by (campaign identifier, ad group name). The campaign
        /// identifier is the campaign key as text when rows are added under a known campaign, and
        /// the campaign name otherwise. ConvertEntity creates the map on first use, and it lasts as
        /// long as this provider instance, so duplicate checks cover every row converted through
        /// the same instance.
        /// </summary>
        public Dictionary<Tuple<string, string>, AdGroup> ConvertedAdGroups
        {
            get { return convertedAdGroups; }
            set { convertedAdGroups = value; }
        }

        Dictionary<Tuple<string, string>, AdGroup> convertedAdGroups;

        /// <summary>
        /// Column captions the importer expects, looked up through FieldDisplayNames so they match
        /// the display names that ConvertEntity reads from each entry.
        /// </summary>
        protected override string[] GetHeaders
        {
            get
            {
                return new string[]
                           {
                               FieldMetadata.FieldDisplayNames["ParentCampaignName"],
                               FieldMetadata.FieldDisplayNames["AdGroup.Name"],
                               FieldMetadata.FieldDisplayNames["AdGroup.Status"],
                               FieldMetadata.FieldDisplayNames["AdGroup.Price"],
                               FieldMetadata.FieldDisplayNames["AdGroup.NegativeKeywords"],
                               FieldMetadata.FieldDisplayNames["AdGroup.ExactNegativeKeywords"]
                           };
            }
        }

        /// <summary>
        /// Internal field names, not display captions, naming the ad group columns this provider
        /// treats as editable, including the sync and conflict bookkeeping fields.
        /// </summary>
        public override string[] GetEditFields()
        {
            return new string[]
            {
                "AdGroup.Name", 
                "AdGroup.NegativeKeywords", 
                "AdGroup.ExactNegativeKeywords", 
                "AdGroup.Price",
                "AdGroup.Status",
                "AdGroup.CreatedDate",
                "AdGroup.ModifiedDate",
                "AdGroup.SyncErrorCode",
                "AdGroup.SyncStatus",
                "AdGroup.ConflictStatus"
            };
        }

        /// <summary>
        /// Builds one AdGroup from a parsed row and never throws for bad cell values; each problem
        /// becomes an entry in entity.Errors. A non-null parameter means the rows belong to a
        /// campaign that is already known, so its key is used directly and any parent name column
        /// is ignored. Cells that are present but empty leave the field at its default and out of
        /// ChangedFieldNames, so later updates do not overwrite stored values with blanks.
        /// </summary>
        public override IEntity ConvertEntity(int accountKey, Entry entry, UploadParameters parameter = null)
        {
            // IgnoreParent is set because in the name-based path the campaign key is still unknown
            // at this point; ResolveParent fills it in afterwards.
            AdGroup entity = new AdGroup() {ValidationBehavior = ValidationBehavior.IgnoreParent};
            entity.BelongedAccountKey = accountKey;
            bool addByCampaign = parameter != null;
            ErrorCode tempCode = ErrorCode.SuccessCode;
            if (addByCampaign)
            {
                // This cast assumes that any non-null parameter passed here is an
                // AdGroupUploadParameter.
                entity.BelongedCampaignKey = (parameter as AdGroupUploadParameter).CampaignKey;
            }
            else
            {
                if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["ParentCampaignName"]))
                {
                    entity.Campaign = new Campaign(){Name = entry[FieldMetadata.FieldDisplayNames["ParentCampaignName"]]};
                    // Only the campaign name is set here; ResolveParent turns it into a key later
                    // by matching on this name.
                    if (!EntityValidation.ValidateCampaignName(entity.Campaign.Name, out tempCode))
                    {
                        entity.Errors.Add(ErrorDetailDefination.ErrorDetails[tempCode]);
                    }
                }
                else
                {
                    entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.A404ParentNameEmptyCode]);
                }
            }

            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["AdGroup.Name"]))
            {
                entity.Name = entry[FieldMetadata.FieldDisplayNames["AdGroup.Name"]];
            }
            else
            {
                // A missing ad group name column reports the same error as a missing parent
                // column, and the Contains check keeps that error from being listed twice when
                // both columns are absent.
                if (!entity.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.A404ParentNameEmptyCode]))
                {
                    entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.A404ParentNameEmptyCode]);
                }    
            }

            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["AdGroup.Status"]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["AdGroup.Status"]]))
                {
                    
                }
                else
                {
                    // Status cells must match a display string in AdGroupStatuses exactly; GetKey
                    // maps that string back to the enum value.
                    if(EntityDisplayNameProvider.AdGroupStatuses.ContainsValue(entry[FieldMetadata.FieldDisplayNames["AdGroup.Status"]]))
                    {
                        entity.Status = EntityDisplayNameProvider.AdGroupStatuses.GetKey(entry[FieldMetadata.FieldDisplayNames["AdGroup.Status"]]);
                        entity.ChangedFieldNames.Add("AdGroup.Status");
                    }
                    else
                    {
                        entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.DisplayStatusErrorCode]);
                    }
                }
            }

            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["AdGroup.Price"]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["AdGroup.Price"]]))
                {

                }
                else
                {
                    decimal tempPrice = default(decimal);
                    // Decimal.TryParse uses the current culture, so "0.5" parses on a machine that
                    // uses a period as the decimal mark, and text such as "abc" records
                    // PriceFormatIncorrect instead of throwing.
                    if (Decimal.TryParse(entry[FieldMetadata.FieldDisplayNames["AdGroup.Price"]], out tempPrice))
                    {
                        entity.Price = tempPrice;
                        entity.ChangedFieldNames.Add("AdGroup.Price");
                    }
                    else
                    {
                        entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.PriceFormatIncorrect]);
                    }
                }
            }

            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["AdGroup.NegativeKeywords"]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["AdGroup.NegativeKeywords"]]))
                {

                }
                else
                {
                    entity.NegativeKeywords = entry[FieldMetadata.FieldDisplayNames["AdGroup.NegativeKeywords"]];
                    entity.ChangedFieldNames.Add("AdGroup.NegativeKeywords");
                }
            }

            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["AdGroup.ExactNegativeKeywords"]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["AdGroup.ExactNegativeKeywords"]]))
                {
                    
                }
                else
                {
                    entity.ExactNegativeKeywords = entry[FieldMetadata.FieldDisplayNames["AdGroup.ExactNegativeKeywords"]];
                    entity.ChangedFieldNames.Add("AdGroup.ExactNegativeKeywords");
                }
            }

            List<string> ErrorCheck = new List<string>(){"AdGroup.Price"};
            // Validation receives a list that names only the price field.
            entity.Validate(ErrorCheck);

            if(ConvertedAdGroups == null)
            {
                ConvertedAdGroups = new Dictionary<Tuple<string, string>, AdGroup>();
            }
            // Only rows with no errors, including any added by Validate, are registered. A
            // rejected row therefore never blocks a later row that has the same names.
            if (!entity.HasError)
            {
                // Example: with parameter CampaignKey 42 and name "Brand", the key is ("42",
                // "Brand"). Without a parameter, campaign "Spring" and name "Brand" give
                // ("Spring", "Brand"). A second row with the same pair gets DuplicatedCodeinExcel,
                // and the first row stays in the map.
                string campaignName = addByCampaign ? entity.BelongedCampaignKey.ToString() : entity.Campaign.Name;
                string adGroupName = entity.Name;
                Tuple<string,string> temp = new Tuple<string, string>(campaignName,adGroupName);
                if(ConvertedAdGroups.ContainsKey(temp))
                {
                    entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.DuplicatedCodeinExcel]);
                }
                else
                {
                    ConvertedAdGroups.Add(temp,entity);
                }
            }

            return entity;
        }

        /// <summary>
        /// Fills BelongedCampaignKey for ad groups converted without an upload parameter. Every
        /// entity must be an AdGroup with Campaign set, because both the Cast and the lambda read
        /// Campaign.Name. An entity whose campaign name is missing from the returned map keeps its
        /// existing key; that can happen when autoGenerateParent is false and the campaign is not
        /// stored.
        /// </summary>
        public override void ResolveParent(int accountKey,IEnumerable<IEntity> entities, CancellationToken token,
            SQLiteTransaction transaction, bool autoGenerateParent = true)
        {
            List<IEntity> source = entities.ToList();
            CampaignEntityProvider provider = new CampaignEntityProvider();
            List<Campaign> parents = entities.Cast<AdGroup>().Select(p => p.Campaign).ToList();
            // Resolves all parent campaigns in one call, creating missing ones within the same
            // transaction when autoGenerateParent is true.
            Dictionary<string, IEntity> campaignList = provider.AutoGenerateByName(accountKey, token, transaction, parents, autoGenerateParent);
            source.Everyone(p => {
                AdGroup entity = p as AdGroup;
                if (campaignList.ContainsKey(entity.Campaign.Name))
                {
                    entity.BelongedCampaignKey = campaignList[entity.Campaign.Name].Key;
                }
            }
            );
        }

        /// <summary>
        /// 自动生成推广组
        /// </summary>
        /// <returns>以计划名,推广组名为key的推广组对象</returns>
        public Dictionary<string, Dictionary<string, IEntity>> AutoGenerateByName(int accountKey, CancellationToken token,
            SQLiteTransaction transaction, List<AdGroup> simpleAdGroups, Dictionary<string, IEntity> campaignList, bool autoGenerate = true)
        {
            IEntityDataAccess dataAccess =  DataAccessFactory.GetEntityDataAccess(EntityType.AdGroup);
            List<AdGroup> dinstinctAdGroups = new List<AdGroup>();
            Dictionary<string, Dictionary<string, AdGroup>> dicDistinctAdGroup = new Dictionary<string, Dictionary<string, AdGroup>>();
            // Removes repeats by (campaign name, ad group name) and keeps the first occurrence, so
            // each pair is looked up and inserted at most once.
            simpleAdGroups.Everyone(p =>
                                        {
                                            if (!dicDistinctAdGroup.ContainsKey(p.Campaign.Name))
                                            {
                                                dicDistinctAdGroup.Add(p.Campaign.Name, new Dictionary<string, AdGroup>());
                                            }
                                            if (!dicDistinctAdGroup[p.Campaign.Name].ContainsKey(p.Name))
                                            {
                                                dicDistinctAdGroup[p.Campaign.Name].Add(p.Name, p);
                                                dinstinctAdGroups.Add(p);
                                            }
                                        });
            Dictionary<string, Dictionary<string, AdGroup>> dicExistAdGroup = new Dictionary<string, Dictionary<string, AdGroup>>();
            // Called without a parameter, so GetExists runs one query per campaign name and sets
            // Campaign.Name on each result, which the grouping below depends on.
            List<IEntity> adGroups = GetExists(accountKey, dinstinctAdGroups, token);
            adGroups.Everyone(p =>
                                {
                                    if (!dicExistAdGroup.ContainsKey((p as AdGroup).Campaign.Name))
                                    {
                                        dicExistAdGroup.Add((p as AdGroup).Campaign.Name, new Dictionary<string, AdGroup>());
                                    }
                                    if (!dicExistAdGroup[(p as AdGroup).Campaign.Name].ContainsKey((p as AdGroup).Name))
                                    {
                                        dicExistAdGroup[(p as AdGroup).Campaign.Name].Add((p as AdGroup).Name, p as AdGroup);
                                    }
                }
            );
            // When autoGenerate is false, pairs that are not stored are simply absent from the
            // result map, and callers must allow for that.
            if (autoGenerate)
            {
                List<AdGroup> notExistsAdGroups = new List<AdGroup>();
                dinstinctAdGroups.Everyone(p =>
                                               {
                                                   // A pair counts as missing when either its campaign
                                                   // name or its ad group name under that campaign is
                                                   // absent from what GetExists returned.
                                                   if (!dicExistAdGroup.ContainsKey(p.Campaign.Name) || !dicExistAdGroup[p.Campaign.Name].ContainsKey(p.Name))
                                                   {
                                                       notExistsAdGroups.Add(p);
                                                   }
                                               }
                    );
                if(notExistsAdGroups.Count>0)
                {
                    List<IEntity> addEntity = new List<IEntity>();
                    foreach(AdGroup ad in notExistsAdGroups)
                    {
                        // Creates new records with fixed defaults: price 0.3, Enabled status,
                        // empty negative keyword strings, and LocalNew sync status, which marks
                        // them as created locally.
                        AdGroup entity = new AdGroup();
                        entity.BelongedAccountKey = accountKey;
                        entity.BelongedCampaignKey = campaignList[ad.Campaign.Name].Key;
                        entity.Campaign = new Campaign() { Name = ad.Campaign.Name };
                        entity.CreatedDate = DateTime.Now;
                        entity.Name = ad.Name;
                        entity.ExactNegativeKeywords = string.Empty;
                        entity.Price = 0.3m;
                        entity.Status = AdGroupStatus.Enabled;
                        entity.SyncStatus = SyncStatusType.LocalNew;
                        entity.NegativeKeywords = string.Empty;
                        addEntity.Add(entity);
                    }
                    // Inserts all new ad groups in one Add call inside the caller's transaction,
                    // limited to the listed columns. The records it returns are appended so the
                    // map built below includes them.
                    adGroups.AddRange(dataAccess.Add(addEntity, new []
                    {
                        FieldMetadata.ADGROUPBELONGEDACCOUNTKEY.FieldName, 
                        FieldMetadata.ADGROUPBELONGEDCAMPAIGNKEY.FieldName, 
                        FieldMetadata.ADGROUPBELONGEDCAMPAIGNID.FieldName, 
                        FieldMetadata.ADGROUPID.FieldName, FieldMetadata.ADGROUPNAME.FieldName, 
                        FieldMetadata.ADGROUPNEGATIVEKEYWORDS.FieldName, 
                        FieldMetadata.ADGROUPEXACTNEGATIVEKEYWORDS.FieldName,
                        FieldMetadata.ADGROUPPRICE.FieldName,
                        FieldMetadata.ADGROUPSTATUS.FieldName,
                        FieldMetadata.ADGROUPCREATEDDATE.FieldName,
                        FieldMetadata.ADGROUPMODIFIEDDATE.FieldName,
                        FieldMetadata.ADGROUPSYNCSTATUS.FieldName
                    },token,transaction));
                }
            }
            Dictionary<string, Dictionary<string, IEntity>> adGroupList = new Dictionary<string, Dictionary<string, IEntity>>();
            // If a pair occurs more than once, only its first occurrence is kept in the returned
            // map.
            adGroups.Everyone(p =>
                                {
                                    if (!adGroupList.ContainsKey((p as AdGroup).Campaign.Name))
                                    {
                                        adGroupList.Add((p as AdGroup).Campaign.Name, new Dictionary<string, IEntity>());
                                    }
                                    if (!adGroupList[(p as AdGroup).Campaign.Name].ContainsKey((p as AdGroup).Name))
                                    {
                                        adGroupList[(p as AdGroup).Campaign.Name].Add((p as AdGroup).Name, p);
                                    }
                                }
                );
            return
                adGroupList;
        }

        /// <summary>
        /// Looks up stored ad groups in the account whose name field matches an input's EntityName.
        /// With a parameter, all inputs are searched under one campaign key in a single query.
        /// Without one, inputs are grouped by campaign name and each group gets its own query.
        /// Names are passed through EscapeQuota before being placed into the SQL text.
        /// </summary>
        public override List<IEntity> GetExists(int accountKey, IEnumerable<IEntity> inputs, CancellationToken cancelToken, UploadParameters parameter = null)
        {
            List<IEntity> results = new List<IEntity>();
            int totalCount = 0;
            IEntityDataAccess dataAccess = DataAccessFactory.GetEntityDataAccess(EntityType);
            List<string> selectFields =
                FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[EntityType]].Select(p => p.FieldName)
                    .ToList();
            // Column name used in the IN filter, taken from field metadata for the ad group
            // object; it is the column compared against each input's EntityName.
            string uidName = FieldMetadata.FieldInfos[FieldMetadata.ObjectNames[EntityDataAccessCache.EntityTypeNames[EntityType]]].Name;

           
            // Campaign-key mode, used by ProcessDuplicate. Results are returned as loaded, and
            // Campaign.Name is not filled in here.
            if (parameter != null)
            {
                string filter = string.Format("BelongedCampaignKey = {0}",
                                              (parameter as AdGroupUploadParameter).CampaignKey);
                string expression =
                                    string.Join(",", inputs.Select(
                                        p => SqliteHelper.EscapeQuota(p.EntityName).Quota()))
                                        .Parentheses();
                // The query asks for rows from 0 to int.MaxValue, so every match is returned in
                // one call; totalCount is not used.
                List<IEntity> exists = dataAccess.Get(selectFields, string.Format("AND BelongedAccountKey = {0} AND {1} AND {2} IN {3}", accountKey, filter, uidName, expression),
                                                  EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective,
                                                  "Key",0, int.MaxValue, out totalCount, false, cancelToken);
                if(exists != null && exists.Count>0)
                {
                    results.AddRange(exists);
                }
            }
            else
            {
                Dictionary<string, Dictionary<string, AdGroup>> dicCategoriedAdGroup =
                    new Dictionary<string, Dictionary<string, AdGroup>>();
                // Groups inputs by campaign name and then ad group name so that each campaign
                // needs only one query; repeated pairs are listed only once in the IN list.
                inputs.Everyone(p =>
                                    {
                                        AdGroup tempAdGroup = p as AdGroup;
                                        if (!dicCategoriedAdGroup.ContainsKey(tempAdGroup.Campaign.Name))
                                        {
                                            dicCategoriedAdGroup.Add(tempAdGroup.Campaign.Name, new Dictionary<string, AdGroup>());
                                        }
                                        if (!dicCategoriedAdGroup[tempAdGroup.Campaign.Name].ContainsKey(tempAdGroup.Name))
                                        {
                                            dicCategoriedAdGroup[tempAdGroup.Campaign.Name].Add(tempAdGroup.Name, tempAdGroup);
                                        }
                                    });
                foreach(var category in dicCategoriedAdGroup)
                {
                    // Filters by the parent campaign's name rather than its key, because in this
                    // path the inputs may not have a campaign key resolved yet.
                    string categoryFilter = string.Format("ParentCampaignName = {0}",SqliteHelper.EscapeQuota(category.Key).Quota());
                    string expression =
                                    string.Join(",", category.Value.Select(
                                        p => SqliteHelper.EscapeQuota(p.Value.EntityName).Quota()))
                                        .Parentheses();
                    List<IEntity> exists = dataAccess.Get(selectFields, string.Format("AND BelongedAccountKey = {0} AND {1} AND {2} IN {3}", accountKey, categoryFilter, uidName, expression),
                                                  EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective,
                                                  "Key", 0, int.MaxValue, out totalCount, false, cancelToken);
                    if (exists != null && exists.Count > 0)
                    {
                        results.AddRange(exists);
                    }
                    // Copies the input's campaign name onto each loaded ad group, so callers can
                    // group results by campaign name. The lookup uses the result's Name, so each
                    // returned name must match an input name exactly.
                    exists.Everyone( p => {
                        AdGroup tempAdGroup = p as AdGroup;
                        AdGroup tempOldAdGroup = category.Value[tempAdGroup.Name];
                        tempAdGroup.Campaign = new Campaign(){Name = tempOldAdGroup.Campaign.Name};
                    });


                }
            }
            return results;
        }

        /// <summary>
        /// Checks each saved entity against the database for another ad group in the same campaign
        /// with the same name. Each entity gets its own GetExists call keyed on its
        /// BelongedCampaignKey. Excluding its own Key means a record never counts as a duplicate of
        /// itself.
        /// </summary>
        protected override void ProcessDuplicate(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            if(entities.Count()>0)
            {
                foreach(IEntity entity in entities)
                {
                    AdGroup entity1 = entity as AdGroup;
                    AdGroupUploadParameter parameter = new AdGroupUploadParameter();
                    parameter.CampaignKey = entity1.BelongedCampaignKey;
                    List<IEntity> exists = GetExists(entity1.BelongedAccountKey, new List<IEntity>(){entity1}, cancelToken, parameter);
                    exists =
                        exists.Where(p => p.Key != entity.Key).ToList();
                    if(exists.Count>0)
                    {
                        entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.DuplicatedCodeinExcel]);
                    }
                    else
                    {
                        // When no other match remains, the duplicate error added earlier is
                        // cleared and SyncErrorCode is reset, so an entity that was renamed to a
                        // unique name loses its earlier flag.
                        entity.SyncErrorCode = default(ErrorCode);
                        entity.Errors.Remove(ErrorDetailDefination.ErrorDetails[ErrorCode.DuplicatedCodeinExcel]);
                    }
                }
            }
            
        }

        /// <summary>
        /// Enforces at most 1000 ad groups per campaign by adding the incoming ad groups for each
        /// campaign key to the count already stored. For example, 950 stored plus 60 incoming gives
        /// 1010 and throws, while 940 plus 60 gives exactly 1000 and passes. The first campaign
        /// over the limit stops the check, and the token is checked before each count query.
        /// </summary>
        protected override void ValidateExcess(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            Dictionary<int,List<AdGroup>> dicAdGroup = new Dictionary<int, List<AdGroup>>();
            entities.Everyone(p =>
            {
                AdGroup entity = p as AdGroup;
                if(!dicAdGroup.ContainsKey(entity.BelongedCampaignKey))
                {
                    dicAdGroup.Add(entity.BelongedCampaignKey,new List<AdGroup>());
                }
                dicAdGroup[entity.BelongedCampaignKey].Add(entity);
            }
                );
            foreach(var data in dicAdGroup)
            {
                cancelToken.ThrowIfCancellationRequested();
                // Stored count for this campaign key; the incoming entities are counted separately
                // from dicAdGroup.
                int dbcount = base.GetTotalCountByParent(data.Key);
                if (data.Value.Count + dbcount > 1000)
                {
                    // Reports the limit, the combined count and the campaign key, tagged with this
                    // provider's entity type and AdGroupOutofBoundaryCode.
                    throw new EntityExcessException(1000,
                                                    data.Value.Count + dbcount, data.Key)
                    {EntityType = EntityType, ErrorCode = ErrorCode.AdGroupOutofBoundaryCode};
                }
            }
        }
    }
}
