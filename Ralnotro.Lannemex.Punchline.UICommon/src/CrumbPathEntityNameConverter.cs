/*
 * Picks the name to show at one level of a breadcrumb path for the bound entity.
 * CrumbPathItemEntityType fixes which level a converter instance stands for. Convert climbs from
 * the bound entity through its BelongedCampaign and BelongedAccount links to that level. An entity
 * below the level yields its ancestor's name at that level, and the entity at the level yields its
 * own name. Any other pairing, such as an entity above the level, yields an empty string. The
 * converter is one-way, and ConvertBack throws.
 */
using System;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CrumbPathEntityNameConverter:IValueConverter
    {
        /// <summary>
        /// Defaults to the account level, so an instance whose level is never set shows account
        /// names.
        /// </summary>
        private EntityType _crumbPathItemEntityType = EntityType.Account;

        public EntityType CrumbPathItemEntityType
        {
            get { return _crumbPathItemEntityType; }
            set { _crumbPathItemEntityType = value; }
        }
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or anything that is not a BaseEntityObject shows as an empty string.
            BaseEntityObject entity = value as BaseEntityObject;
            if(entity==null)
            {
                return string.Empty;
            }

            switch(this.CrumbPathItemEntityType)
            {
                case EntityType.Account:
                    // At the account level an ad group climbs two links, from ad group to campaign
                    // to account, so an ad group bound here shows its campaign's account name.
                    switch(entity.EntityType)
                    {
                        case EntityType.Account:
                            AccountObject account = entity as AccountObject;
                            return account.Name;
                        case EntityType.Campaign:
                            CampaignObject campaign = entity as CampaignObject;
                            return campaign.BelongedAccount.Name;
                        case EntityType.AdGroup:
                            AdGroupObject adGroup = entity as AdGroupObject;
                            return adGroup.BelongedCampaign.BelongedAccount.Name;
                        default:
                            return string.Empty;
                    }
                case EntityType.Campaign:
                    // At the campaign level an account has no campaign above it, so it falls to
                    // the empty-string default.
                    switch (entity.EntityType)
                    {
                        case EntityType.Campaign:
                            CampaignObject campaign = entity as CampaignObject;
                            return campaign.Name;
                        case EntityType.AdGroup:
                            AdGroupObject adGroup = entity as AdGroupObject;
                            return adGroup.BelongedCampaign.Name;
                        default:
                            return string.Empty;
                    }
                // At the ad-group level only an ad group itself gives a name; accounts and
                // campaigns give an empty string.
                case EntityType.AdGroup:
                    switch (entity.EntityType)
                    {
                        case EntityType.AdGroup:
                            AdGroupObject adGroup = entity as AdGroupObject;
                            return adGroup.Name;
                        default:
                            return string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
