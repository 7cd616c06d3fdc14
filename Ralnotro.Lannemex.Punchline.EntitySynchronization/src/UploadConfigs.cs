/*
 * Sets how many items of each entity type go into one upload batch for each kind of change. Each
 * entity type has its own table keyed by New, Update and Delete. EntityTypeConfigs links the five
 * types Account, Campaign, AdGroup, Ad and Keyword to those tables, and GetBatchSize looks up the
 * size in both levels. A size of 1 means items of that kind are handled one per batch.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public class UploadConfigs
    {
        public static readonly Dictionary<OperationActionType, Int32> AccountConfigs =
            new Dictionary<OperationActionType, Int32>()
        {
            {OperationActionType.New, 1},
            {OperationActionType.Update, 1},
            {OperationActionType.Delete, 1},
        };

        public static readonly Dictionary<OperationActionType, Int32> CampaignConfigs =
            new Dictionary<OperationActionType, Int32>()
        {
            {OperationActionType.New, 1},
            {OperationActionType.Update, 1},
            {OperationActionType.Delete, 1},
        };
        /// <summary>
        /// Ad group creations are batched up to 500 at a time; updates and deletes go one at a
        /// time.
        /// </summary>
        public static readonly Dictionary<OperationActionType, Int32> AdGroupConfigs =
            new Dictionary<OperationActionType, Int32>()
        {
            {OperationActionType.New, 500},
            {OperationActionType.Update, 1},
            {OperationActionType.Delete, 1},
        };
        /// <summary>
        /// Only ad deletions are batched, up to 500 at a time.
        /// </summary>
        public static readonly Dictionary<OperationActionType, Int32> AdConfigs =
            new Dictionary<OperationActionType, Int32>()
        {
            {OperationActionType.New, 1},
            {OperationActionType.Update, 1},
            {OperationActionType.Delete, 500},
        };
        /// <summary>
        /// Keywords are batched by 500 for both creation and deletion; updates go singly.
        /// </summary>
        public static readonly Dictionary<OperationActionType, Int32> KeywordConfigs =
            new Dictionary<OperationActionType, Int32>()
        {
            {OperationActionType.New, 500},
            {OperationActionType.Update, 1},
            {OperationActionType.Delete, 500},
        };

        /// <summary>
        /// This field is not readonly, so the whole mapping can be reassigned at run time.
        /// </summary>
        public static Dictionary<EntityType, Dictionary<OperationActionType, Int32>> EntityTypeConfigs =
            new Dictionary<EntityType, Dictionary<OperationActionType, Int32>>()
            {
                {EntityType.Account,AccountConfigs},
                {EntityType.Campaign,CampaignConfigs},
                {EntityType.AdGroup,AdGroupConfigs},
                {EntityType.Ad,AdConfigs},
                {EntityType.Keyword,KeywordConfigs}
            };

        /// <summary>
        /// Either lookup throws KeyNotFoundException for an entity type not among the five or an
        /// action type missing from its table. For example, (Keyword, Delete) gives 500 and
        /// (Campaign, New) gives 1.
        /// </summary>
        public static int GetBatchSize(EntityType entityType, OperationActionType actionType)
        {
            return EntityTypeConfigs[entityType][actionType];
        }


    }
}
