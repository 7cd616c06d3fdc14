/*
 * Turns parsed file entries into Campaign entities and supplies the campaign-specific behavior of
 * the EntityProvider base: the expected columns, edit fields, default values, duplicate-name
 * checks and the per-account count limit. ConvertEntity reads each mapped column and records parse
 * failures in the campaign's Errors. When a campaign has no errors, ConvertEntity stores it in
 * ConvertedCampaigns keyed by name, so a later entry with the same name in the same run is
 * rejected. AutoGenerateByName looks up campaigns by name for one account and, when allowed,
 * inserts the missing ones within the caller's transaction, returning a name-to-entity map.
 * ValidateExcess and AutoGenerateByName both throw EntityExcessException when an account would
 * hold more than 100 campaigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralnotro.FileParser;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.Data.SQLite;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.EntityProvider
{
    class CampaignEntityProvider : EntityProvider
    {
        protected override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }

        /// <summary>
        /// Holds every error-free campaign converted so far, keyed by Name. ConvertEntity creates
        /// it on first use and nothing in this class clears it, so duplicate detection spans all
        /// entries converted through this instance until the property is reset.
        /// </summary>
        public Dictionary<string, Campaign> ConvertedCampaigns { get; set; }

        protected override string[] GetHeaders
        {
            get
            {
                // Display names of the five columns that ConvertEntity reads from an entry; each
                // column is looked up by its display name, not by its internal field name.
                return new string[] { FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignName],
                FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignBudget],
                FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStartDate],
                FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignEndDate],
                FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStatus]
            };
            }
        }


        public override string[] GetEditFields()
        {
            // Lists internal field names rather than display names, and covers more fields than
            // GetHeaders, including region, schedule and the sync and conflict fields that
            // ConvertEntity does not read.
            return new string[] {EntityFieldNameDefine.CampaignName,
                EntityFieldNameDefine.CampaignBudget,
                EntityFieldNameDefine.CampaignRegion,
                EntityFieldNameDefine.CampaignSchedule,
                EntityFieldNameDefine.CampaignStartDate,
                EntityFieldNameDefine.CampaignEndDate,
                EntityFieldNameDefine.CampaignStatus,
                EntityFieldNameDefine.CampaignCreatedDate,
                EntityFieldNameDefine.CampaignModifiedDate,
                EntityFieldNameDefine.CampaignSyncErrorCode,
                EntityFieldNameDefine.CampaignSyncStatus,
                EntityFieldNameDefine.CampaignConflictStatus};
        }

        public override IEntity ConvertEntity(int accountKey, Entry entry, UploadParameters parameter = null)
        {
            // ValidationBehavior is set to IgnoreParent, which matches ResolveParent below doing
            // nothing for campaigns.
            Campaign campaign = new Campaign { ValidationBehavior = ValidationBehavior.IgnoreParent };
            // Name is never added to ChangedFieldNames, unlike the other fields. A missing Name
            // column records NameCanNotEmpty once, while a present column is copied as it is, even
            // when empty.
            campaign.BelongedAccountKey = accountKey;

            //Name
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignName]))
                campaign.Name = entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignName]];
            else if (!campaign.Errors.Contains(ErrorDetailDefination.ErrorDetails[ErrorCode.NameCanNotEmpty]))
                campaign.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.NameCanNotEmpty]);

            //Budget
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignBudget]))
            {
                // An empty budget cell is skipped: Budget keeps whatever the new Campaign holds,
                // the field is not marked as changed, and no error is raised.
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignBudget]]))
                { }
                else
                {
                    decimal budget = 0;
                    // Parsing follows the current culture. For example, "1500" sets Budget to 1500
                    // and marks the field as changed, while "abc" adds InvalidBudgetFormat and
                    // leaves Budget unset.
                    if (decimal.TryParse(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignBudget]], out budget))
                    {
                        campaign.Budget = budget;
                        // ChangedFieldNames records only the fields that were actually parsed from
                        // this entry.
                        campaign.ChangedFieldNames.Add(EntityFieldNameDefine.CampaignBudget);

                    }
                    else
                        campaign.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.InvalidBudgetFormat]);

                }
            }

            //StartDate
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStartDate]))
            {
                // Follows the same pattern as Budget: an empty cell is skipped, and an unparsable
                // date adds InvalidateDateFormat.
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStartDate]]))
                { }
                else
                {
                    DateTime startDate;
                    // DateTime.TryParse accepts the date formats of the current culture.
                    if (DateTime.TryParse(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStartDate]], out startDate))
                    {
                        campaign.StartDate = startDate;
                        campaign.ChangedFieldNames.Add(EntityFieldNameDefine.CampaignStartDate);
                    }

                    else
                        campaign.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.InvalidateDateFormat]);
                }

            }

            // EndDate
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignEndDate]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignEndDate]]))
                {
                }
                else
                {
                    DateTime endDate;
                    // The end date is parsed on its own; nothing in this method compares it with
                    // the start date.
                    if (DateTime.TryParse(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignEndDate]], out endDate))
                    {
                        campaign.EndDate = endDate;
                        campaign.ChangedFieldNames.Add(EntityFieldNameDefine.CampaignEndDate);
                    }

                    else
                        campaign.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.InvalidateDateFormat]);
                }

            }


            //Status
            if (entry.FieldMappings.ContainsKey(FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStatus]))
            {
                if (string.IsNullOrEmpty(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStatus]]))
                {
                }
                else
                {

                    // The cell must equal one of the values in
                    // EntityDisplayNameProvider.CampaignStatuses; GetKey maps that display text
                    // back to the status that is stored.
                    if (EntityDisplayNameProvider.CampaignStatuses.ContainsValue(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStatus]]))
                    {
                        campaign.Status = EntityDisplayNameProvider.CampaignStatuses.GetKey(entry[FieldMetadata.FieldDisplayNames[EntityFieldNameDefine.CampaignStatus]]);
                        campaign.ChangedFieldNames.Add(EntityFieldNameDefine.CampaignStatus);
                    }
                    else
                        campaign.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.InvalidStatus]);
                }

            }
            // Only StartDate is handed to Validate, so this validation pass is limited to that
            // single field.
            var validationPropery = new List<string>
            {
                EntityFieldNameDefine.CampaignStartDate,
            };

            campaign.Validate(validationPropery);
            // Creating the map here lets the first conversion work without the caller setting
            // ConvertedCampaigns.
            if (ConvertedCampaigns == null)
            {
                ConvertedCampaigns = new Dictionary<string, Campaign>();
            }
            // Only campaigns without errors enter the map, so a rejected entry does not block a
            // later entry that has the same name.
            if (!campaign.HasError)
            {
                var key = campaign.Name;

                // Keys use the dictionary's default case-sensitive comparison, so "Spring" and
                // "spring" are different names. A repeated name gets CampaignNameAlreadyExists and
                // is not stored, while the first campaign with that name stays in the map.
                if (ConvertedCampaigns.ContainsKey(key))
                {
                    campaign.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.CampaignNameAlreadyExists]);
                }
                else
                {
                    ConvertedCampaigns.Add(key, campaign);
                }
            }
            return campaign;
        }

        /// <summary>
        /// Campaigns get no parent resolution; the override is intentionally empty.
        /// </summary>
        public override void ResolveParent(int accountKey, IEnumerable<IEntity> entities, CancellationToken token, SQLiteTransaction transaction, bool autoGenerateParent = true)
        {

        }


        protected override void SetDefaultValue(IEntity entity)
        {
            // Base defaults are applied first, and Region is then filled with the fixed string
            // "[0]" only when it is still null or empty.
            base.SetDefaultValue(entity);
            var campaign = entity as Campaign;
            if (string.IsNullOrEmpty(campaign.Region))
            {
                campaign.Region = "[0]";
            }
        }

        /// <summary>
        /// 通过名字获取campaign的key，如果没有存在的则自动生成
        /// </summary>
        public Dictionary<string, IEntity> AutoGenerateByName(int accountKey, CancellationToken token, SQLiteTransaction transaction, List<Campaign> simpleCampaigns, bool autoGenerate = true)
        {
            var entityAccess = DataAccessFactory.GetEntityDataAccess(EntityType.Campaign);
            int count = 0;
            // Names are deduplicated first, so repeated names in simpleCampaigns lead to one
            // lookup and at most one new campaign each.
            var campaignNames = simpleCampaigns.Select(p => p.Name).Distinct().ToList();
            // Fetches only Key and Name for this account's campaigns whose name is in the list.
            // Each name is passed through EscapeQuota and Quota and joined with commas to form the
            // IN clause.
            var existCampaignTemp = entityAccess.Get(new[] { EntityFieldNameDefine.CampaignKey, EntityFieldNameDefine.CampaignName }, string.Format(" AND BelongedAccountKey = {0} AND {1} in ({2})", accountKey, FieldMetadata.CAMPAIGNNAME.FieldName, string.Join(",", campaignNames.Select(p => SqliteHelper.EscapeQuota(p).Quota()))), EntityDataAccessCache.PrimaryFields[EntityType].ParentName, "Key", 0, int.MaxValue, out count, false, token);
            // With autoGenerate false, the method only looks up existing campaigns, and names that
            // are not found are simply absent from the result.
            if (autoGenerate)
            {
                // The names to create are those not matched by the EntityName of any fetched
                // campaign.
                var toBeAddedNames = campaignNames.Except(existCampaignTemp.Select(p => p.EntityName)).ToList();
                var exsitCount = entityAccess.GetTotalCount(accountKey);
                // The limit counts all campaigns already in the account plus the new ones. For
                // example, 98 existing campaigns and 3 new names give 101, which exceeds 100, so
                // the method throws before inserting anything.
                if (exsitCount + toBeAddedNames.Count > 100)
                {
                    throw new EntityExcessException(100, exsitCount + toBeAddedNames.Count, accountKey)
                    {
                        EntityType = this.EntityType,
                        ErrorCode = ErrorCode.CampaignCountExcess,
                    };
                }
                if (toBeAddedNames.Count > 0)
                {
                    // One timestamp is shared by CreatedDate and ModifiedDate of every new
                    // campaign, while StartDate reads the clock again for each campaign.
                    var now = DateTime.Now;
                    var toBeAdded = new List<IEntity>();
                    foreach (var name in toBeAddedNames)
                    {
                        var campaign = new Campaign();
                        campaign.BelongedAccountKey = accountKey;
                        campaign.Budget = null;
                        campaign.CreatedDate = now;
                        campaign.EndDate = null;
                        campaign.ModifiedDate = now;
                        campaign.Name = name;
                        campaign.Region = string.Empty;
                        campaign.Schedule = string.Empty;
                        campaign.StartDate = DateTime.Now;
                        campaign.Status = CampaignStatus.Enabled;
                        campaign.SyncStatus = SyncStatusType.LocalNew;
                        toBeAdded.Add(campaign);
                    }
                    // Inserts within the caller's transaction and appends the returned entities to
                    // the fetched ones, so the result covers both existing and new names.
                    existCampaignTemp.AddRange(entityAccess.Add(toBeAdded, new[]
                {
                    EntityFieldNameDefine.CampaignBelongedAccountKey,
                    EntityFieldNameDefine.CampaignID,
                    EntityFieldNameDefine.CampaignName,
                    EntityFieldNameDefine.CampaignBudget,
                    EntityFieldNameDefine.CampaignRegion,
                    EntityFieldNameDefine.CampaignSchedule,
                    EntityFieldNameDefine.CampaignStartDate,
                    EntityFieldNameDefine.CampaignEndDate,
                    EntityFieldNameDefine.CampaignStatus,
                    EntityFieldNameDefine.CampaignCreatedDate,
                    EntityFieldNameDefine.CampaignModifiedDate,
                    EntityFieldNameDefine.CampaignSyncStatus
                }, token, transaction));
                }
            }
            // ToDictionary keys the result by EntityName and throws if two entities share a name.
            return existCampaignTemp.ToDictionary(p => p.EntityName);
        }

        protected override void ProcessDuplicate(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            // For each entity, GetExists finds campaigns in the same account with the same name.
            // The entity's own key is then excluded, so updating a campaign without renaming it is
            // not reported as a duplicate.
            if (entities.Count() > 0)
            {
                //campaign导入是逐个导入，这里entities中一般情况下只有一个entity
                foreach (var entity in entities)
                {
                    var campaignUploadParameter = new CampaignUploadParameter();
                    var campaign = entity as Campaign;
                    //在上传前先检查账户下是否存在与此计划相同名字的计划
                    var existCampaigns = GetExists(campaign.BelongedAccountKey, new List<IEntity> { campaign }, cancelToken, campaignUploadParameter);
                    //排他查看是否存在计划名字相同的（更新导入时会把自身key也传过来）
                    existCampaigns = existCampaigns.Where(p => p.Key != entity.Key).ToList();
                    if (existCampaigns.Count > 0)
                    {
                        entity.Errors.Add(ErrorDetailDefination.ErrorDetails[ErrorCode.CampaignNameAlreadyExists]);
                    }
                    else
                    {
                        // When no other campaign holds the name, SyncErrorCode is reset to 0 and
                        // any earlier name-exists error is removed, so running the check again
                        // clears a previous failure.
                        entity.SyncErrorCode = 0;
                        entity.Errors.Remove(ErrorDetailDefination.ErrorDetails[ErrorCode.CampaignNameAlreadyExists]);
                    }
                }
            }
        }

        protected override void ValidateExcess(IEnumerable<IEntity> entities, CancellationToken cancelToken)
        {
            // Entities are grouped by BelongedAccountKey so that the 100-campaign limit is checked
            // separately for each account.
            var dicCampaign = new Dictionary<int, List<Campaign>>();
            entities.Everyone(p =>
            {
                var campaign = p as Campaign;
                if (!dicCampaign.ContainsKey(campaign.BelongedAccountKey))
                {
                    dicCampaign.Add(campaign.BelongedAccountKey, new List<Campaign>());
                }
                dicCampaign[campaign.BelongedAccountKey].Add(campaign);
            });
            foreach (var item in dicCampaign)
            {
                // Cancellation is checked once for each account group.
                cancelToken.ThrowIfCancellationRequested();
                // The account key is passed as the parent. For example, 95 existing campaigns plus
                // 6 incoming ones gives 101, which exceeds 100 and throws EntityExcessException.
                var exsitCount = GetTotalCountByParent(item.Key);
                if (item.Value.Count + exsitCount > 100)
                {
                    throw new EntityExcessException(100, item.Value.Count + exsitCount, item.Key)
                    {
                        EntityType = this.EntityType,
                        ErrorCode = ErrorCode.CampaignCountExcess,
                    };
                }
            }
        }
    }
}
