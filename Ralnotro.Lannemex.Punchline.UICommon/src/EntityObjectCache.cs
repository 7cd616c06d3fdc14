/*
 * Keeps one UI wrapper object per entity, by entity type and integer Key, in five static
 * dictionaries shared across the process. ConvertFrom turns an entity into its wrapper: the first
 * time a key is seen it creates and stores the wrapper, and afterwards it refreshes the stored
 * wrapper from the new entity, so repeated loads return the same instance. The Get methods look
 * wrappers up without creating them. The Remove methods detach a wrapper from its parent's child
 * collection and drop it from the cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class EntityObjectCache
    {
        #region 属性

        /// <summary>
        /// One dictionary per type, so the same Key value used by an account and by a campaign
        /// refers to two separate entries.
        /// </summary>
        private static readonly Dictionary<int, AccountObject> Accounts = new Dictionary<int, AccountObject>();
        private static readonly Dictionary<int, CampaignObject> Campaigns = new Dictionary<int, CampaignObject>();
        private static readonly Dictionary<int, AdGroupObject> AdGroups = new Dictionary<int, AdGroupObject>();
        private static readonly Dictionary<int, KeywordObject> Keywords = new Dictionary<int, KeywordObject>();
        private static readonly Dictionary<int, AdObject> Ads = new Dictionary<int, AdObject>();

        #endregion

        #region 方法

        /// <summary>
        /// Dispatches on EntityType and casts with as to the matching overload; an EntityType
        /// outside the five listed throws InvalidOperationException rather than returning null.
        /// </summary>
        public static BaseEntityObject ConvertFrom(EntityBase entityBase)
        {
            switch(entityBase.EntityType)
            {
                case EntityType.Account:
                    return ConvertFrom(entityBase as Account);
                case EntityType.Campaign:
                    return ConvertFrom(entityBase as Campaign);
                case EntityType.AdGroup:
                    return ConvertFrom(entityBase as AdGroup);
                case EntityType.Keyword:
                    return ConvertFrom(entityBase as Keyword);
                case EntityType.Ad:
                    return ConvertFrom(entityBase as Ad);
                default:
                    throw new InvalidOperationException("不支持的类型！");
            }
        }

        public static AccountObject ConvertFrom(Account account)
        {
            AccountObject ao;
            // The first sighting of a key creates the wrapper and assigns the entity. Later calls
            // keep the cached wrapper and restore its AccountEntity from the incoming account.
            // Example: two loads of an account with Key 3 return the same AccountObject, the
            // second one after Restore.
            if (!Accounts.TryGetValue(account.Key, out ao))
            {
                ao = new AccountObject();
                ao.Entity = account;
                Accounts[account.Key] = ao;
            }
            else
            {
                ao.AccountEntity.Restore(account);
            }
            return ao;
        }

        public static CampaignObject ConvertFrom(Campaign campaign)
        {
            CampaignObject co;
            // Same create-or-restore rule as accounts, keyed by the campaign's Key.
            if (!Campaigns.TryGetValue(campaign.Key, out co))
            {
                co = new CampaignObject();
                co.Entity = campaign;
                Campaigns[campaign.Key] = co;
            }
            else
            {
                co.CampaignEntity.Restore(campaign);
            }
            return co;
        }

        public static AdGroupObject ConvertFrom(AdGroup adGroup)
        {
            AdGroupObject ago;
            // Same create-or-restore rule, keyed by the ad group's Key.
            if (!AdGroups.TryGetValue(adGroup.Key, out ago))
            {
                ago = new AdGroupObject();
                ago.Entity = adGroup;
                AdGroups[adGroup.Key] = ago;
            }
            else
            {
                ago.AdGroupEntity.Restore(adGroup);
            }
            return ago;
        }

        public static KeywordObject ConvertFrom(Keyword keyword)
        {
            KeywordObject ko;
            // Same create-or-restore rule, keyed by the keyword's Key.
            if (!Keywords.TryGetValue(keyword.Key, out ko))
            {
                ko = new KeywordObject();
                ko.Entity = keyword;
                Keywords[keyword.Key] = ko;
            }
            else
            {
                ko.KeywordEntity.Restore(keyword);
            }
            return ko;
        }

        public static AdObject ConvertFrom(Ad ad)
        {
            AdObject ao;
            // Same create-or-restore rule, keyed by the ad's Key.
            if (!Ads.TryGetValue(ad.Key, out ao))
            {
                ao = new AdObject();
                ao.Entity = ad;
                Ads[ad.Key] = ao;
            }
            else
            {
                ao.AdEntity.Restore(ad);
            }
            return ao;
        }

        public static AccountObject GetAccountObject(int key)
        {
            AccountObject ao = null;
            // TryGetValue leaves the out value null for an unknown key, so the method returns null
            // rather than throwing and never creates a wrapper.
            Accounts.TryGetValue(key, out ao);
            return ao;
        }

        public static CampaignObject GetCampaignObject(int key)
        {
            CampaignObject co = null;
            Campaigns.TryGetValue(key, out co);
            return co;
        }

        public static AdGroupObject GetAdGroupObject(int key)
        {
            AdGroupObject ago = null;
            AdGroups.TryGetValue(key, out ago);
            return ago;
        }

        public static KeywordObject GetKeywordObject(int key)
        {
            KeywordObject ko = null;
            Keywords.TryGetValue(key, out ko);
            return ko;
        }

        public static AdObject GetAdObject(int key)
        {
            AdObject ao = null;
            Ads.TryGetValue(key, out ao);
            return ao;
        }

        /// <summary>
        /// Unlike ConvertFrom, an unhandled type here only writes a debug message and removes
        /// nothing.
        /// </summary>
        public static void Remove(EntityType entityType, int key)
        {
            switch(entityType)
            {
                case EntityType.Account:
                    RemoveAccount(key);
                    break;
                case EntityType.Campaign:
                    RemoveCampaign(key);
                    break;
                case EntityType.AdGroup:
                    RemoveAdGroup(key);
                    break;
                case EntityType.Keyword:
                    RemoveKeyword(key);
                    break;
                case EntityType.Ad:
                    RemoveAd(key);
                    break;
                default:
                    Debug.Write("未处理的类型!");
                    break;
            }
        }

        public static void RemoveAccount(int key)
        {
            AccountObject ao;
            // The parent collection is touched only when the key is cached; the dictionary removal
            // that follows is harmless for an unknown key, since Dictionary.Remove just returns
            // false.
            if (Accounts.TryGetValue(key, out ao))
            {
                // Accounts are listed under the root object in CurrentContext rather than under a
                // parent wrapper, so that is where they are detached.
                CurrentContext.CurrentRootObject.Accounts.Remove(ao);
            }
            Accounts.Remove(key);
        }

        public static void RemoveCampaign(int key)
        {
            CampaignObject co;
            if (Campaigns.TryGetValue(key, out co))
            {
                // The wrapper has to be fetched before the key is dropped, because the parent link
                // is reached through it; dropping the key first would leave the campaign in its
                // account's children.
                co.BelongedAccount.ChildEntityObjects.Remove(co);
            }
            Campaigns.Remove(key);
        }

        public static void RemoveAdGroup(int key)
        {
            AdGroupObject ago;
            if (AdGroups.TryGetValue(key, out ago))
            {
                ago.BelongedCampaign.ChildEntityObjects.Remove(ago);
            }
            AdGroups.Remove(key);
        }

        public static void RemoveKeyword(int key)
        {
            KeywordObject ko;
            if (Keywords.TryGetValue(key, out ko))
            {
                // Keywords and ads sit in separate child collections of their ad group,
                // ChildKeywordObjects and ChildAdObjects.
                ko.BelongedAdGroup.ChildKeywordObjects.Remove(ko);
            }
            Keywords.Remove(key);
        }

        public static void RemoveAd(int key)
        {
            AdObject ao;
            if (Ads.TryGetValue(key, out ao))
            {
                ao.BelongedAdGroup.ChildAdObjects.Remove(ao);
            }
            Ads.Remove(key);
        }

        /// <summary>
        /// Empties the campaign, ad group, keyword and ad dictionaries without touching any parent
        /// collections, so wrappers still listed under a parent stay there.
        /// </summary>
        public static void Clear()
        {
            Campaigns.Clear();
            AdGroups.Clear();
            Keywords.Clear();
            Ads.Clear();
        }

        #endregion
    }
}
