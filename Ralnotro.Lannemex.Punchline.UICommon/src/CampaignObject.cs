/*
 * Wraps a Campaign entity between an account and its ad groups. It recomputes HasChildrenChanges
 * whenever the ad-group collection changes or an ad group asks it to. It forwards its own
 * sync-status and flag changes to the owning account's RefreshHasChildrenChanges. Setting
 * BelongedAccount refreshes both the new account and this campaign's own flag.
 */
using System.Collections.Specialized;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CampaignObject : BaseEntityObject, IParentAccount
    {
        #region constructor 
        public CampaignObject()
        {
            // Hooked in the constructor so every later collection change, including the first add,
            // updates the flag.
            this._childEntityObjects.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(_childEntityObjects_CollectionChanged);
        }
        #endregion
        #region 对象模型
        private readonly AdGroupObjectMuster _childEntityObjects = new AdGroupObjectMuster();
        public AdGroupObjectMuster ChildEntityObjects
        {
            get { return this._childEntityObjects; }
        }
        
        #endregion
        #region property
        public Campaign CampaignEntity
        {
            get
            {
                return this.Entity as Campaign;
            }
        }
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
                    this.NotifySyncStatusChanged();
                    this.RefreshHasChildrenChanges();
                }
            }
        }

        #endregion
        #region property change notification
        public override void RefreshHasChildrenChanges()
        {
            // For example, take three ad groups: two are UpToDate with no changes, and one is
            // UpToDate but has a modified keyword below it. The result is true, reached through
            // that group's HasChildrenChanges.
            base.HasChildrenChanges = ChildEntityObjects.Any(p => p.Entity.SyncStatus != SyncStatusType.UpToDate || p.HasChildrenChanges);
        }

        protected override void NotifySyncStatusChanged()
        {
            base.NotifySyncStatusChanged();
            // Skipped for a campaign that is not attached to an account.
            if (_belongedAccount != null)
                this._belongedAccount.RefreshHasChildrenChanges();
        }

        protected override void OnHasChildrenChangesChanged()
        {
            base.OnHasChildrenChangesChanged();
            // This forwarding is what lets a keyword edit climb from ad group to campaign to
            // account.
            if (_belongedAccount != null)
                this._belongedAccount.RefreshHasChildrenChanges();
        }
        #endregion

        #region 事件监听 
        #region childobjectChange
        void _childEntityObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RefreshHasChildrenChanges();
        }
        #endregion
        #endregion
    }
}
