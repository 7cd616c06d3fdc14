/*
 * Base for screens that create or edit one entity. When a subclass changes the entity object, the
 * previous edit is cancelled, BeginEdit starts on the new entity, and its declared properties are
 * copied to the validation shadow. After that, each PropertyChanged is copied to the shadow, sets
 * the matching flag on the changes monitor, and refreshes the confirm command. Confirm records the
 * changed field names when editing, then calls EndEdit. Cancel calls CancelEdit.
 */
using System.ComponentModel;
using System.Reflection;
using PropertyInfo = System.Reflection.PropertyInfo;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 单个实体新建或编辑的视图模型基类：视图直接编辑实体（BeginEdit/EndEdit/CancelEdit），
    /// 实体的每次修改同步到校验用的影子对象并记入修改监视器。
    /// </summary>
    public abstract class EntityEditBaseViewModel : EntityOperateBaseViewModel
    {
        private EntityBase _editingEntity;

        protected EntityEditBaseViewModel()
        {
            // This calls the abstract ChangesMonitorViewModel during base construction, so a
            // subclass must have the monitor available before its own constructor body runs, for
            // example through a field initializer.
            this.ChangesMonitorViewModel.HasChangesChanged += (sender, e) => RefreshConfirmCommandStatus();
        }

        /// <summary>
        /// 被编辑的实体对象
        /// </summary>
        protected abstract BaseEntityObject EntityObject { get; }

        /// <summary>
        /// 校验用的影子对象
        /// </summary>
        public abstract SingleValidationMonitorViewModel ValidationMonitorViewModel { get; }

        /// <summary>
        /// 子类在被编辑的实体对象更换后调用：放弃之前的编辑，开始新的编辑，并把实体的值复制到影子对象。
        /// </summary>
        protected void OnEntityObjectChanged()
        {
            if (_editingEntity != null)
            {
                // The handler is removed before CancelEdit, so property changes raised while the
                // old entity reverts are not copied to the shadow or flagged.
                _editingEntity.PropertyChanged -= EditingEntity_PropertyChanged;
                _editingEntity.CancelEdit();
            }

            // A null entity object leaves no entity under edit. InitEntityChangeInfo and the
            // command refresh still run.
            _editingEntity = this.EntityObject == null ? null : this.EntityObject.Entity;

            if (_editingEntity != null)
            {
                _editingEntity.BeginEdit();
                // DeclaredOnly copies only properties declared on the entity's own type, so
                // inherited properties are not copied at the start.
                foreach (PropertyInfo property in _editingEntity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    CopyToShadow(property.Name);
                }
                // The handler is attached only after the initial copy, so the copy does not set
                // change flags.
                _editingEntity.PropertyChanged += EditingEntity_PropertyChanged;
            }

            InitEntityChangeInfo();
            RefreshConfirmCommandStatus();
        }

        void EditingEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CopyToShadow(e.PropertyName);

            // 修改标记按"Is{属性名}Changed"命名
            PropertyInfo flag = this.ChangesMonitorViewModel.GetType().GetProperty("Is" + e.PropertyName + "Changed");
            // Example: a change to Title sets IsTitleChanged to true. When no such writable
            // property exists, the value still reaches the shadow but no flag is set.
            if (flag != null && flag.CanWrite)
            {
                flag.SetValue(this.ChangesMonitorViewModel, true, null);
            }

            RefreshConfirmCommandStatus();
        }

        private void CopyToShadow(string propertyName)
        {
            EntityBase shadow = this.ValidationMonitorViewModel.EntityObject.Entity;
            if (_editingEntity == null || shadow == null || string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            PropertyInfo property = _editingEntity.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            // The PropertyInfo comes from the editing entity's type, so the shadow must be of that
            // type. Indexers and read-only or write-only properties are skipped.
            if (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(shadow, property.GetValue(_editingEntity, null), null);
            }
        }

        /// <summary>
        /// Initialize the entity change info
        /// </summary>
        protected override void InitEntityChangeInfo()
        {
            OperationActionType operationAction;
            // New maps to New, Edit to Update, and any other action to Query. The result is
            // written to both the entity and the shadow.
            switch (ManagementAction)
            {
                case ManagementAction.New:
                    operationAction = OperationActionType.New;
                    break;
                case ManagementAction.Edit:
                    operationAction = OperationActionType.Update;
                    break;
                default:
                    operationAction = OperationActionType.Query;
                    break;
            }

            if (this.EntityObject != null && this.EntityObject.Entity != null)
            {
                this.EntityObject.Entity.ChangeInfo.OperationAction = operationAction;
            }

            if (this.ValidationMonitorViewModel != null && this.ValidationMonitorViewModel.EntityObject.Entity != null)
            {
                this.ValidationMonitorViewModel.EntityObject.Entity.ChangeInfo.OperationAction = operationAction;
            }
        }

        protected override void OnConfirm()
        {
            // 编辑时只提交修改过的字段
            if (ManagementAction == ManagementAction.Edit)
            {
                // The list is cleared before adding, so names from an earlier confirm are not
                // repeated. For new entities the list is left as is.
                this.EntityObject.Entity.ChangeInfo.ChangedProperties.Clear();
                this.EntityObject.Entity.ChangeInfo.ChangedProperties.AddRange(this.ChangesMonitorViewModel.GetChangedFieldNames());
            }

            //确认前通知
            OnBeforeConfirmed();

            //映射到数据模型
            this.EntityObject.Entity.EndEdit();

            RaiseConfirmedEvent();
        }

        protected override void OnCancel()
        {
            if (this.EntityObject != null)
            {
                // Reverts the entity itself before Canceled is raised.
                this.EntityObject.Entity.CancelEdit();
            }

            RaiseCanceledEvent();
        }
    }
}
