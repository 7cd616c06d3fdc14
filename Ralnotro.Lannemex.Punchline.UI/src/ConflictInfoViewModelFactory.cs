/*
 * Picks the conflict view model subclass that matches the wrapped entity's type, so each row gets
 * the right field flags and resolve call. Types other than Campaign, AdGroup, Keyword and Ad write
 * a debug line and return null, so callers have to handle a null result.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.Entities;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class ConflictInfoViewModelFactory
    {
        public static ConflictInfoViewModel GetConflictInfoViewModel(BaseEntityObject baseEntityObject)
        {
            switch (baseEntityObject.Entity.EntityType)
            {
                case EntityType.Campaign:
                    return new CampaignConflictInfoViewModel(baseEntityObject);
                case EntityType.AdGroup:
                    return new AdGroupConflictInfoViewModel(baseEntityObject);
                case EntityType.Keyword:
                    return new KeywordConflictInfoViewModel(baseEntityObject);
                case EntityType.Ad:
                    return new AdConflictInfoViewModel(baseEntityObject);
                default:
                    Debug.WriteLine("未处理的类型!");
                    return null;
            }
        }
    }
}
