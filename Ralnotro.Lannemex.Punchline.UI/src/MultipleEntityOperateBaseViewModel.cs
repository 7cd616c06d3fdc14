/*
 * Shared base for view models that edit several entities at once. EntityOperateBaseViewModel's
 * constructor first calls InitEntityChangeInfo. That call subscribes to the edited collection's
 * PropertyChanged and stamps an operation action on each entity and on the shadow. This
 * constructor then subscribes to the changes monitor's HasChangesChanged. From then on, each
 * property change on the edited collection is copied into the shadow and sets a matching flag on
 * the changes monitor. Each HasChangesChanged pushes the changed field names into every entity and
 * the shadow, then refreshes Confirm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using PropertyInfo = System.Reflection.PropertyInfo;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class MultipleEntityOperateBaseViewModel : EntityOperateBaseViewModel
    {
        private string _notes;
        
        /// <summary>
        /// Runs after the base constructor. ChangesMonitorViewModel must already return a monitor,
        /// which derived classes supply through field initializers.
        /// </summary>
        public MultipleEntityOperateBaseViewModel()
        {
            InitEventHandler();
        }
     

        /// <summary>
        /// Initialize new instance event handler
        /// </summary>
        private void InitEventHandler()
        {
            this.ChangesMonitorViewModel.HasChangesChanged += new EventHandler(ChangesMonitorViewModelHasChangesChanged);
        }

        void ChangesMonitorViewModelHasChangesChanged(object sender, EventArgs e)
        {
            // Field names are copied before the command is refreshed. Each entity's
            // ChangedProperties therefore matches the monitor by the time Confirm is enabled.
            RefreshChangedFieldNames();
            RefreshConfirmCommandStatus();
        }

        /// <summary>
        /// Initialize the entity change info
        /// </summary>
        protected override void InitEntityChangeInfo()
        {
            // Runs first so that a reassigned collection is subscribed before its entities are
            // marked.
            MonitorEntityObjectCollection();
            if (EntityObjectCollection != null)
            {
                foreach (BaseEntityObject entityObject in EntityObjectCollection)
                {
                    // ManagementAction maps as follows: New stays New, Edit becomes Update, and
                    // any other action becomes Query. For example, an Edit view model marks every
                    // entity Update.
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

            if (ValidationMonitorViewModel != null)
            {
                // The shadow collection's own ChangeInfo gets the same action as the entities.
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
            // Recomputes the names at confirm time, so entities carry the current set even if no
            // HasChangesChanged arrived after the last edit.
            RefreshChangedFieldNames();
        }

        private void RefreshChangedFieldNames()
        {
            List<String> changedFieldNames = this.ChangesMonitorViewModel.GetChangedFieldNames();
            if (EntityObjectCollection != null)
            {
                foreach (BaseEntityObject entityObject in EntityObjectCollection)
                {
                    // Clear followed by AddRange replaces the list rather than appending to it. If
                    // the monitor reports A and B, every entity ends with exactly A and B,
                    // whatever it held before.
                    entityObject.Entity.ChangeInfo.ChangedProperties.Clear();

                    entityObject.Entity.ChangeInfo.ChangedProperties.AddRange(changedFieldNames);
                }
            }

            if (ValidationMonitorViewModel != null)
            {
                ValidationMonitorViewModel.EntityObjectCollection.ChangeInfo.ChangedProperties.Clear();

                ValidationMonitorViewModel.EntityObjectCollection.ChangeInfo.ChangedProperties.AddRange(changedFieldNames);

                // ReNotifyError runs only after the shadow's changed names are updated.
                ValidationMonitorViewModel.EntityObjectCollection.ReNotifyError();
            }
        }


        /// <summary>
        /// The collection currently subscribed to, kept so its handler can be detached when
        /// EntityObjectCollection returns a different instance.
        /// </summary>
        private EntityObjectCollection _monitoredEntityObjectCollection;

        /// <summary>
        /// 视图的编辑项把修改写进实体集合：每次修改同步到校验用的影子集合，并按"Is{属性名}Changed"记入修改监视器。
        /// </summary>
        private void MonitorEntityObjectCollection()
        {
            // The same instance returns early, so repeated InitEntityChangeInfo calls never
            // subscribe twice. Null is allowed on either side.
            if (_monitoredEntityObjectCollection == EntityObjectCollection)
            {
                return;
            }
            if (_monitoredEntityObjectCollection != null)
            {
                ((INotifyPropertyChanged)_monitoredEntityObjectCollection).PropertyChanged -= EntityObjectCollection_PropertyChanged;
            }
            _monitoredEntityObjectCollection = EntityObjectCollection;
            if (_monitoredEntityObjectCollection != null)
            {
                ((INotifyPropertyChanged)_monitoredEntityObjectCollection).PropertyChanged += EntityObjectCollection_PropertyChanged;
            }
        }

        void EntityObjectCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is looked up on the sender's runtime type. A name with no public property
            // there, such as a dotted path, ends the handler with nothing copied or flagged.
            PropertyInfo property = sender.GetType().GetProperty(e.PropertyName);
            if (property == null)
            {
                return;
            }
            if (ValidationMonitorViewModel != null && ValidationMonitorViewModel.EntityObjectCollection != null)
            {
                object shadow = ValidationMonitorViewModel.EntityObjectCollection;
                PropertyInfo shadowProperty = shadow.GetType().GetProperty(e.PropertyName);
                // The value is copied only when the shadow has a writable property of the same
                // name; otherwise only the flag step runs.
                if (shadowProperty != null && shadowProperty.CanWrite)
                {
                    shadowProperty.SetValue(shadow, property.GetValue(sender, null), null);
                }
            }
            // 集合的"{属性名}Info"（自定义编辑器写回）记入"Is{属性名}Changed"，如 ScheduleInfo 记入 IsScheduleChanged
            PropertyInfo flag = this.ChangesMonitorViewModel.GetType().GetProperty("Is" + e.PropertyName.Replace("Info", "") + "Changed");
            // Replace strips every occurrence of Info in the name, so Name becomes IsNameChanged.
            // If the monitor has no writable property with the built name, nothing is flagged.
            if (flag != null && flag.CanWrite)
            {
                flag.SetValue(this.ChangesMonitorViewModel, true, null);
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                // Raises PropertyChanged on every set, even when the value is unchanged.
                _notes = value;
                OnPropertyChanged("Notes");
            }
        }

        /// <summary>
        /// Read during base construction and on every change-info refresh, so overrides must return
        /// a field that is already initialized.
        /// </summary>
        protected abstract EntityObjectCollection EntityObjectCollection { get; }

        /// <summary>
        /// Its EntityObjectCollection is the shadow that receives copied values, operation actions
        /// and changed field names.
        /// </summary>
        public abstract CollectionValidationMonitorViewModel ValidationMonitorViewModel { get; }
    }

}
