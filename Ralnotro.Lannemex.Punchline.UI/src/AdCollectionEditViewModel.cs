/*
 * Edits a batch of ads as one collection, using the same assign, confirm and cancel flow as the
 * other collection editors. It adds campaign and ad group lists for choosing where the ads belong.
 * Campaigns for the current account are queried on construction. When that query completes, a
 * BelongedCampaignKey notification is raised on the shadow; this handler receives it and loads the
 * ad groups of that campaign. Before confirming, destination and display URLs in the shadow are
 * repaired, so BeforeConfirmed listeners see the repaired values.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdCollectionEditViewModel : MultipleEntityOperateBaseViewModel
    {
        #region fields

        /// <summary>
        /// These fields are set by initializers because the base constructors read the changes
        /// monitor, the collection and the validation monitor through overridden properties before
        /// this constructor body runs.
        /// </summary>
        readonly AdChangesMonitorViewModel _adChangesMonitorViewModel = new AdChangesMonitorViewModel();

        AdObjectCollection _adObjectCollection = new AdObjectCollection();

        AdCollectionValidationMonitorViewModel _adCollectionValidationMonitorViewModel = new AdCollectionValidationMonitorViewModel();
        /// <summary>
        /// The list instances are kept across loads: each query result clears and refills them.
        /// Bound views therefore see collection changes without any property change.
        /// </summary>
        private ObservableCollection<AdGroupObject> _adGroups = new ObservableCollection<AdGroupObject>();
        private ObservableCollection<CampaignObject> _campaigns = new ObservableCollection<CampaignObject>();

        /// <summary>
        /// Initialize the instance of <see cref="AdCollectionEditViewModel"/>
        /// </summary>
        public AdCollectionEditViewModel()
        {
            // The shadow handler does two jobs. It refreshes the Confirm command, and it reloads
            // ad groups when the campaign key changes.
            INotifyPropertyChanged notifyPropertyChanged = _adCollectionValidationMonitorViewModel.AdsShadow;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(notifyPropertyChanged_PropertyChanged);
            }
            // The Campaigns list is filled in the QueryCompleted handler attached inside
            // LoadCampaigns, not by this call itself.
            LoadCampaigns();
            // At this point the edited collection is still the one created by the field
            // initializer. Ad groups are loaded only when its BelongedCampaignKey reports IsSame,
            // using that key's Value.
            if (_adObjectCollection.BelongedCampaignKey.IsSame)
            {
                LoadAdGroups(_adObjectCollection.BelongedCampaignKey.Value);
            }

        }

        #endregion

        #region property

        /// <summary>
        /// Gets or sets the ad object collection.
        /// </summary>
        /// <value>The ad object collection.</value>
        public AdObjectCollection AdObjectCollection
        {
            get { return _adObjectCollection; }
            set
            {
                // Assigning the same reference returns early, so the running edit is not cancelled
                // and restarted.
                if ((_adObjectCollection == value))
                {
                    return;
                }

                // The replaced collection's pending edit is discarded, not committed.
                if (_adObjectCollection != null)
                {
                    // 结束之前的编辑
                    _adObjectCollection.CancelEdit();
                }

                _adObjectCollection = value;

                // A null value skips BeginEdit, and InitEntityChangeInfo then skips its entity
                // loop.
                if (_adObjectCollection != null)
                {
                    // 初始化对象修改状态监视
                    _adObjectCollection.BeginEdit();
                }

                // InitEntityChangeInfo must follow the assignment, because it re-subscribes the
                // base class to the collection that EntityObjectCollection now returns.
                OnPropertyChanged("AdObjectCollection");

                // 初始化状态信息
                InitEntityChangeInfo();

            }
        }

        /// <summary>
        /// 广告校验管理视图模型
        /// </summary>
        /// <value>The ad validation monitor view model.</value>
        public AdCollectionValidationMonitorViewModel AdCollectionValidationMonitorViewModel
        {
            get
            {
                return _adCollectionValidationMonitorViewModel;
            }
        }

        /// <summary>
        /// 广告修改监视器
        /// </summary>
        /// <value>The ad changes monitor view model.</value>
        public AdChangesMonitorViewModel AdChangesMonitorViewModel
        {
            get { return _adChangesMonitorViewModel; }
        }

        /// <summary>
        /// Gets or sets the campaigns.
        /// </summary>
        /// <value>The campaigns.</value>
        public ObservableCollection<CampaignObject> Campaigns
        {
            get { return _campaigns; }
            set
            {
                // Assigning the same reference raises no notification.
                if (_campaigns == value)
                {
                    return;
                }

                _campaigns = value;
                this.OnPropertyChanged("Campaigns");
            }
        }

        /// <summary>
        /// Gets or sets the ad groups.
        /// </summary>
        /// <value>The ad groups.</value>
        public ObservableCollection<AdGroupObject> AdGroups
        {
            get { return _adGroups; }
            set
            {
                if (_adGroups == value)
                {
                    return;
                }
                _adGroups = value;
                this.OnPropertyChanged("AdGroups");
            }
        }

        #endregion

        #region action on command

        /// <summary>
        /// Action when [confirm].
        /// </summary>		
        protected override void OnConfirm()
        {
            // base.OnConfirm refreshes the changed field names first. Then OnBeforeConfirmed
            // repairs URLs and raises BeforeConfirmed, EndEdit commits, and Confirmed is raised
            // last.
            base.OnConfirm();

            //确认前通知
            OnBeforeConfirmed();

            //映射到数据模型
            this.AdObjectCollection.EndEdit();

            RaiseConfirmedEvent();
        }

        protected override void OnBeforeConfirmed()
        {
            // URLs are repaired on the shadow, not on the edited collection. The repair runs
            // before base.OnBeforeConfirmed raises BeforeConfirmed.
            this.AdCollectionValidationMonitorViewModel.AdsShadow.RepairDestinationUrl();
            this.AdCollectionValidationMonitorViewModel.AdsShadow.RepairDisplayUrl();

            base.OnBeforeConfirmed();
        }

        /// <summary>
        /// Action when [cancel].
        /// </summary>		
        protected override void OnCancel()
        {
            //映射到数据模型
            this.AdObjectCollection.CancelEdit();

            RaiseCanceledEvent();
        }
        #endregion

        #region action on property change
        /// <summary>
        /// Refresh confirm command status
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
            System.Diagnostics.Debug.Assert(this.ChangesMonitorViewModel != null);

            if (this.ChangesMonitorViewModel != null && this.ConfirmCommand != null)
            {
                // Confirm is enabled only with changes, a non-null shadow and a passing Validate,
                // short-circuited in that order. Reading ConfirmCommand creates the command on
                // first use, and that getter calls back into this method.
                ConfirmCommand.RaiseCanExecute(
                    this.ChangesMonitorViewModel.HasChanges
                    && this.AdCollectionValidationMonitorViewModel.AdsShadow != null
                    && this.AdCollectionValidationMonitorViewModel.AdsShadow.Validate());

            }
        }
        #endregion

        public override ManagementAction ManagementAction
        {
            get
            {
                // Edit makes InitEntityChangeInfo mark each ad and the shadow with
                // OperationActionType.Update.
                return ManagementAction.Edit;
            }
        }

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _adChangesMonitorViewModel; }
        }

        void notifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This runs for every shadow property change, including the ones raised by hand after
            // each query completes.
            RefreshConfirmCommandStatus();
            // The property name must match exactly. A BelongedAdGroupKey notification only
            // refreshes the command and never starts another load.
            if (e.PropertyName == "BelongedCampaignKey")
            {
                // The key is read from the edited collection, not from the sender. It is used only
                // when it reports IsSame.
                if (_adObjectCollection.BelongedCampaignKey.IsSame)
                {
                    LoadAdGroups(_adObjectCollection.BelongedCampaignKey.Value);
                }
            }
        }

        protected override EntityObjectCollection EntityObjectCollection
        {
            get { return _adObjectCollection; }
        }

        public override CollectionValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return AdCollectionValidationMonitorViewModel; }
        }

        /// <summary>
        /// Loads the campaigns.
        /// </summary>
        private void LoadCampaigns()
        {
            //build a query
            DistributeQueryManager queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Campaign);
            // Every call attaches new handlers to the manager the factory returns. PreQuery and
            // QueryFinished bracket the query with the busy animation.
            queryManager.ProcessNotifier.PreQuery += delegate
            {
                this.BeginAnimation();
            };

            queryManager.ProcessNotifier.QueryFinished += delegate
            {
                this.EndAnimation();
            };

            queryManager.QueryCompleted += delegate(object sender, DistributeQueryResultEventArgs e)
            {
                // The results replace the list contents: one Clear, then one Add for each returned
                // entity.
                this.Campaigns.Clear();
                foreach (BaseEntityObject entity in e.Result.EntityObjects)
                {
                    Campaigns.Add(entity as CampaignObject);
                }

                #region 为了数据联动而引发

                // The dotted name notifies bindings on that nested path. The shadow event then
                // runs notifyPropertyChanged_PropertyChanged, which chains into LoadAdGroups.
                this.OnPropertyChanged("AdObjectCollection.BelongedCampaignKey");
                //根据推广组ID加载广告组信息组
                this.AdCollectionValidationMonitorViewModel.AdsShadow.RaisePropertyChangedEvent("BelongedCampaignKey");

                #endregion
            };

            // Campaigns are queried for CurrentContext.CurrentAccount only.
            EntityDistributeQuery campaignQuery = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, CurrentContext.CurrentAccount);

            queryManager.Query(campaignQuery, true);
        }

        /// <summary>
        /// Loads the ad groups.
        /// </summary>
        /// <param name="parentCampaignKey">The parent campaign key.</param>
        private void LoadAdGroups(int parentCampaignKey)
        {
            //build a query
            DistributeQueryManager queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.AdGroup);
            queryManager.ProcessNotifier.PreQuery += delegate
            {
                this.BeginAnimation();
            };

            queryManager.ProcessNotifier.QueryFinished += delegate
            {
                this.EndAnimation();
            };

            queryManager.QueryCompleted += delegate(object sender, DistributeQueryResultEventArgs e)
            {
                // The previous campaign's ad groups are cleared before the new results are added.
                this.AdGroups.Clear();
                foreach (BaseEntityObject entity in e.Result.EntityObjects)
                {
                    AdGroups.Add(entity as AdGroupObject);
                }

                #region fix data connect error

                //为了刷新批量编辑广告中的“广告组”
                this.OnPropertyChanged("AdObjectCollection.BelongedAdGroupKey");
                // This name differs from BelongedCampaignKey, so the shadow handler only refreshes
                // Confirm and does not loop back into LoadAdGroups.
                this.AdCollectionValidationMonitorViewModel.AdsShadow.RaisePropertyChangedEvent("BelongedAdGroupKey");
                #endregion
            };

            // Ad groups are filtered by campaign, passing the single key as a one-element list.
            EntityDistributeQuery adQuery = DistributeQueryBuilder.BuildQuery(EntityType.AdGroup, EntityType.Campaign, new List<int>() { parentCampaignKey });

            queryManager.Query(adQuery, true);
        }

    }
}
