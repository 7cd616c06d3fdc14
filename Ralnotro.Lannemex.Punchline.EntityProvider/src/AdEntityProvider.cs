/*
 * Turns rows of an uploaded file into Ad entities and prepares them for storage, as the
 * Ad-specific part of the EntityProvider base class. Header resolution maps column display names
 * to positions, either from the file's own header row or by position against AddHeaders for add
 * uploads or GetHeaders for edit uploads. ConvertEntity builds one Ad per row and records problems
 * in its Errors list, ResolveParent finds or creates campaigns and ad groups by name, GetExists
 * and CheckExists split rows into additions and edits by ID, and ValidateExcess caps ads per ad
 * group at 50. The IsAdd and HasParent flags of AdUploadParameter pick the branch in several of
 * these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.DataAccess;
using System.Threading;
using System.Data;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    class AdEntityProvider : EntityProvider
    {
        /// <summary>
        /// Tells the base class which entity kind this provider handles; GetExists also passes it
        /// to the data-access and key-mapping calls.
        /// </summary>
        protected override EntityType EntityType
        {
            get { return EntityType.Ad; }
        }

        /// <summary>
        /// Column order for edit uploads that have no header row: ResolveHeader assigns these
        /// display names to positions 0, 1, 2 and so on, starting with the ID column.
        /// </summary>
        protected override string[] GetHeaders
        {
            get
            {
                return new string[] { FieldMetadata.FieldDisplayNames["Ad.ID"], FieldMetadata.FieldDisplayNames["Ad.Title"], FieldMetadata.FieldDisplayNames["Ad.Description1"], FieldMetadata.FieldDisplayNames["Ad.DestinationUrl"], FieldMetadata.FieldDisplayNames["Ad.DisplayUrl"], FieldMetadata.FieldDisplayNames["Ad.Status"] };
            }
        }

        /// <summary>
        /// In add mode every mapped column name must appear in AddHeaders, so a single extra
        /// column, such as an ID column, rejects the file; an empty mapping passes. Edit mode
        /// defers entirely to the base class check.
        /// </summary>
        protected override bool ValidateHeader(Dictionary<string, int> fieldMappings, UploadParameters parameter)
        {
            var p = parameter as AdUploadParameter;
            if (p.IsAdd)
            {
                foreach (var item in fieldMappings)
                {
                    if (!AddHeaders.Contains(item.Key))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return base.ValidateHeader(fieldMappings, parameter);
            }
        }

        /// <summary>
        /// Column order for add uploads: two parent-name columns followed by the ad fields, with no
        /// ID column, because new ads have no ID yet.
        /// </summary>
        private readonly static string[] AddHeaders = new string[] { FieldMetadata.FieldDisplayNames["ParentCampaignName"], FieldMetadata.FieldDisplayNames["ParentAdGroupName"], FieldMetadata.FieldDisplayNames["Ad.Title"], FieldMetadata.FieldDisplayNames["Ad.Description1"], FieldMetadata.FieldDisplayNames["Ad.DestinationUrl"], FieldMetadata.FieldDisplayNames["Ad.DisplayUrl"], FieldMetadata.FieldDisplayNames["Ad.Status"] };

        /// <summary>
        /// Builds the column-name to position map. A file with a header row uses the mapping the
        /// parser already read; otherwise names are assigned by position, and only as many names
        /// are taken as the row has fields.
        /// </summary>
        protected override Dictionary<string, int> ResolveHeader(bool isContainsHeader, UploadParameters parameter, Entry entry)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();

            bool isAdd = parameter != null && (parameter as AdUploadParameter).IsAdd;
            if (isAdd)
            {
                if (isContainsHeader)
                {
                    result = entry.FieldMappings;
                }
                else
                {
                    AdUploadParameter p = parameter as AdUploadParameter;
                    // With a parent already chosen, the leading parent-name columns are absent
                    // from the file, so parameter.Count names are skipped. If Count is 2 and a row
                    // has 5 fields, Title maps to 0, Description1 to 1, DestinationUrl to 2,
                    // DisplayUrl to 3 and Status to 4.
                    int count = p.HasParent ? parameter.Count : 0;

                    var headers = AddHeaders.Skip(count).Take(entry.FieldCount).ToArray();

                    for (int i = 0; i < headers.Length; i++)
                    {
                        result.Add(headers[i], i);
                    }
                }
            }
            else
            {
                if (isContainsHeader)
                {
                    result = entry.FieldMappings;
                }
                else
                {
                    // For example, a 3-field row without a header maps ID to 0, Title to 1 and
                    // Description1 to 2; later headers are left unmapped.
                    var headers = GetHeaders.Take(entry.FieldCount).ToArray();

                    for (int i = 0; i < headers.Length; i++)
                    {
                        result.Add(headers[i], i);
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Internal field names, not display names, that an edit may touch; the list includes
        /// fields such as Description2 and the dates that ConvertEntity never reads from a file.
        /// </summary>
        public override string[] GetEditFields()
        {
            return new string[] { "Ad.Title",
                "Ad.Description1",
                "Ad.Description2",
                "Ad.DestinationUrl",
                "Ad.DisplayUrl",
                "Ad.Status",
                "Ad.CreatedDate",
                "Ad.ModifiedDate",
                "Ad.SyncErrorCode",
                "Ad.SyncStatus",
                "Ad.ConflictStatus"};
        }

        /// <summary>
        /// Set only to true, in ConvertEntity, when a row's ID parses; CheckResolveParent reads it
        /// in edit mode, so its answer depends on the rows this instance has already converted.
        /// </summary>
        bool isIDExists = false;

        /// <summary>
        /// Builds one Ad from a row and never throws for bad data: every problem is added to
        /// result.Errors, and each value actually taken from the row is recorded in
        /// ChangedFieldNames so later steps know what to update.
        /// </summary>
        public override IEntity ConvertEntity(int accountKey, Entry entry, UploadParameters parameter = null)
        {

            Ad result = new Ad() { ValidationBehavior = ValidationBehavior.IgnoreParent };
            result.BelongedAccountKey = accountKey;

            //When id exist, change other fields except parentName1, parentName2
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["Ad.ID"]))
            {
                // An ID column with an empty cell is an error rather than a new ad; a non-numeric
                // ID gives the 原始Id格式不正确 error and leaves ID at 0.
                if (!string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["Ad.ID"]]))
                {
                    long id = 0;
                    if (long.TryParse(entry[FieldMetadata.FieldDisplayNames["Ad.ID"]], out id))
                    {
                        isIDExists = true;
                        result.ID = id;
                    }
                    else
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.原始Id格式不正确]);
                    }
                }
                else
                {
                    //Id cannot be empty
                    result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_Id为空]);
                }
            }
            else
            {
                //Whether the operate is editting the children, true or false
                bool hasParent = parameter != null && (parameter as AdUploadParameter).HasParent;

                ErrorCode errorCode = ErrorCode.Unknown;
                // With a parent fixed by the parameter, the keys come straight from it and any
                // parent-name columns are ignored; otherwise only the names are stored here and
                // ResolveParent later turns them into keys.
                if (hasParent)
                {
                    result.BelongedCampaignKey = (parameter as AdUploadParameter).CampaignKey;
                    result.BelongedAdGroupKey = (parameter as AdUploadParameter).AdGroupKey;
                }
                else
                {
                    if (entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["ParentCampaignName"]))
                    {
                        result.Campaign = new Campaign() { Name = entry[Metadata.FieldMetadata.FieldDisplayNames["ParentCampaignName"]] };
                        if (!EntityValidation.ValidateCampaignName(result.Campaign.Name, out errorCode))
                        {
                            result.Errors.Add(ErrorDetailDefination.ErrorDetails[errorCode]);
                        }
                    }
                    else
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.无此投放父账户名称]);
                    }

                    if (entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["ParentAdGroupName"]))
                    {
                        result.AdGroup = new AdGroup() { Name = entry[Metadata.FieldMetadata.FieldDisplayNames["ParentAdGroupName"]] };
                        if (!EntityValidation.ValidateAdGroupName(result.AdGroup.Name, out errorCode))
                        {
                            result.Errors.Add(ErrorDetailDefination.ErrorDetails[errorCode]);
                        }
                    }
                    else
                    {
                        // A missing ad group column reports the same 无此投放父账户名称 error as a missing
                        // campaign column, and the Contains check keeps it from being listed
                        // twice.
                        if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.无此投放父账户名称]))
                        {
                            result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.无此投放父账户名称]);
                        }
                    }

                }
            }

            if (entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["Ad.Title"]))
            {
                // An empty title is an error only for rows without an ID column; in an edit it
                // just leaves the title unchanged, because Title is not added to
                // ChangedFieldNames.
                if (string.IsNullOrEmpty(entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.Title"]]))
                {
                    if (!entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["Ad.ID"]))
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.推广标题为空]);
                    }
                }
                else
                {
                    result.Title = entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.Title"]];
                    result.ChangedFieldNames.Add("Ad.Title");
                }
            }
            else
            {
                if (!entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["Ad.ID"]))
                {
                    if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.推广标题为空]))
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.推广标题为空]);
                    }
                }
                
            }

            if (entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["Ad.Description1"]))
            {
                // Unlike Title, an empty Description1, DestinationUrl or DisplayUrl is an error
                // even when the row has an ID, and a missing column is an error too; the Contains
                // checks keep each error listed once.
                if (string.IsNullOrEmpty(entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.Description1"]]))
                {
                    if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.描述1为空]))
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.描述1为空]);
                    }
                }
                else
                {
                    result.Description1 = entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.Description1"]];
                    result.ChangedFieldNames.Add("Ad.Description1");
                }
            }
            else
            {
                if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.描述1为空]))
                {
                    result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.描述1为空]);
                }
            }

            if (entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["Ad.DestinationUrl"]))
            {
                if (string.IsNullOrEmpty(entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.DestinationUrl"]]))
                {
                    if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DestinationUrl为空]))
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DestinationUrl为空]);
                    }
                }
                else
                {
                    result.DestinationUrl = entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.DestinationUrl"]];
                    // The URL is stored first and then passed through RepairDestinationUrl on the
                    // entity, so the repaired value is what gets recorded as changed; DisplayUrl
                    // follows the same order below.
                    result.RepairDestinationUrl();

                    result.ChangedFieldNames.Add("Ad.DestinationUrl");
                }
            }
            else
            {
                if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DestinationUrl为空]))
                {
                    result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DestinationUrl为空]);
                }
            }

            if (entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["Ad.DisplayUrl"]))
            {
                if (string.IsNullOrEmpty(entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.DisplayUrl"]]))
                {
                    if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DisplayUrl为空]))
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DisplayUrl为空]);
                    }
                }
                else
                {
                    result.DisplayUrl = entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.DisplayUrl"]];
                    result.RepairDisplayUrl();
                    result.ChangedFieldNames.Add("Ad.DisplayUrl");
                }
            }
            else
            {
                if (!result.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DisplayUrl为空]))
                {
                    result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.Ad_DisplayUrl为空]);
                }
            }

            if (entry.FieldMappings.ContainsKey(Metadata.FieldMetadata.FieldDisplayNames["Ad.Status"]))
            {
                // Status is optional: a missing column or empty cell leaves it untouched, while
                // text that does not match any display name in AdStatuses gives the 推广状态不匹配 error.
                if (!string.IsNullOrEmpty(entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.Status"]]))
                {
                    if (EntityDisplayNameProvider.AdStatuses.ContainsValue(entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.Status"]]))
                    {
                        result.Status = EntityDisplayNameProvider.AdStatuses.GetKey(entry[Metadata.FieldMetadata.FieldDisplayNames["Ad.Status"]]);
                        result.ChangedFieldNames.Add("Ad.Status");
                    }
                    else
                    {
                        result.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.推广状态不匹配]);
                    }
                }
            }

            // Only the four text fields are passed to Validate; ID and Status were already checked
            // above.
            List<string> fileds = new List<string>() { "Ad.Title",
                                                        "Ad.Description1",
                                                        "Ad.DestinationUrl",
                                                        "Ad.DisplayUrl"
                                                      };

            result.Validate(fileds);

            return result;


        }

        /// <summary>
        /// Tells the base class whether parents must be resolved by name. In add mode that is
        /// needed only when no parent was supplied; in edit mode it depends on whether any
        /// converted row carried an ID.
        /// </summary>
        protected override bool CheckResolveParent(UploadParameters parameter)
        {
            bool isAdd = parameter != null && (parameter as AdUploadParameter).IsAdd;
            if (isAdd)
            {
                AdUploadParameter p = parameter as AdUploadParameter;
                return !p.HasParent;
            }
            else
            {
                return !isIDExists;
            }
        }

        /// <summary>
        /// Resolves parents in two passes. Campaigns are looked up or created by name first, then
        /// ad groups keyed by campaign name and then ad group name, which lets same-named ad groups
        /// under different campaigns stay apart. Ads whose names are not found keep their current
        /// keys.
        /// </summary>
        public override void ResolveParent(int accountKey, IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction, bool autoGenerateParent = true)
        {
            List<IEntity> list = entities.ToList();

            CampaignEntityProvider campaignEntityProvider = new CampaignEntityProvider();
            // The autoGenerateParent flag is passed through, so whether missing campaigns are
            // created is up to the caller.
            var campaignList = campaignEntityProvider.AutoGenerateByName(accountKey, token, transaction,
                entities.Cast<Ad>().Select(p => p.Campaign).ToList(), autoGenerateParent);

            list.Everyone(p =>
            {
                var entity = p as Ad;
                if (campaignList.ContainsKey(entity.Campaign.Name))
                {
                    entity.BelongedCampaignKey = campaignList[entity.Campaign.Name].Key;
                }
            });

            AdGroupEntityProvider adGroupEntityProvider = new AdGroupEntityProvider();

            List<AdGroup> simpleAdGroups = new List<AdGroup>();

            list.Everyone(p =>
                {
                    var current = p as Ad;
                    var adGroup = current.AdGroup;
                    // Each ad group is linked to its ad's campaign so AdGroupEntityProvider can
                    // match it within that campaign using campaignList.
                    adGroup.Campaign = current.Campaign;
                    simpleAdGroups.Add(adGroup);
                });

            var adGroupList = adGroupEntityProvider.AutoGenerateByName(accountKey, token, transaction, simpleAdGroups, campaignList, autoGenerateParent);

            list.Everyone(p =>
            {
                var entity = p as Ad;
                if (adGroupList.ContainsKey(entity.Campaign.Name) && adGroupList[entity.Campaign.Name].ContainsKey(entity.AdGroup.Name))
                {
                    entity.BelongedAdGroupKey = adGroupList[entity.Campaign.Name][entity.AdGroup.Name].Key;
                }
            });
        }

        /// <summary>
        /// In add mode no row is treated as existing, so CheckExists sends every row with ID 0 to
        /// the add list and gives any row with an ID the 原始Id不存在 error.
        /// </summary>
        public override List<IEntity> GetExists(int accountKey, IEnumerable<IEntity> inputs, CancellationToken cancelToken, UploadParameters parameter = null)
        {
            bool isAdd = parameter != null && (parameter as AdUploadParameter).IsAdd;
            if (isAdd)
            {
                return new List<IEntity>();
            }
            else
            {
                var entityDataAccess = DataAccessFactory.GetEntityDataAccess(EntityType);

                // Rows with ID 0 are left out of the lookup; the mapping holds only IDs known for
                // this account, so foreign or unknown IDs drop out of the returned list.
                var entityKeys = EntityKeyDataAccess.GetEntityMappingKeys(EntityType, accountKey, inputs.Where(p => p.ID != 0).Select(p => p.ID));
                var list = inputs.Where(p => p.ID != 0 && entityKeys.ContainsKey(p.ID)).ToList();
                // Each returned input gets its local Key from the mapping, which CheckExists
                // copies into the edited rows.
                list.Everyone(p => p.Key = entityKeys[p.ID]);

                return list;
            }
        }

        public override void CheckExists(List<IEntity> validEntities, List<IEntity> exists, out List<IEntity> toAddedEntities, out List<IEntity> toEditedEntities)
        {
            // Rows sharing an ID are grouped first, so a repeated ID in one upload maps to a
            // single existing entry.
            Dictionary<long, IEntity> dic = exists.GroupBy(p => p.ID).ToDictionary(g => g.Key, g => g.First());
            toAddedEntities = new List<IEntity>();
            toEditedEntities = new List<IEntity>();
            // Each valid row goes to exactly one place: ID 0 goes to the add list, a known ID goes
            // to the edit list with the stored Key, and an unknown ID stays out of both lists with
            // the 原始Id不存在 error.
            foreach (var item in validEntities)
            {
                if (item.ID != 0)
                {
                    if (dic.ContainsKey(item.ID))
                    {
                        item.Key = dic[item.ID].Key;
                        toEditedEntities.Add(item);
                    }
                    else
                    {
                        item.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.原始Id不存在]);
                    }

                }
                else
                {
                    toAddedEntities.Add(item);
                }

            }
        }

        /// <summary>
        /// Groups the incoming ads by ad group key and rejects the batch if any ad group would
        /// exceed 50 ads. For example, 45 stored ads plus 6 new ones gives 51, so an
        /// EntityExcessException is thrown with 50, 51 and that ad group key.
        /// </summary>
        protected override void ValidateExcess(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            Dictionary<int, List<Ad>> dicAd = new Dictionary<int, List<Ad>>();
            entities.Everyone(p =>
            {
                var ad = p as Ad;
                if (!dicAd.ContainsKey(ad.BelongedAdGroupKey))
                {
                    dicAd.Add(ad.BelongedAdGroupKey, new List<Ad>());
                }
                dicAd[ad.BelongedAdGroupKey].Add(ad);
            });

            foreach (var item in dicAd)
            {
                // Cancellation is checked once per ad group before the database count, so a long
                // batch can stop between groups.
                cancelToken.ThrowIfCancellationRequested();
                var totalCount = GetTotalCountByParent(item.Key);
                if (item.Value.Count + totalCount > 50)
                {
                    throw new EntityExcessException(50, item.Value.Count + totalCount, item.Key) { EntityType = this.EntityType, ErrorCode = ErrorCode.同一个投放下Ad数超出上限 };
                }
            }


        }
    }
}
