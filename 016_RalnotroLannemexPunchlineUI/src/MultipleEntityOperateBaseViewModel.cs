using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Keeps the changed field names of one change monitor mirrored onto every entity in a
    /// collection and its validation shadow.
    /// </summary>
    public abstract class MultipleEntityOperateBaseViewModel : EntityOperateBaseViewModel
    {
        private string _notes;
        
        public MultipleEntityOperateBaseViewModel()
        {
            // Runs after the base constructor, so InitEntityChangeInfo has already run once before
            // this subscription exists.
            InitEventHandler();
        }
     

        /// <summary>
        /// Initialize new instance event handler
        /// </summary>
        private void InitEventHandler()
        {
            this.ChangesMonitorViewModel.HasChangesChanged += new EventHandler(ChangesMonitorViewModelHasChangesChanged);
        }

        /// <summary>
        /// Field names are copied before the confirm state is refreshed, so validation sees the
        /// current set of changed properties.
        /// </summary>
        void ChangesMonitorViewModelHasChangesChanged(object sender, EventArgs e)
        {
            RefreshChangedFieldNames();
            RefreshConfirmCommandStatus();
        }

        /// <summary>
        /// Initialize the entity change info
        /// </summary>
        protected override void InitEntityChangeInfo()
        {
            // Null collection means nothing to stamp; the shadow below is still handled.
            if (EntityObjectCollection != null)
            {
                foreach (BaseEntityObject entityObject in EntityObjectCollection)
                {
                    // Any action other than Create or Edit is treated as Query.
                    switch (ManagementAction)
                    {
                        case ManagementAction.New:
                            entityObject.Entity.ChangeInfo.OperationAction = Entities.OperationActionType.New;
                            break;
                        case ManagementAction.Edit:
                            entityObject.Entity.ChangeInfo.OperationAction = Entities.OperationActionType.Update;
                            break;
                        default:
                            entityObject.Entity.ChangeInfo.OperationAction = Entities.OperationActionType.Query;
                            break;
                    }
                }
            }

            // The validation shadow gets the same operation type as the edited entities so its
            // rules match the real edit.
            if (ValidationMonitorViewModel != null)
            {
                switch (ManagementAction)
                {
                    case ManagementAction.New:
                        ValidationMonitorViewModel.EntityObjectCollection.ChangeInfo.OperationAction = Entities.OperationActionType.New;
                        break;
                    case ManagementAction.Edit:
                        ValidationMonitorViewModel.EntityObjectCollection.ChangeInfo.OperationAction = Entities.OperationActionType.Update;
                        break;
                    default:
                        ValidationMonitorViewModel.EntityObjectCollection.ChangeInfo.OperationAction = Entities.OperationActionType.Query;
                        break;
                }
            }
        }

        protected override void OnConfirm()
        {
            // Pushes the final changed field list onto the entities before a subclass commits
            // them.
            RefreshChangedFieldNames();
        }

        private void RefreshChangedFieldNames()
        {
            List<String> changedFieldNames = this.ChangesMonitorViewModel.GetChangedFieldNames();
            if (EntityObjectCollection != null)
            {
                foreach (BaseEntityObject entityObject in EntityObjectCollection)
                {
                    // Clear then AddRange replaces the list; an empty monitor leaves every entity
                    // with no changed properties.
                    entityObject.Entity.ChangeInfo.ChangedProperties.Clear();

                    entityObject.Entity.ChangeInfo.ChangedProperties.AddRange(changedFieldNames);
                }
            }

            if (ValidationMonitorViewModel != null)
            {
                ValidationMonitorViewModel.EntityObjectCollection.ChangeInfo.ChangedProperties.Clear();

                ValidationMonitorViewModel.EntityObjectCollection.ChangeInfo.ChangedProperties.AddRange(changedFieldNames);

                // Re-raises errors because the set of fields under validation may have just
                // changed.
                ValidationMonitorViewModel.EntityObjectCollection.ReNotifyError();
            }
        }


        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                OnPropertyChanged("Notes");
            }
        }

        protected abstract EntityObjectCollection EntityObjectCollection { get; }

        public abstract CollectionValidationMonitorViewModel ValidationMonitorViewModel { get; }
    }

}
