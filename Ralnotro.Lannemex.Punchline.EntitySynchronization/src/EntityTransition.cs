/*
 * Makes a local entity take over the identity of a matching reference entity of the same type.
 * ReferenceChange first marks the entity as free of conflict and freshly synced. It then copies
 * the key, the parent keys and IDs, and the created date from the reference. Account also takes
 * the login name, password and authorization flag.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System;

namespace Ralnotro.Lannemex.Punchline.EntitySynchronization
{
    public static class EntityTransition
    {
        /// <summary>
        /// reference must not be null, since its EntityType is read first. Fields not named in the
        /// switch keep the entity's own values.
        /// </summary>
        public static void ReferenceChange(this IEntity entity, IEntity reference)
        {
            // A type mismatch is ignored silently, and nothing on entity changes.
            if (entity.EntityType != reference.EntityType)
            {
                return;
            }

            // These stamps are set before the switch, so an unsupported type still has them
            // changed when the default case throws. SyncDate holds local DateTime ticks as a long,
            // while ModifiedDate holds the DateTime itself.
            entity.ConflictStatus = ConflictStatusType.None;
            entity.SyncDate = DateTime.Now.Ticks;

            entity.ModifiedDate = DateTime.Now;
           

            switch (entity.EntityType)
            {
                case EntityType.Account:
                    // The as casts give null if the object is not of the class its EntityType
                    // names, and the next assignment would then throw NullReferenceException.
                    Account account = entity as Account;
                    Account referenceAccount = reference as Account;
                    account.Key = referenceAccount.Key;
                    account.LoginName = referenceAccount.LoginName;
                    account.Password = referenceAccount.Password;
                    account.CreatedDate = referenceAccount.CreatedDate;
                    account.IsAuthorized = referenceAccount.IsAuthorized;
                    break;
                case EntityType.Campaign:
                    Campaign campaign = entity as Campaign;
                    Campaign referenceCampaign = reference as Campaign;
                    campaign.Key = referenceCampaign.Key;
                    campaign.BelongedAccountKey = referenceCampaign.BelongedAccountKey;
                    campaign.CreatedDate = referenceCampaign.CreatedDate;
                    break;
                case EntityType.AdGroup:
                    AdGroup adGroup = entity as AdGroup;
                    AdGroup referenceAdGroup = reference as AdGroup;
                    adGroup.Key = referenceAdGroup.Key;
                    adGroup.BelongedAccountKey = referenceAdGroup.BelongedAccountKey;
                    adGroup.BelongedCampaignKey = referenceAdGroup.BelongedCampaignKey;
                    adGroup.BelongedCampaignID = referenceAdGroup.BelongedCampaignID;
                    adGroup.CreatedDate = referenceAdGroup.CreatedDate;
                    break;
                case EntityType.Ad:
                    Ad ad = entity as Ad;
                    Ad referenceAd = reference as Ad;
                    ad.Key = referenceAd.Key;
                    ad.BelongedAccountKey = referenceAd.BelongedAccountKey;
                    ad.BelongedCampaignKey = referenceAd.BelongedCampaignKey;
                    ad.BelongedCampaignID = referenceAd.BelongedCampaignID;
                    ad.BelongedAdGroupKey = referenceAd.BelongedAdGroupKey;
                    ad.BelongedAdGroupID = referenceAd.BelongedAdGroupID;
                    ad.CreatedDate = referenceAd.CreatedDate;
                    break;
                case EntityType.Keyword:
                    Keyword keyword = entity as Keyword;
                    Keyword referenceKeyword = reference as Keyword;
                    keyword.Key = referenceKeyword.Key;
                    keyword.BelongedAccountKey = referenceKeyword.BelongedAccountKey;
                    keyword.BelongedCampaignKey = referenceKeyword.BelongedCampaignKey;
                    keyword.BelongedCampaignID = referenceKeyword.BelongedCampaignID;
                    keyword.BelongedAdGroupKey = referenceKeyword.BelongedAdGroupKey;
                    keyword.BelongedAdGroupID = referenceKeyword.BelongedAdGroupID;
                    keyword.CreatedDate = referenceKeyword.CreatedDate;
                    break;
                // Any EntityType outside the five handled above ends in NotSupportedException
                // carrying the type's name.
                default:
                    throw new NotSupportedException(string.Format("Entity type {0} is not supported", entity.EntityType));
            }
        }
    }
}
