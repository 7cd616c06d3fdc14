/*
 * Edits a batch of campaigns as one collection. Assigning CampaignObjectCollection begins an edit
 * on it, Confirm ends that edit and Cancel cancels it. The base class mirrors edited values into
 * the validation monitor's shadow. Shadow changes and HasChangesChanged from the changes monitor
 * both re-evaluate the Confirm command.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CampaignCollectionEditViewModel : MultipleEntityOperateBaseViewModel
    {
        #region fields

        /// <summary>
        /// These fields use initializers because initializers run before the base constructors,
        /// which already reach them through the overridden ChangesMonitorViewModel,
        /// EntityObjectCollection and ValidationMonitorViewModel.
        /// </summary>
        readonly CampaignChangesMonitorViewModel _campaignChangesMonitorViewModel = new CampaignChangesMonitorViewModel();

        CampaignObjectCollection _campaignObjectCollection = new CampaignObjectCollection();

        CampaignCollectionValidationMonitorViewModel _campaignCollectionValidationMonitorViewModel = new CampaignCollectionValidationMonitorViewModel();

        /// <summary>
        /// Initialize the instance of <see cref="CampaignCollectionEditViewModel"/>
        /// </summary>
        public CampaignCollectionEditViewModel()
        {
            // Any property change reported by the shadow re-evaluates the Confirm command.
            INotifyPropertyChanged notifyPropertyChanged = _campaignCollectionValidationMonitorViewModel.CampaignsShadow;
            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(notifyPropertyChanged_PropertyChanged);
            }
        }

        #endregion 

        #region property

        /// <summary>
        /// Gets or sets the campaign object collection.
        /// </summary>
        /// <value>The campaign object collection.</value>
        public CampaignObjectCollection CampaignObjectCollection
        {
            get { return _campaignObjectCollection; }
            set
            {
                // Assigning the same reference returns early, so the current edit is neither
                // cancelled nor restarted.
                if ((_campaignObjectCollection == value))
                {
                    return;
                }

                // The replaced collection's uncommitted edit is discarded.
                if (_campaignObjectCollection != null)
                {
                    // 结束之前的编辑
                    _campaignObjectCollection.CancelEdit();
                }

                _campaignObjectCollection = value;

                // A null value skips BeginEdit, and InitEntityChangeInfo then skips its entity
                // loop.
                if (_campaignObjectCollection != null)
                {
                    // 初始化对象修改状态监视
                    _campaignObjectCollection.BeginEdit();
                }

                // InitEntityChangeInfo runs after the assignment so it subscribes to the new
                // collection. It also marks the new entities and the shadow as Update, because
                // ManagementAction is Edit.
                OnPropertyChanged("CampaignObjectCollection");

                // 初始化状态信息
                InitEntityChangeInfo();

            }
        }

        /// <summary>
        /// 推广校验管理视图模型
        /// </summary>
        /// <value>The campaign validation monitor view model.</value>
        public CampaignCollectionValidationMonitorViewModel CampaignCollectionValidationMonitorViewModel
        {
            get
            {
                return _campaignCollectionValidationMonitorViewModel;
            }
        }

        /// <summary>
        /// 推广修改监视器
        /// </summary>
        /// <value>The campaign changes monitor view model.</value>
        public CampaignChangesMonitorViewModel CampaignChangesMonitorViewModel
        {
            get { return _campaignChangesMonitorViewModel; }
        }

        #endregion

        #region action on command

        /// <summary>
        /// Action when [confirm].
        /// </summary>		
        protected override void OnConfirm()
        {
            // base.OnConfirm refreshes the changed field names on every entity and the shadow.
            // This happens before BeforeConfirmed handlers run and before EndEdit commits.
            base.OnConfirm();

            //确认前通知
            OnBeforeConfirmed();

            //映射到数据模型
            this.CampaignObjectCollection.EndEdit();

            // Confirmed is raised only after EndEdit, so listeners see the committed collection.
            RaiseConfirmedEvent();
        }

        /// <summary>
        /// Action when [cancel].
        /// </summary>		
        protected override void OnCancel()
        {
            //映射到数据模型
            this.CampaignObjectCollection.CancelEdit();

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
                // All three conditions must hold, short-circuited left to right: with no changes,
                // Validate is not called. Reading ConfirmCommand creates the command on first use,
                // and that getter calls this method again.
                ConfirmCommand.RaiseCanExecute(
                    this.ChangesMonitorViewModel.HasChanges
                    && this.CampaignCollectionValidationMonitorViewModel.CampaignsShadow != null
                    && this.CampaignCollectionValidationMonitorViewModel.CampaignsShadow.Validate());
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
            // Returns the same instance as CampaignChangesMonitorViewModel, so base-class logic
            // and bindings share one change state.
            get { return _campaignChangesMonitorViewModel; }
        }

        void notifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshConfirmCommandStatus();
        }

        protected override EntityObjectCollection EntityObjectCollection
        {
            // Follows the field, so reassigning CampaignObjectCollection redirects the base
            // class's entity marking, field-name copying and change subscription.
            get { return _campaignObjectCollection; }
        }

        public override CollectionValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return CampaignCollectionValidationMonitorViewModel; }
        }
    }
}
