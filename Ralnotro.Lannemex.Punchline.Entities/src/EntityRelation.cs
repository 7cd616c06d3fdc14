/*
 * Describes a fixed entity hierarchy (Account, then Campaign, then AdGroup, then Keyword and Ad)
 * through two static lookup tables and a switch. The tables give the direct children and all
 * descendants of a type, and GetParentType walks one level back up.
 */
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public static class EntityRelation
    {
        private static readonly List<EntityType> AccountSubEntityTypes = new List<EntityType> { EntityType.Campaign };
        private static readonly List<EntityType> CampaignSubEntityTypes = new List<EntityType> { EntityType.AdGroup };
        /// <summary>
        /// AdGroup is the only type with more than one direct child type.
        /// </summary>
        private static readonly List<EntityType> AdGroupSubEntityTypes = new List<EntityType> { EntityType.Keyword, EntityType.Ad };

        /// <summary>
        /// Leaf types map to empty lists, so callers get an empty list for them instead of a
        /// missing key.
        /// </summary>
        private static readonly Dictionary<EntityType, List<EntityType>> SubEntityTypes = new Dictionary<EntityType, List<EntityType>>
                {
                    { EntityType.Account, AccountSubEntityTypes },
                    { EntityType.Campaign, CampaignSubEntityTypes },
                    { EntityType.AdGroup, AdGroupSubEntityTypes },
                    { EntityType.Ad, new List<EntityType>() },
                    { EntityType.Keyword, new List<EntityType>() },
                };

        /// <summary>
        /// Written out by hand as the full descendant closure of SubEntityTypes, so the two tables
        /// must be edited together. For example, Campaign gives AdGroup, then AdGroup's own Keyword
        /// and Ad.
        /// </summary>
        private static readonly Dictionary<EntityType, List<EntityType>> AllSubEntityTypes = new Dictionary<EntityType, List<EntityType>>
            {
                {
                    EntityType.Account,
                    new List<EntityType>
                        {
                            EntityType.Campaign, EntityType.AdGroup, EntityType.Keyword, EntityType.Ad
                        }
                },
                {  EntityType.Campaign,
                   new List<EntityType> { EntityType.AdGroup, EntityType.Keyword, EntityType.Ad }
                },
                {  EntityType.AdGroup,
                   new List<EntityType> { EntityType.Keyword, EntityType.Ad }
                },
                { EntityType.Ad, new List<EntityType>() },
                { EntityType.Keyword, new List<EntityType>() },
            };

        public static List<EntityType> GetAllSubEntityTypes(EntityType entityType)
        {
            // Returns the shared static list itself, so a caller's changes show up in every later
            // call. A type not in the table, such as None, throws KeyNotFoundException.
            return AllSubEntityTypes[entityType];
        }

        public static List<EntityType> GetSubEntityTypes(EntityType entityType)
        {
            return SubEntityTypes[entityType];
        }

        public static EntityType GetParentType(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Campaign:
                    return EntityType.Account;
                case EntityType.AdGroup:
                    return EntityType.Campaign;
                case EntityType.Ad:
                case EntityType.Keyword:
                    return EntityType.AdGroup;
            }
            // Account, as the root, and any value not listed above fall through to None.
            return EntityType.None;
        }
    }
}
