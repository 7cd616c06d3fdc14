/*
 * View model for editing several keywords at once. It holds the keyword collection under edit, a
 * changes monitor and a validation monitor, and fills the campaign and ad-group lists used as edit
 * choices. The constructor subscribes to the validation shadow's property changes. Each change
 * re-evaluates whether Confirm may run, and a BelongedCampaignKey change shared by all keywords
 * reloads that campaign's ad groups. Confirm repairs destination URLs, commits the edit and raises
 * the confirmed event, while cancel rolls the edit back.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class KeywordCollectionEditViewModel : MultipleEntityOperateBaseViewModel
    {
        #region 变量

        //属性修改监控ViewModel
        readonly KeywordChangesMonitorViewModel _keywordChangesMonitorViewModel = new KeywordChangesMonitorViewModel();
        KeywordObjectCollection _keywordObjectCollection = new KeywordObjectCollection();
        KeywordCollectionValidationMonitorViewModel _keywordCollectionValidationMonitorViewModel = new KeywordCollectionValidationMonitorViewModel();
        private ObservableCollection<AdGroupObject> _adGroups = new ObservableCollection<AdGroupObject>();
        private ObservableCollection<CampaignObject> _campaigns = new ObservableCollection<CampaignObject>();

        #endregion

        #region 构造函数

        public KeywordCollectionEditViewModel()
            : base()
        {
            // The handler is attached only to the shadow that exists at construction, and only if
            // it is non-null.
            if (_keywordCollectionValidationMonitorViewModel.KeywordsShadow != null)
                ((INotifyPropertyChanged)_keywordCollectionValidationMonitorViewModel.KeywordsShadow).PropertyChanged += notifyPropertyChanged_PropertyChanged;
            LoadCampaigns();
            // When IsSame is true, Value is the one campaign key shared by the keywords, so its ad
            // groups can be loaded. Otherwise the ad group list stays empty.
            if (_keywordObjectCollection.BelongedCampaignKey.IsSame)
            {
                LoadAdGroups(_keywordObjectCollection.BelongedCampaignKey.Value);
            }
        }        

        #endregion

        #region public属性

        public KeywordObjectCollection KeywordObjectCollection
        {
            get { return _keywordObjectCollection; }
            set
            {
                // This is a reference comparison, so assigning the same instance does not restart
                // its edit.
                if (_keywordObjectCollection != value)
                {
                    // Pending edits on the outgoing collection are discarded. The incoming one
                    // enters edit mode, so the later EndEdit or CancelEdit in OnConfirm or
                    // OnCancel acts on it.
                    if (_keywordObjectCollection != null) { _keywordObjectCollection.CancelEdit(); }
                    _keywordObjectCollection = value;
                    if (_keywordObjectCollection != null) { _keywordObjectCollection.BeginEdit(); }
                    OnPropertyChanged("KeywordObjectCollection");
                    InitEntityChangeInfo();
                }
            }
        }

        public KeywordCollectionValidationMonitorViewModel KeywordCollectionValidationMonitorViewModel
        {
            get
            {
                return _keywordCollectionValidationMonitorViewModel;
            }
        }
        public KeywordChangesMonitorViewModel KeywordChangesMonitorViewModel
        {
            get
            {
                return _keywordChangesMonitorViewModel;
            }
        }

        public ObservableCollection<CampaignObject> Campaigns
        {
            get { return _campaigns; }
            set
            {
                if (_campaigns != value)
                {
                    _campaigns = value;
                    OnPropertyChanged("Campaigns");
                }
            }
        }

        public ObservableCollection<AdGroupObject> AdGroups
        {
            get { return _adGroups; }
            set
            {
                if (_adGroups != value)
                {
                    _adGroups = value;
                    OnPropertyChanged("AdGroups");
                }
            }
        }

        #endregion

        #region 重写

        /// <summary>
        /// The steps run in this order: the base step, then the URL repair and base pre-confirm,
        /// then EndEdit to commit, then the event. Listeners therefore see committed values.
        /// </summary>
        protected override void OnConfirm()
        {
            base.OnConfirm();
            OnBeforeConfirmed();

            KeywordObjectCollection.EndEdit();

            RaiseConfirmedEvent();
        }

        protected override void OnBeforeConfirmed()
        {
            // URLs are repaired on the shadow before the base pre-confirm step runs and before
            // EndEdit commits the collection.
            KeywordCollectionValidationMonitorViewModel.KeywordsShadow.RepairDestinationUrl();
            base.OnBeforeConfirmed();
        }

        protected override void OnCancel()
        {
            // Pending edits are rolled back before listeners are told of the cancel.
            KeywordObjectCollection.CancelEdit();

            RaiseCanceledEvent();
        }

        protected override void RefreshConfirmCommandStatus()
        {
            Debug.Assert(ChangesMonitorViewModel != null);

            // The && chain short-circuits. With HasChanges false, Confirm is disabled and Validate
            // is never called. With a null shadow it is disabled too, and Validate runs only when
            // both earlier checks pass.
            if (ChangesMonitorViewModel != null && ConfirmCommand != null)
            {
                //父实体未发生修改时，没有必要再次验证通过保存按钮操作（父实体保存时会验证子实体，保存需要依赖父实体）
                ConfirmCommand.RaiseCanExecute(
                    ChangesMonitorViewModel.HasChanges && KeywordCollectionValidationMonitorViewModel.KeywordsShadow != null        //父实体发生修改
                    && KeywordCollectionValidationMonitorViewModel.KeywordsShadow.Validate());             //未出现验证错误
            }
        }

        #endregion

        #region 用于绑定的属性
        
        /// <summary>
        /// Always Edit, since this view model only edits existing keywords.
        /// </summary>
        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.Edit; }
        }

        /// <summary>
        /// The base class reaches the keyword-specific changes monitor through this override.
        /// </summary>
        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _keywordChangesMonitorViewModel; }
        }

        /// <summary>
        /// 关键字匹配类型
        /// </summary>
        public AllKeywordMatchTypes AllKeywordMatchTypes
        {
            get
            {
                return AllKeywordMatchTypes.Instance;
            }
        }

        #endregion

        #region private方法

        /// <summary>
        /// Every property change on the shadow refreshes the Confirm state. Only a
        /// BelongedCampaignKey change also reloads ad groups, and it reads the key from the edited
        /// collection, not from the sender.
        /// </summary>
        private void notifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshConfirmCommandStatus();

            if (e.PropertyName == "BelongedCampaignKey")
            {
                if (_keywordObjectCollection.BelongedCampaignKey.IsSame)
                {
                    LoadAdGroups(_keywordObjectCollection.BelongedCampaignKey.Value);
                }
            }
        }

        #endregion

        #region 本类独有

        protected override EntityObjectCollection EntityObjectCollection
        {
            get { return _keywordObjectCollection; }
        }

        public override CollectionValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return KeywordCollectionValidationMonitorViewModel; }
        }


        private void LoadCampaigns()
        {
            //获取当前账户
            var currentAccount = CurrentContext.CurrentAccount;

            // Campaigns are queried for the account that is current when this method runs.
            DistributeQueryManager queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Campaign);
            // PreQuery starts the busy animation and QueryFinished stops it, bracketing the query.
            queryManager.ProcessNotifier.PreQuery += (o, args) => BeginAnimation();
            queryManager.ProcessNotifier.QueryFinished += (o,args) => EndAnimation();

            queryManager.QueryCompleted += delegate(object sender, DistributeQueryResultEventArgs e)
            {
                // The existing list is cleared and refilled in place, so views bound to it update
                // without the Campaigns setter firing. The as cast adds null for any result that
                // is not a CampaignObject.
                Campaigns.Clear();
                foreach (var item in e.Result.EntityObjects)
                {
                    Campaigns.Add(item as CampaignObject);
                }
                //验证监控List所在VM
                OnPropertyChanged("KeywordObjectCollection.BelongedCampaignKey");
                // Raising BelongedCampaignKey again makes validation re-check the key against the
                // fresh campaign list.
                KeywordCollectionValidationMonitorViewModel.KeywordsShadow.RaisePropertyChangedEvent("BelongedCampaignKey");
            };

            EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, currentAccount);
            queryManager.Query(query, true);
        }

        /// <summary>
        /// Ad groups are loaded for one campaign key, and the result replaces the AdGroups list.
        /// </summary>
        private void LoadAdGroups(int parentCampaignKey)
        {
            DistributeQueryManager queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.AdGroup);
            queryManager.ProcessNotifier.PreQuery += (o, args) => BeginAnimation();
            queryManager.ProcessNotifier.QueryFinished += (o, args) => EndAnimation();

            queryManager.QueryCompleted += delegate(object sender, DistributeQueryResultEventArgs e)
            {
                AdGroups.Clear();
                foreach (var item in e.Result.EntityObjects)
                {
                    AdGroups.Add(item as AdGroupObject);
                }

                //验证监控List所在VM
                OnPropertyChanged("KeywordObjectCollection.BelongedAdGroupKey");
                // As with campaigns, BelongedAdGroupKey is re-raised so validation sees the new ad
                // group list.
                KeywordCollectionValidationMonitorViewModel.KeywordsShadow.RaisePropertyChangedEvent("BelongedAdGroupKey");
            };

            // The query asks for AdGroup entities whose parent of type Campaign has the single
            // given key.
            EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(EntityType.AdGroup, EntityType.Campaign, new[] { parentCampaignKey });
            queryManager.Query(query, true);
        }

        #endregion

    }
}
