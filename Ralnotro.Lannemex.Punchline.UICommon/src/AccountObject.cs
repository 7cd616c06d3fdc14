/*
 * Wraps an Account entity as the node above its campaigns and keeps its HasChildrenChanges flag
 * current. Any change to the campaign collection triggers a recompute. A campaign also calls this
 * account's RefreshHasChildrenChanges when its own sync status or change flag moves, so changes
 * from deeper levels reach the account. AccountObject itself forwards nothing further up.
 */
using System.Collections.Specialized;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AccountObject : BaseEntityObject
    {
        #region constructor 
        public AccountObject()
        {
            // Subscribing in the constructor means that even the first campaign added re-evaluates
            // the flag.
            this._childEntityObjects.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(_childEntityObjects_CollectionChanged);
        }
        #endregion
        #region 对象模型
        private readonly CampaignObjectMuster _childEntityObjects = new CampaignObjectMuster();
        public CampaignObjectMuster ChildEntityObjects
        {
            get { return this._childEntityObjects; }
        }
        
        #endregion
        #region property
        public Account AccountEntity
        {
            get
            {
                return this.Entity as Account;
            }
        }

        #endregion
        #region property change notification
        public override void RefreshHasChildrenChanges()
        {
            // The flag is true when any campaign is not UpToDate or reports changes below it, and
            // false when there are no campaigns.
            base.HasChildrenChanges = ChildEntityObjects.Any(p => p.Entity.SyncStatus != SyncStatusType.UpToDate || p.HasChildrenChanges);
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
