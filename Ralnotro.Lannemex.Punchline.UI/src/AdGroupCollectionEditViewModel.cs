/*
 * Edits many ad groups at once through a shared object collection, while loading the current
 * account's campaigns as choices for their campaign field. Assigning the collection cancels
 * editing on the old one, begins editing on the new one and resets the change info. Confirm ends
 * the edit so that changes reach the data model, and Cancel rolls them back. The Confirm command
 * is re-evaluated on each property change of the validation shadow. After the campaigns arrive,
 * both this model and the shadow re-announce the campaign key so that bound selectors pick up the
 * new list.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Batch edit of ad groups, also loading the campaigns of the current account for selection;
    /// Confirm needs changes plus a valid shadow.
    /// </summary>
    public class AdGroupCollectionEditViewModel : MultipleEntityOperateBaseViewModel
    {
        #region fields

        /// <summary>
        /// Initialized non-null so that the query callback can Clear it right away; replacing it
        /// through the setter swaps the bound list.
        /// </summary>
        private ObservableCollection<CampaignObject> _campaigns = new ObservableCollection<CampaignObject>();

        /// <summary>
        /// The same instance is returned by the typed AdGroupChangesMonitorViewModel property and
        /// by the base ChangesMonitorViewModel override, so both see one set of flags.
        /// </summary>
        readonly AdGroupChangesMonitorViewModel _adGroupChangesMonitorViewModel = new AdGroupChangesMonitorViewModel();

        AdGroupObjectCollection _adGroupObjectCollection = new AdGroupObjectCollection();

        AdGroupCollectionValidationMonitorViewModel _adGroupCollectionValidationMonitorViewModel = new AdGroupCollectionValidationMonitorViewModel();

        /// <summary>
        /// Initialize the instance of <see cref="AdGroupCollectionEditViewModel"/>
        /// </summary>
        public AdGroupCollectionEditViewModel()
        {
            // The shadow is read once here; when it is null no handler is attached, and shadow
            // edits will not refresh the Confirm state.
            INotifyPropertyChanged notifyPropertyChanged = _adGroupCollectionValidationMonitorViewModel.AdGroupsShadow;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(notifyPropertyChanged_PropertyChanged);
            }
            // Campaign loading starts in the constructor for the current account.
            LoadCampaigns();
        }

        #endregion 

        #region property

        /// <summary>
        /// Gets or sets the campaign object collection.
        /// </summary>
        /// <value>The campaign object collection.</value>
        public AdGroupObjectCollection AdGroupObjectCollection
        {
            get { return _adGroupObjectCollection; }
            set
            {
                // Reassigning the same collection returns early, so its edit session is neither
                // cancelled nor restarted.
                if ((_adGroupObjectCollection == value))
                {
                    return;
                }

                if (_adGroupObjectCollection != null)
                {
                    // 结束之前的编辑
                    _adGroupObjectCollection.CancelEdit();
                }

                // CancelEdit runs on the old reference before the field is overwritten, because
                // afterwards that collection could no longer be reached.
                _adGroupObjectCollection = value;

                if (_adGroupObjectCollection != null)
                {
                    // 初始化对象修改状态监视
                    _adGroupObjectCollection.BeginEdit();
                }

                OnPropertyChanged("AdGroupObjectCollection");

                // 初始化状态信息
                InitEntityChangeInfo();

            }
        }

        /// <summary>
        /// 推广组校验管理视图模型
        /// </summary>
        /// <value>The campaign validation monitor view model.</value>
        public AdGroupCollectionValidationMonitorViewModel AdGroupCollectionValidationMonitorViewModel
        {
            get
            {
                return _adGroupCollectionValidationMonitorViewModel;
            }
        }

        /// <summary>
        /// 推广组修改监视器
        /// </summary>
        /// <value>The campaign changes monitor view model.</value>
        public AdGroupChangesMonitorViewModel AdGroupChangesMonitorViewModel
        {
            get { return _adGroupChangesMonitorViewModel; }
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
                if (_campaigns == value)
                {
                    return;
                }

                _campaigns = value;
                this.OnPropertyChanged("Campaigns");
            }
        }

        #endregion

        #region action on command

        /// <summary>
        /// Action when [confirm].
        /// </summary>		
        protected override void OnConfirm()
        {
            // Steps run in sequence: base handling, the before-confirmed notice, EndEdit to
            // commit, then the Confirmed event, so Confirmed subscribers see the data model
            // already updated.
            base.OnConfirm();

            //确认前通知
            OnBeforeConfirmed();

            //映射到数据模型
            this.AdGroupObjectCollection.EndEdit();

            RaiseConfirmedEvent();
        }

        /// <summary>
        /// Action when [cancel].
        /// </summary>		
        protected override void OnCancel()
        {
            //映射到数据模型
            this.AdGroupObjectCollection.CancelEdit();

            // Canceled is raised only after CancelEdit, so listeners observe the rolled-back
            // values.
            RaiseCanceledEvent();
        }
        #endregion

        #region action on property change
        /// <summary>
        /// Refresh confirm command status
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
            // The assert fires only in debug builds; the null check below still guards release
            // builds.
            System.Diagnostics.Debug.Assert(this.ChangesMonitorViewModel != null);

            if (this.ChangesMonitorViewModel != null && this.ConfirmCommand != null)
            {
                // Confirm needs at least one changed field and a shadow whose Validate passes; for
                // example, a changed name with an invalid shadow keeps Confirm disabled.
                ConfirmCommand.RaiseCanExecute(
                    this.ChangesMonitorViewModel.HasChanges
                    && this.AdGroupCollectionValidationMonitorViewModel.AdGroupsShadow != null
                    && this.AdGroupCollectionValidationMonitorViewModel.AdGroupsShadow.Validate());
            }
        }
        #endregion

        public override ManagementAction ManagementAction
        {
            get
            {
                return ManagementAction.Edit;
            }
        }

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _adGroupChangesMonitorViewModel; }
        }

        /// <summary>
        /// Any property change on the shadow, whatever its name, re-evaluates the Confirm command.
        /// </summary>
        void notifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshConfirmCommandStatus();
        }

        protected override EntityObjectCollection EntityObjectCollection
        {
            get { return _adGroupObjectCollection; }
        }

        public override CollectionValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return AdGroupCollectionValidationMonitorViewModel; }
        }

        /// <summary>
        /// Loads the campaigns.
        /// </summary>
        private void LoadCampaigns()
        {
            //build a query
            DistributeQueryManager queryManager = EntityQueryManagerFactory.GetQueryManager(EntityType.Campaign);
            // PreQuery and QueryFinished bracket the campaign query with the busy animation.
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
                // Results replace the list rather than append to it, and each entity is cast to
                // CampaignObject before it is added.
                this.Campaigns.Clear();
                foreach (BaseEntityObject entity in e.Result.EntityObjects)
                {
                    Campaigns.Add(entity as CampaignObject);
                }

                #region 为了数据联动而引发

                // Raised after the list is filled so that bindings re-read the campaign key
                // against the new choices; the shadow gets the same notice under its own property
                // name.
                this.OnPropertyChanged("AdGroupObjectCollection.BelongedCampaignKey");
                this.AdGroupCollectionValidationMonitorViewModel.AdGroupsShadow.RaisePropertyChangedEvent("BelongedCampaignKey");

                #endregion
            };

            // The query is built for the account in CurrentContext at construction, since
            // LoadCampaigns is called only from the constructor.
            EntityDistributeQuery campaignQuery = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, CurrentContext.CurrentAccount);

            queryManager.Query(campaignQuery, true);
        }
    }
}
