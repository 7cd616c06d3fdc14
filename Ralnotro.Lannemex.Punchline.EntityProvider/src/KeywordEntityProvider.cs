/*
 * Turns rows of a keyword upload file into Keyword entities and prepares them for storage.
 * ConvertEntity reads each row's columns and records parse and validation errors on the entity
 * instead of throwing. It registers every error-free keyword in ConvertedKeywords, so a repeated
 * campaign/ad group/keyword triple within one batch is flagged. When no upload parameter supplies
 * parent keys, ResolveParent maps campaign and ad group names to keys through the campaign and ad
 * group providers, passing along the autoGenerateParent flag. GetExists and ProcessDuplicate query
 * stored keywords under the same parent, and ValidateExcess rejects a batch that would push an ad
 * group past 5000 keywords.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    class KeywordEntityProvider : EntityProvider
    {
        protected override EntityType EntityType
        {
            get
            {
                return EntityType.Keyword;
            }
        }

        // 存放经过计算过的关键词，key: campaignname + adgroupname + keywordname
        public Dictionary<Tuple<string, string, string>, Keyword> ConvertedKeywords { get; set; }

        /// <summary>
        /// Column order of an upload file: the two parent names, the keyword text, then the four
        /// optional fields; each header is the display name from FieldMetadata.FieldDisplayNames,
        /// which is also how ConvertEntity finds cells.
        /// </summary>
        protected override string[] GetHeaders
        {
            get
            {
                return new string[]
                {
                    FieldMetadata.FieldDisplayNames["ParentCampaignName"],
                    FieldMetadata.FieldDisplayNames["ParentAdGroupName"],
                    FieldMetadata.FieldDisplayNames["Keyword.Name"],
                    FieldMetadata.FieldDisplayNames["Keyword.MatchType"],
                    FieldMetadata.FieldDisplayNames["Keyword.Price"],
                    FieldMetadata.FieldDisplayNames["Keyword.DestinationUrl"],
                    FieldMetadata.FieldDisplayNames["Keyword.Status"],
                };
            }
        }

        /// <summary>
        /// Besides the four user-editable columns, these include the modified date and the sync and
        /// conflict bookkeeping fields; the keyword name and parent columns are not in this list.
        /// </summary>
        public override string[] GetEditFields()
        {
            return new string[] { "Keyword.MatchType", "Keyword.Price", "Keyword.DestinationUrl", "Keyword.Status",
                "Keyword.ModifiedDate", "Keyword.SyncStatus", "Keyword.SyncErrorCode", "Keyword.ConflictStatus"};
        }

        /// <summary>
        /// A non-null parameter must be a KeywordUploadParameter, because any other type makes the
        /// as-casts yield null and the property reads throw. With it, parent keys come straight
        /// from the parameter and the parent name columns are never read; without it, parent names
        /// are read and validated here and turned into keys later by ResolveParent.
        /// </summary>
        public override IEntity ConvertEntity(int accountKey, Entry entry, UploadParameters parameter = null)
        {
            var keyword = new Keyword();
            keyword.ValidationBehavior = ValidationBehavior.IgnoreParent;
            keyword.BelongedAccountKey = accountKey;
            ErrorCode returnCode = ErrorCode.Successful;

            bool inComplete = parameter != null;

            if (inComplete)
            {
                keyword.BelongedCampaignKey = (parameter as KeywordUploadParameter).CampaignKey;
                keyword.BelongedAdGroupKey = (parameter as KeywordUploadParameter).AdGroupKey;
            }
            else
            {
                if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["ParentCampaignName"]))
                {
                    keyword.Campaign = new Campaign() { Name = entry[FieldMetadata.FieldDisplayNames["ParentCampaignName"]] };
                    if (!EntityValidation.ValidateCampaignName(keyword.Campaign.Name, out returnCode))
                    {
                        keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[returnCode]);
                    }
                }
                else
                {
                    // Only the first missing required column adds RequiredFieldIsMissing; the
                    // later checks add it only if absent, so a row lacking both parent columns and
                    // the keyword column still carries a single such error.
                    keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.RequiredFieldIsMissing]);
                }

                if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["ParentAdGroupName"]))
                {
                    keyword.AdGroup = new AdGroup() { Name = entry[FieldMetadata.FieldDisplayNames["ParentAdGroupName"]] };
                    if (!EntityValidation.ValidateAdGroupName(keyword.AdGroup.Name, out returnCode))
                    {
                        keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[returnCode]);
                    }
                }
                else
                {
                    if (!keyword.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.RequiredFieldIsMissing]))
                        keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.RequiredFieldIsMissing]);
                }
            }

            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["Keyword.Name"]))
            {
                keyword.Name = entry[FieldMetadata.FieldDisplayNames["Keyword.Name"]];
            }
            else
            {
                if (!keyword.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.RequiredFieldIsMissing]))
                    keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.RequiredFieldIsMissing]);
            }

            // 可以为空的字段
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["Keyword.MatchType"]))
            {
                // An empty optional cell leaves the property at its default and stays out of
                // ChangedFieldNames, so an empty cell means "not given" rather than "clear the
                // value"; the same rule holds for price, URL and status below.
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["Keyword.MatchType"]]))
                {
                    // do nothing
                }
                else
                {
                    // The cell must equal one of the display texts in KeywordMatchTypes exactly;
                    // GetKey maps that text back to the stored match type, and any other text
                    // becomes ValueMatchTypeOutOfRange.
                    if (EntityDisplayNameProvider.KeywordMatchTypes.ContainsValue(entry[FieldMetadata.FieldDisplayNames["Keyword.MatchType"]]))
                    {
                        keyword.MatchType = EntityDisplayNameProvider.KeywordMatchTypes.GetKey(entry[FieldMetadata.FieldDisplayNames["Keyword.MatchType"]]);
                        keyword.ChangedFieldNames.Add("Keyword.MatchType");
                    }
                    else
                    {
                        keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.ValueMatchTypeOutOfRange]);
                    }
                }
            }
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["Keyword.Price"]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["Keyword.Price"]]))
                {
                    //do nothing
                }
                else
                {
                    var tempDec = 0M;
                    // decimal.TryParse without a culture argument uses the current culture, so a
                    // cell like "1,50" parses differently depending on the machine's settings; no
                    // range check is made here.
                    if (decimal.TryParse(entry[FieldMetadata.FieldDisplayNames["Keyword.Price"]], out tempDec))
                    {
                        keyword.Price = tempDec;
                        keyword.ChangedFieldNames.Add("Keyword.Price");
                    }
                    else
                    {
                        keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.ValuePriceInvalidFormat]);
                    }
                }
                
            }
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["Keyword.DestinationUrl"]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["Keyword.DestinationUrl"]]))
                {
                    //do nothing
                }
                else
                {
                    keyword.DestinationUrl = entry[FieldMetadata.FieldDisplayNames["Keyword.DestinationUrl"]];
                    keyword.RepairDestinationUrl();
                    keyword.ChangedFieldNames.Add("Keyword.DestinationUrl");
                }

            }
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames["Keyword.Status"]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames["Keyword.Status"]]))
                {
                    //do nothing
                }
                else
                {
                    if (EntityDisplayNameProvider.KeywordStatuses.ContainsValue(entry[FieldMetadata.FieldDisplayNames["Keyword.Status"]]))
                    {
                        keyword.Status = EntityDisplayNameProvider.KeywordStatuses.GetKey(entry[FieldMetadata.FieldDisplayNames["Keyword.Status"]]);
                        keyword.ChangedFieldNames.Add("Keyword.Status");
                    }
                    else
                    {
                        keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.ValueStatusOutOfRange]);
                    }
                }

            }

            // Runs after every per-field error has been collected, so HasError below reflects both
            // the column checks above and the entity's own validation.
            keyword.Validate();

            // Created lazily and never cleared here, so the same provider instance must be used
            // for the whole batch for in-batch duplicates to be found.
            if (ConvertedKeywords == null)
            {
                ConvertedKeywords = new Dictionary<Tuple<string, string, string>, Keyword>();
            }

            if (!keyword.HasError)
            {
                // In parameter mode the key uses the numeric parent keys as text, otherwise the
                // parent names; for example keyword "shoes" under campaign key 12 and ad group key
                // 34 gives ("12", "34", "shoes"). Tuple equality compares strings ordinally, so
                // "Shoes" and "shoes" are different keys.
                var campainId = inComplete ? keyword.BelongedCampaignKey.ToString() : keyword.Campaign.Name;
                var adgroupId = inComplete ? keyword.BelongedAdGroupKey.ToString() : keyword.AdGroup.Name;
                var keywordName = keyword.Name;
                var keywordId = new Tuple<string, string, string>(campainId, adgroupId, keywordName);

                // The first occurrence stays stored and clean; each later row with the same triple
                // gets EntityValidationDuplicate. Keywords that already had errors are never
                // registered, so they cannot mark a later identical row as duplicate.
                if (ConvertedKeywords.ContainsKey(keywordId))
                {
                    keyword.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.EntityValidationDuplicate]);
                }
                else
                {
                    ConvertedKeywords.Add(keywordId, keyword);
                }
            }

            return keyword;
        }

        /// <summary>
        /// Needs Campaign and AdGroup set on every keyword, as ConvertEntity does without a
        /// parameter. Campaigns are resolved first because the ad group lookup takes campaignList
        /// to place ad groups under their campaigns.
        /// </summary>
        public override void ResolveParent(int accountKey, IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction, bool autoGenerateParent = true)
        {
            var simpleInputs = entities.ToList();
            var campaignProvider = new CampaignEntityProvider();
            // The result is keyed by campaign name; a keyword whose campaign name is absent from
            // it keeps its previous BelongedCampaignKey.
            var campaignList = campaignProvider.AutoGenerateByName(accountKey, token, transaction,
                (from p in entities.Cast<Keyword>() select p.Campaign).ToList(),
                autoGenerateParent);

            // 补全关键词的ParentCampaignKey
            simpleInputs.Everyone(p =>
            {
                var keyword = p as Keyword;
                if (campaignList.ContainsKey(keyword.Campaign.Name))
                {
                    keyword.BelongedCampaignKey = campaignList[keyword.Campaign.Name].Key;
                }
            });

            // 获取需要处理的adgroup
            var adGroupProvider = new AdGroupEntityProvider();
            var simpleAdGroups = new List<AdGroup>();
            simpleInputs.Everyone(p =>
            {
                var keyword = p as Keyword;
                var adgroup = keyword.AdGroup;
                // This sets Campaign on the same AdGroup object the keyword holds, so the provider
                // can tell apart equal ad group names under different campaigns.
                adgroup.Campaign = keyword.Campaign;
                simpleAdGroups.Add(adgroup);
            });

            // The result is nested by campaign name, then ad group name, which is why the lookup
            // below checks both levels before reading the key.
            var adGroupList = adGroupProvider.AutoGenerateByName(accountKey, token, transaction,
                simpleAdGroups,
                campaignList,
                autoGenerateParent);
            simpleInputs.Everyone(p =>
            {
                var keyword = p as Keyword;
                // If either name is missing from the result, BelongedAdGroupKey is left unchanged.
                if (adGroupList.ContainsKey(keyword.Campaign.Name) && adGroupList[keyword.Campaign.Name].ContainsKey(keyword.AdGroup.Name))
                {
                    keyword.BelongedAdGroupKey = adGroupList[keyword.Campaign.Name][keyword.AdGroup.Name].Key;
                }
            });
        }
        /// <summary>
        /// 检测重复性 key: keyword + adGroup + adgroup
        /// </summary>
        public override List<IEntity> GetExists(int accountKey, IEnumerable<IEntity> inputs, CancellationToken cancelToken, UploadParameters parameter = null)
        {
            // Returns stored keywords whose parent and name match the inputs; with a parameter all
            // inputs share one parent filtered by key, otherwise inputs are grouped by parent name
            // and queried group by group.
            var resutls = new List<IEntity>();
            var total = 0;

            var da = DataAccessFactory.GetEntityDataAccess(EntityType);
            // fields lists every column of the keyword table; tableName is the Name of the
            // metadata entry for the keyword object and is the column compared against the IN list
            // below.
            var fields = (from p in FieldMetadata.FieldsInTables[EntityDataAccessCache.EntityTypeNames[EntityType]] select p.FieldName).ToList();
            var tableName = FieldMetadata.FieldInfos[FieldMetadata.ObjectNames[EntityDataAccessCache.EntityTypeNames[EntityType]]].Name;
            if (parameter != null)
            {
                // Parameter mode assumes all inputs belong to the campaign and ad group given in
                // the parameter, so a single query covers them.
                var conditionString = string.Format("BelongedCampaignKey = {0} AND BelongedAdGroupKey = {1}",
                        (parameter as KeywordUploadParameter).CampaignKey,
                        (parameter as KeywordUploadParameter).AdGroupKey);
                // Each name is escaped, quoted, comma-joined and wrapped in parentheses to form
                // the IN list; names a and b become one list holding both quoted names.
                var conditionKeywordNames =
                    string.Join(",", from p in inputs
                     select SqliteHelper.EscapeQuota(p.EntityName).Quota()).Parentheses();
                // Results are ordered by Key, and offset 0 with int.MaxValue as count fetches
                // every matching row.
                var keywordList = da.Get(fields, string.Format("AND BelongedAccountKey = {0} AND {1} AND {2} IN {3}",
                        accountKey,
                        conditionString,
                        tableName,
                        conditionKeywordNames),
                        EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective, "Key", 0, int.MaxValue, out total, false, cancelToken);
                // A null or empty result adds nothing.
                if (keywordList != null && keywordList.Count > 0)
                {
                    resutls.AddRange(keywordList);
                }
            }
            else
            {
                // 按adgorup分组缓存keyword，然后应用sql语句查询已经在DB中的keyword list
                var categoriedKeywords = new Dictionary<Tuple<string, string>, List<Keyword>>();
                // One query per distinct (campaign name, ad group name) pair; for example three
                // keywords in A/X and one in A/Y give two queries.
                inputs.Everyone(p =>
                {
                    var keyword = p as Keyword;
                    var keywordKey = new Tuple<string, string>(keyword.Campaign.Name, keyword.AdGroup.Name);
                    if (!categoriedKeywords.ContainsKey(keywordKey))
                    {
                        categoriedKeywords.Add(keywordKey, new List<Keyword>());
                    }
                    categoriedKeywords[keywordKey].Add(keyword);
                });

                foreach (var keyValue in categoriedKeywords)
                {
                    // Filters by parent names rather than keys, so it works before ResolveParent
                    // has filled in the keys.
                    var conditionString = string.Format("ParentCampaignName = {0} AND ParentAdGroupName = {1}",
                        SqliteHelper.EscapeQuota(keyValue.Key.Item1).Quota(),
                        SqliteHelper.EscapeQuota(keyValue.Key.Item2).Quota());
                    var conditionKeywordNames =
                        string.Join(",", from p in keyValue.Value
                         select SqliteHelper.EscapeQuota(p.EntityName).Quota()).Parentheses();
                    var keywordList = da.Get(fields, string.Format("AND BelongedAccountKey = {0} AND {1} AND {2} IN {3}",
                        accountKey,
                        conditionString,
                        tableName,
                        conditionKeywordNames),
                        EntityDataAccessCache.PrimaryFields[EntityType].QueryPerspective, "Key", 0, int.MaxValue, out total, false, cancelToken);
                    // Rows from every group are appended into the same result list.
                    if (keywordList != null && keywordList.Count > 0)
                    {
                        resutls.AddRange(keywordList);
                    }
                }

            }
            return resutls;
        }

        /// <summary>
        /// Rechecks each entity on its own against stored data, using its resolved parent keys, so
        /// it makes one query per entity.
        /// </summary>
        protected override void ProcessDuplicate(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            if (entities.Count() > 0)
            {
                foreach (var entity in entities)
                {
                    var keyword = entity as Keyword;
                    var parameter = new KeywordUploadParameter();
                    parameter.CampaignKey = keyword.BelongedCampaignKey;
                    parameter.AdGroupKey = keyword.BelongedAdGroupKey;
                    // Supplying a parameter puts GetExists into key-based mode, filtering on this
                    // keyword's campaign and ad group keys.
                    var existKeywordList = GetExists(keyword.BelongedAccountKey, new List<IEntity>() { keyword }, cancelToken, parameter);
                    // Rows with the entity's own Key are dropped so a stored keyword is not its
                    // own duplicate; for example with entity Key 7 and stored rows 7 and 9, row 9
                    // remains and the entity is marked duplicate.
                    existKeywordList = (from p in existKeywordList where p.Key != entity.Key select p).ToList();
                    if (existKeywordList.Count > 0)
                    {
                        entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.EntityValidationDuplicate]);
                    }
                    else
                    {
                        // With no other match, SyncErrorCode is reset and any earlier duplicate
                        // error is removed.
                        entity.SyncErrorCode = 0;
                        entity.Errors.Remove(ErrorDetailDefination.ErrorDetails[ErrorCode.EntityValidationDuplicate]);
                    }
                }
            }
        }

        /// <summary>
        /// Counts new keywords per BelongedAdGroupKey, so parent keys must already be resolved.
        /// </summary>
        protected override void ValidateExcess(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            var dicKeyword = new Dictionary<int, List<Keyword>>();
            // 按adgroup归总新添加keyword的数量
            entities.Everyone(p =>
            {
                var keyword = p as Keyword;
                if (!dicKeyword.ContainsKey(keyword.BelongedAdGroupKey))
                {
                    dicKeyword.Add(keyword.BelongedAdGroupKey, new List<Keyword>());
                }
                dicKeyword[keyword.BelongedAdGroupKey].Add(keyword);
            });

            foreach (var value in dicKeyword)
            {
                // Cancellation is checked before each per-group count query.
                cancelToken.ThrowIfCancellationRequested();
                // Adds the ad group's stored count to the new ones; for example 4990 stored plus
                // 10 new equals 5000 and passes, while 11 new gives 5001 and throws.
                var total = GetTotalCountByParent(value.Key);
                // 超过5000个，属于错误，不允许数据库添加
                if (value.Value.Count + total > 5000)
                {
                    // The exception carries the limit, the attempted total and the ad group key;
                    // throwing stops at the first group over the limit, so later groups are not
                    // checked.
                    throw new EntityExcessException(5000, value.Value.Count + total, value.Key)
                    {
                        EntityType = EntityType,
                        ErrorCode = ErrorCode.KeywordExcess
                    };
                }
            }
        }
    }
}
