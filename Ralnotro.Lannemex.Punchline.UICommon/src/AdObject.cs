/*
 * Wraps an Ad entity as a leaf under an ad group, with links to its account, campaign and ad
 * group. Only the ad-group link feeds the change chain. Setting that link, a sync-status change or
 * a flag change makes the group recompute its HasChildrenChanges. The account and campaign links
 * only raise PropertyChanged.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdObject : BaseEntityObject, IParentAccount, IParentCampaign, IParentAdGroup
    {
        #region entity相关的property
        public Ad AdEntity
        {
            get
            {
                return this.Entity as Ad;
            }
        }
        #endregion
        #region friend property

        /// <summary>
        /// 所属的Account
        /// </summary>
        private AccountObject _belongedAccount;

        public AccountObject BelongedAccount
        {
            get { return this._belongedAccount; }
            set
            {
                if (this._belongedAccount != value)
                {
                    this._belongedAccount = value;
                    OnPropertyChanged("BelongedAccount");
                }
            }
        }

        /// <summary>
        /// 所属的Campaign
        /// </summary>
        private CampaignObject _belongedCampaign;

        public CampaignObject BelongedCampaign
        {
            get { return this._belongedCampaign; }
            set
            {
                if (this._belongedCampaign != value)
                {
                    this._belongedCampaign = value;
                    OnPropertyChanged("BelongedCampaign");
                }
            }
        }

        /// <summary>
        /// 所属的AdGroup
        /// </summary>
        private AdGroupObject _belongedAdGroup;

        public AdGroupObject BelongedAdGroup
        {
            get { return this._belongedAdGroup; }
            set
            {
                if (this._belongedAdGroup != value)
                {
                    this._belongedAdGroup = value;
                    OnPropertyChanged("BelongedAdGroup");
                    // Runs after the assignment so the newly set group is the one told to
                    // recompute.
                    this.NotifySyncStatusChanged();
                    this.RefreshHasChildrenChanges();
                }
            }
        }
        #endregion
        public override void RefreshHasChildrenChanges()
        {
            // An ad has no children here, so the flag is always cleared, and the parent group
            // judges this ad by its own SyncStatus instead.
            base.HasChildrenChanges = false;
        }
        protected override void NotifySyncStatusChanged()
        {
            base.NotifySyncStatusChanged();
            // A detached ad skips the upward refresh, and once attached, its sync status decides
            // part of the group's flag.
            if (_belongedAdGroup != null)
                this._belongedAdGroup.RefreshHasChildrenChanges();
        }

        protected override void OnHasChildrenChangesChanged()
        {
            base.OnHasChildrenChangesChanged();
            // Sends flag changes to the group along the same path as status changes.
            if (_belongedAdGroup != null)
                this._belongedAdGroup.RefreshHasChildrenChanges();
        }
    }
}
