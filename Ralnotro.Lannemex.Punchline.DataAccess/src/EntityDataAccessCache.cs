/*
 * Builds static lookup tables for five entity kinds, keyed by EntityType: a name string, the
 * primary key field from FieldMetadata, a map from property name to PropertyInfo for each entity
 * class, and the statistic names each kind reports. Initialize fills all four dictionaries once,
 * under a lock with a double-checked flag, and sets the flag last. Until then every public table
 * property throws InvalidOperationException, so Initialize must run before any read. The getters
 * return the live shared dictionaries, not copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Common;
using System.Reflection;
using Ralnotro.Lannemex.Punchline.Metadata;
using FieldInfo = Ralnotro.Lannemex.Punchline.Metadata.FieldInfo;

namespace Ralnotro.Lannemex.Punchline.DataAccess
{
    /// <summary>
    /// All state is static, so calling Initialize on any instance fills the same tables for every
    /// caller.
    /// </summary>
    public class EntityDataAccessCache : IInitializer
    {
        #region 公共静态只读属性
        /// <summary>
        /// Gives each kind its name, for example EntityType.AdGroup maps to "AdGroup".
        /// </summary>
        public static Dictionary<EntityType, string> EntityTypeNames
        {
            get
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("EntityDataAccessCache尚未初始化，请调用EntityDataAccessCache.Initiailize()方法初始化。");
                }

                return entityTypeNames;
            }
        }

        /// <summary>
        /// The FieldInfo here is the Punchline metadata type chosen by the alias above, not
        /// System.Reflection.FieldInfo, even though System.Reflection is also imported.
        /// </summary>
        public static Dictionary<EntityType, FieldInfo> PrimaryFields
        {
            get
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("EntityDataAccessCache尚未初始化，请调用EntityDataAccessCache.Initiailize()方法初始化。");
                }

                return primaryFields;
            }
        }

        /// <summary>
        /// The inner dictionary is keyed by property name with the default string comparer, so
        /// lookups are case-sensitive.
        /// </summary>
        public static Dictionary<EntityType, Dictionary<string, PropertyInfo>> EntityPropertyInfos
        {
            get
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("EntityDataAccessCache尚未初始化，请调用EntityDataAccessCache.Initiailize()方法初始化。");
                }

                return entityPropertyInfos;
            }
        }

        /// <summary>
        /// Keyword and Ad are present with empty lists, so a lookup by either kind succeeds and
        /// yields no names rather than throwing KeyNotFoundException.
        /// </summary>
        public static Dictionary<EntityType, List<string>> EntityStatistics
        {
            get
            {
                if (!IsInitialized)
                {
                    throw new InvalidOperationException("EntityDataAccessCache尚未初始化，请调用EntityDataAccessCache.Initiailize()方法初始化。");
                }

                return entityStatistics;
            }
        }

        public static bool IsInitialized
        {
            get { return EntityDataAccessCache.isInitialized; }
        }
        #endregion
        #region IInitializer 成员

        private static readonly Dictionary<EntityType, string> entityTypeNames = new Dictionary<EntityType, string>();
        private static readonly Dictionary<EntityType, FieldInfo> primaryFields = new Dictionary<EntityType, FieldInfo>();
        private static readonly Dictionary<EntityType, Dictionary<string, PropertyInfo>> entityPropertyInfos = new Dictionary<EntityType, Dictionary<string, PropertyInfo>>();
        private static readonly Dictionary<EntityType, List<string>> entityStatistics = new Dictionary<EntityType, List<string>>();

        private static readonly object objLock = new object();
        /// <summary>
        /// Set to true only after all four tables are filled, and nothing resets it, so the tables
        /// are built at most once.
        /// </summary>
        private static bool isInitialized = false;

        public void Initialize()
        {
            // This unlocked check lets calls after the first return without taking the lock.
            if (!isInitialized)
            {
                lock (objLock)
                {
                    // A thread that waited on the lock while another initialized sees the flag
                    // here and skips the Adds, which would otherwise throw ArgumentException for
                    // duplicate keys.
                    if (!isInitialized)
                    {
                        entityTypeNames.Add(EntityType.Account, "Account");
                        entityTypeNames.Add(EntityType.Campaign, "Campaign");
                        entityTypeNames.Add(EntityType.AdGroup, "AdGroup");
                        entityTypeNames.Add(EntityType.Ad, "Ad");
                        entityTypeNames.Add(EntityType.Keyword, "Keyword");

                        primaryFields.Add(EntityType.Account, FieldMetadata.ACCOUNTKEY);
                        primaryFields.Add(EntityType.Campaign, FieldMetadata.CAMPAIGNKEY);
                        primaryFields.Add(EntityType.AdGroup, FieldMetadata.ADGROUPKEY);
                        primaryFields.Add(EntityType.Ad, FieldMetadata.ADKEY);
                        primaryFields.Add(EntityType.Keyword, FieldMetadata.KEYWORDKEY);

                        // Public and Instance leave out static and non-public properties, while
                        // public properties inherited from base classes are still included.
                        entityPropertyInfos.Add(EntityType.Account, typeof(Account).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => p.Name));
                        entityPropertyInfos.Add(EntityType.Campaign, typeof(Campaign).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => p.Name));
                        entityPropertyInfos.Add(EntityType.AdGroup, typeof(AdGroup).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => p.Name));
                        entityPropertyInfos.Add(EntityType.Ad, typeof(Ad).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => p.Name));
                        entityPropertyInfos.Add(EntityType.Keyword, typeof(Keyword).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => p.Name));

                        // The lists narrow by level: Account names total, enabled and disabled
                        // counts for all four child kinds (12 names), Campaign for three (9), and
                        // AdGroup for two (6).
                        entityStatistics.Add(EntityType.Account, new List<string>
                            {
                                "CampaignCount",
                                "AdGroupCount",
                                "KeywordCount",
                                "AdCount",
                                "EnabledCampaignCount",
                                "EnabledAdGroupCount",
                                "EnabledKeywordCount",
                                "EnabledAdCount",
                                "DisabledCampaignCount",
                                "DisabledAdGroupCount",
                                "DisabledKeywordCount",
                                "DisabledAdCount",

                            });
                        entityStatistics.Add(EntityType.Campaign, new List<string>
                            {
                                "AdGroupCount",
                                "KeywordCount",
                                "AdCount",
                                "EnabledAdGroupCount",
                                "EnabledKeywordCount",
                                "EnabledAdCount",
                                "DisabledAdGroupCount",
                                "DisabledKeywordCount",
                                "DisabledAdCount"
                            });
                        entityStatistics.Add(EntityType.AdGroup, new List<string>
                            {
                                "KeywordCount",
                                "AdCount",
                                "EnabledKeywordCount",
                                "EnabledAdCount",
                                "DisabledKeywordCount",
                                "DisabledAdCount"
                            });
                        entityStatistics.Add(EntityType.Keyword, new List<string>());
                        entityStatistics.Add(EntityType.Ad, new List<string>());

                        // If any Add above throws, the flag stays false and the entries already
                        // added remain, so a later call would fail with duplicate keys.
                        isInitialized = true;
                    }
                }
            }
        }

        #endregion
    }
}
