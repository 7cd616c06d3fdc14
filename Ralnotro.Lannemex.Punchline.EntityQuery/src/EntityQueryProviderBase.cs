/*
 * Shared helpers for query providers: one builds the key filter that restricts rows to the
 * requested entities, the other turns a DataRow into a typed entity with small parent objects
 * attached. SetEntityValueWithParent fills the entity's own fields through EntityValueSetter. When
 * WithRelativeEntityName is set, it also creates parent objects that hold only names. It then uses
 * EnsureCampaign, EnsureAdGroup and SetParentValue to copy parent sync status, conflict status and
 * ad group price from whichever of those columns the row's table contains. Lookups in
 * EntityDataAccessCache and FieldMetadata need entries for every entity type and field name they
 * are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    internal class EntityQueryProviderBase
    {
        /// <summary>
        /// The condition uses the source type's primary field; when the target type differs, that
        /// field is swapped for the matching parent field, found through the target's ParentName
        /// and the source field's FieldName.
        /// </summary>
        protected string GetEntityKeysFielter(IEnumerable<int> entityKeys, EntityType sourceType, EntityType targetType)
        {
            var sourceFieldInfo = EntityDataAccessCache.PrimaryFields[sourceType];
            var parentName = EntityDataAccessCache.PrimaryFields[targetType].ParentName;
            if(sourceType != targetType)
            {
                sourceFieldInfo = FieldMetadata.FieldInfos[FieldMetadata.ParentFields[parentName][sourceFieldInfo.FieldName]];
            }
            // Keys are materialised once, so the count check and indexing work on one list.
            var ekeys = entityKeys.ToList();
            // One key gives "=", two or more give IN with comma-joined values; an empty sequence
            // would give "IN ()", which Query prevents by rejecting empty key lists.
            if (ekeys.Count == 1)
            {
                return string.Format("{0} = {1}", sourceFieldInfo.Name, ekeys[0]);
            }
            else
            {
                return string.Format("{0} IN ({1})", sourceFieldInfo.Name, string.Join(",", ekeys));
            }
        }
        protected IEntity SetEntityValueWithParent(DataRow dr, IEntityDistributeQuery distributeQuery, FieldInfo[] fields)
        {
            IEntity entity;
            // Account gets no parent objects; Campaign gets an Account, and AdGroup, Keyword and
            // Ad also get every parent above them; any other type throws ArgumentException.
            switch (distributeQuery.TargetType)
            {
                case EntityType.Account:
                    entity = EntityValueSetter.SetEntityValue<Account>(dr, fields, EntityDataAccessCache.EntityPropertyInfos[distributeQuery.TargetType]);
                    break;
                case EntityType.Campaign:
                    entity = EntityValueSetter.SetEntityValue<Campaign>(dr, fields, EntityDataAccessCache.EntityPropertyInfos[distributeQuery.TargetType]);
                    // These parent objects carry only a display name or name taken from the
                    // parent-name columns; a DBNull value becomes an empty string through
                    // ToString.
                    if (distributeQuery.WithRelativeEntityName)
                    {
                        ((Campaign)entity).Account = new Account() { DisplayName = dr[FieldMetadata.PARENT_PARENTACCOUNTNAME.Name].ToString() };
                    }
                    break;
                case EntityType.AdGroup:
                    entity = EntityValueSetter.SetEntityValue<AdGroup>(dr, fields, EntityDataAccessCache.EntityPropertyInfos[distributeQuery.TargetType]);
                    if (distributeQuery.WithRelativeEntityName)
                    {
                        ((AdGroup)entity).Account = new Account() { DisplayName = dr[FieldMetadata.PARENT_PARENTACCOUNTNAME.Name].ToString() };
                        ((AdGroup)entity).Campaign = new Campaign() { Name = dr[FieldMetadata.PARENT_PARENTCAMPAIGNNAME.Name].ToString() };
                    }
                    ((AdGroup)entity).Campaign = EnsureCampaign(dr, ((AdGroup)entity).Campaign);
                    // SetParentValue writes into the objects it receives without returning them,
                    // so EnsureCampaign must already have stored a Campaign on the entity when
                    // status columns exist, or the values are not kept.
                    SetParentValue(dr, ((AdGroup)entity).Campaign, null);
                    break;
                case EntityType.Keyword:
                    entity = EntityValueSetter.SetEntityValue<Keyword>(dr, fields, EntityDataAccessCache.EntityPropertyInfos[distributeQuery.TargetType]);
                    if (distributeQuery.WithRelativeEntityName)
                    {
                        ((Keyword)entity).Account = new Account() { DisplayName = dr[FieldMetadata.PARENT_PARENTACCOUNTNAME.Name].ToString() };
                        ((Keyword)entity).Campaign = new Campaign() { Name = dr[FieldMetadata.PARENT_PARENTCAMPAIGNNAME.Name].ToString() };
                        ((Keyword)entity).AdGroup = new AdGroup() { Name = dr[FieldMetadata.PARENT_PARENTADGROUPNAME.Name].ToString() };
                    }
                    ((Keyword)entity).Campaign = EnsureCampaign(dr, ((Keyword)entity).Campaign);
                    ((Keyword)entity).AdGroup = EnsureAdGroup(dr, ((Keyword)entity).AdGroup);
                    // The same order holds here: both parents are stored on the entity before
                    // SetParentValue fills them.
                    SetParentValue(dr, ((Keyword)entity).Campaign, ((Keyword)entity).AdGroup);
                    break;
                case EntityType.Ad:
                    entity = EntityValueSetter.SetEntityValue<Ad>(dr, fields, EntityDataAccessCache.EntityPropertyInfos[distributeQuery.TargetType]);
                    if (distributeQuery.WithRelativeEntityName)
                    {
                        ((Ad)entity).Account = new Account() { DisplayName = dr[FieldMetadata.PARENT_PARENTACCOUNTNAME.Name].ToString() };
                        ((Ad)entity).Campaign = new Campaign() { Name = dr[FieldMetadata.PARENT_PARENTCAMPAIGNNAME.Name].ToString() };
                        ((Ad)entity).AdGroup = new AdGroup() { Name = dr[FieldMetadata.PARENT_PARENTADGROUPNAME.Name].ToString() };
                    }
                    ((Ad)entity).Campaign = EnsureCampaign(dr, ((Ad)entity).Campaign);
                    ((Ad)entity).AdGroup = EnsureAdGroup(dr, ((Ad)entity).AdGroup);
                    SetParentValue(dr, ((Ad)entity).Campaign, ((Ad)entity).AdGroup);
                    break;
                default:
                    throw new ArgumentException(string.Format("Query.TargetType {0} invalid", distributeQuery.TargetType));
            }
            return entity;
        }

        /// <summary>
        /// A new empty Campaign is returned only when none exists and the table has a campaign sync
        /// or conflict status column; an existing Campaign, such as one carrying a name, is
        /// returned unchanged.
        /// </summary>
        private Campaign EnsureCampaign(DataRow dr, Campaign campaign)
        {
            if (campaign == null
                && (dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTCAMPAIGNSYNCSTATUS.Name)
                    || dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTCAMPAIGNCONFLICTSTATUS.Name)))
            {
                return new Campaign();
            }
            return campaign;
        }

        /// <summary>
        /// Same rule for ad groups, triggered by the ad group sync status, conflict status or price
        /// column.
        /// </summary>
        private AdGroup EnsureAdGroup(DataRow dr, AdGroup adGroup)
        {
            if (adGroup == null
                && (dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTADGROUPSYNCSTATUS.Name)
                    || dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTADGROUPCONFLICTSTATUS.Name)
                    || dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTADGROUPPRICE.Name)))
            {
                return new AdGroup();
            }
            return adGroup;
        }

        /// <summary>
        /// Each value is copied only when its column exists. Status columns are unboxed by a direct
        /// cast, so the stored value must already have the enum's underlying type. Price goes
        /// through Convert.ToDecimal and accepts any convertible number.
        /// </summary>
        private void SetParentValue(DataRow dr, Campaign campaign, AdGroup adGroup)
        {
            if (dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTCAMPAIGNSYNCSTATUS.Name))
            {
                if (campaign == null)
                {
                    campaign = new Campaign();
                }
                campaign.SyncStatus = (SyncStatusType)dr[FieldMetadata.PARENT_PARENTCAMPAIGNSYNCSTATUS.Name];
            }
            if (dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTCAMPAIGNCONFLICTSTATUS.Name))
            {
                if (campaign == null)
                {
                    campaign = new Campaign();
                }
                campaign.ConflictStatus = (ConflictStatusType)dr[FieldMetadata.PARENT_PARENTCAMPAIGNCONFLICTSTATUS.Name];
            }
            if (dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTADGROUPSYNCSTATUS.Name))
            {
                if (adGroup == null)
                {
                    adGroup = new AdGroup();
                }
                adGroup.SyncStatus = (SyncStatusType)dr[FieldMetadata.PARENT_PARENTADGROUPSYNCSTATUS.Name];
            }
            if (dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTADGROUPCONFLICTSTATUS.Name))
            {
                if (adGroup == null)
                {
                    adGroup = new AdGroup();
                }
                adGroup.ConflictStatus = (ConflictStatusType)dr[FieldMetadata.PARENT_PARENTADGROUPCONFLICTSTATUS.Name];
            }
            if (dr.Table.Columns.Contains(FieldMetadata.PARENT_PARENTADGROUPPRICE.Name))
            {
                if (adGroup == null)
                {
                    adGroup = new AdGroup();
                }
                adGroup.Price = Convert.ToDecimal(dr[FieldMetadata.PARENT_PARENTADGROUPPRICE.Name]);
            }
        }
    }
}
