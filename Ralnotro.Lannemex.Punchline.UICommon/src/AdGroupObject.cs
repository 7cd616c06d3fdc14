/*
 * Wraps an AdGroup entity between a campaign and its keywords and ads, and holds links to its
 * owning campaign and account. A change flag flows upward. Keywords and ads call this group's
 * RefreshHasChildrenChanges when their status or flag changes, and edits to either child
 * collection do the same. This group in turn asks its campaign to recompute. Reassigning
 * BelongedCampaign refreshes the new campaign and this group's own flag, so both agree after a
 * move.
 */
using System.Collections.Specialized;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdGroupObject : BaseEntityObject, IParentCampaign, IParentAccount
    {
        #region constructor 
        public AdGroupObject()
        {
            // Both collections are watched, so adding or removing either kind of child recomputes
            // HasChildrenChanges at once.
            this._childKeywordObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(_childKeywordObjects_CollectionChanged);
            this._childAdObjects.CollectionChanged += new NotifyCollectionChangedEventHandler(_childAdObjects_CollectionChanged);
        }
        #endregion
        #region friend property

        private CampaignObject _belongedCampaign;
        /// <summary>
        /// 所属的Campaign
        /// </summary>
        public CampaignObject BelongedCampaign
        {
            get { return this._belongedCampaign; }
            set
            {
                if (this._belongedCampaign != value)
                {
                    this._belongedCampaign = value;
                    this.OnPropertyChanged("BelongedCampaign");
                    // NotifySyncStatusChanged refreshes only the campaign now stored in the field,
                    // which is why it runs after the assignment.
                    this.NotifySyncStatusChanged();
                    this.RefreshHasChildrenChanges();
                }
            }
        }
        #endregion
        #region 对象模型
        private readonly KeywordObjectMuster _childKeywordObjects = new KeywordObjectMuster();

        private readonly AdObjectMuster _childAdObjects = new AdObjectMuster();

        #endregion
        #region property
        public AdGroup AdGroupEntity
        {
            get
            {
                return this.Entity as AdGroup;
            }
        }
        private AccountObject _belongedAccount;
        /// <summary>
        /// 所属的Account
        /// </summary>
        public AccountObject BelongedAccount
        {
            get { return this._belongedAccount; }
            set
            {
                // Unlike BelongedCampaign, reassigning the account triggers no flag recompute and
                // only raises PropertyChanged.
                if (this._belongedAccount != value)
                {
                    this._belongedAccount = value;
                    OnPropertyChanged("BelongedAccount");
                }
            }
        }
        /// <summary>
        /// 所属的关键词
        /// </summary>
        public KeywordObjectMuster ChildKeywordObjects
        {
            get { return this._childKeywordObjects; }
        }
        /// <summary>
        /// 所属的创意
        /// </summary>
        public AdObjectMuster ChildAdObjects
        {
            get { return this._childAdObjects; }
        }
        #endregion

        #region method override

        public override void RefreshHasChildrenChanges()
        {
            // For example, if every keyword is UpToDate and has no changes, one ad with any other
            // SyncStatus makes the result true. With no children at all the result is false.
            base.HasChildrenChanges = ChildKeywordObjects.Any(p => p.Entity.SyncStatus != SyncStatusType.UpToDate || p.HasChildrenChanges)
                || ChildAdObjects.Any(p => p.Entity.SyncStatus != SyncStatusType.UpToDate || p.HasChildrenChanges);
        }
        protected override void NotifySyncStatusChanged()
        {
            base.NotifySyncStatusChanged();
            // The field is null while the group is detached, and this check lets a standalone
            // group raise notifications without a campaign.
            if (_belongedCampaign != null)
                this._belongedCampaign.RefreshHasChildrenChanges();
        }

        protected override void OnHasChildrenChangesChanged()
        {
            // Lets a flag change here reach the campaign, which can pass it on to its account
            // through the same override there.
            base.OnHasChildrenChangesChanged();
            if (_belongedCampaign != null)
                this._belongedCampaign.RefreshHasChildrenChanges();
        }
        #endregion
        #region 事件监听 
        #region childobjectChange

        void _childAdObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RefreshHasChildrenChanges();
        }

        void _childKeywordObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RefreshHasChildrenChanges();
        }
        #endregion
        #endregion

    }
}
