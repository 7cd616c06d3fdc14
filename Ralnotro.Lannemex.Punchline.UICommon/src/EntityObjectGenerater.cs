/*
 * Builds the UI wrapper object that matches an entity's type and stores the entity in the
 * wrapper's Entity property, so the wrapper subscribes to the entity's changes. Generate
 * dispatches on EntityType to one of the typed helpers. A null input returns null, and a type with
 * no case writes a debug message and returns null.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class EntityObjectGenerater
    {
        public static BaseEntityObject Generate(EntityBase entityBase)
        {
            if (null == entityBase)
            {
                return null;
            }

            // Each case casts with as, so an entity whose class doesn't match its EntityType
            // produces a wrapper with a null Entity.
            switch (entityBase.EntityType)
            {
                case EntityType.Account:
                    return GenerateAccountObject(entityBase as Account);
                case EntityType.Campaign:
                    return GenerateCampaignObject(entityBase as Campaign);
                case EntityType.AdGroup:
                    return GenerateAdGroupObject(entityBase as AdGroup);
                case EntityType.Keyword:
                    return GenerateKeywordObject(entityBase as Keyword);
                case EntityType.Ad:
                    return GenerateAdObject(entityBase as Ad);
            }

            System.Diagnostics.Debug.WriteLine("未处理的类型!");
            return null;
        }

        public static AccountObject GenerateAccountObject(Account account)
        {
            return new AccountObject() { Entity = account };
        }

        public static CampaignObject GenerateCampaignObject(Campaign campaign)
        {
            return new CampaignObject() { Entity = campaign };
        }

        public static AdGroupObject GenerateAdGroupObject(AdGroup adGroup)
        {
            return new AdGroupObject() { Entity = adGroup };
        }

        public static KeywordObject GenerateKeywordObject(Keyword keyword)
        {
            return new KeywordObject() { Entity = keyword };
        }

        public static AdObject GenerateAdObject(Ad ad)
        {
            return new AdObject() { Entity = ad };
        }
    }
}
