/*
 * Edits one existing ad group by pairing a changes monitor that records touched fields with a
 * validation monitor that holds the shadow copy. Assigning AdGroup triggers the base entity-change
 * handling. The base class reaches both monitors and the entity through the overrides here, which
 * return the same instances as the typed properties.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 编辑单个推广组
    /// </summary>
    public class AdGroupEditViewModel : EntityEditBaseViewModel
    {
        #region fields

        /// <summary>
        /// Both monitors are readonly and created with the view model, so they live as long as it
        /// does and are not swapped when AdGroup changes.
        /// </summary>
        readonly AdGroupChangesMonitorViewModel _adGroupChangesMonitorViewModel = new AdGroupChangesMonitorViewModel();

        readonly AdGroupValidationMonitorViewModel _adGroupValidationMonitorViewModel = new AdGroupValidationMonitorViewModel();

        AdGroupObject _adGroup;

        #endregion

        #region property

        public AdGroupObject AdGroup
        {
            get { return _adGroup; }
            set
            {
                // Assigning the same reference returns early, so re-assigning the current ad group
                // does not restart editing.
                if (_adGroup == value)
                {
                    return;
                }

                _adGroup = value;
                OnPropertyChanged("AdGroup");

                // 开始编辑并初始化影子对象和状态信息
                OnEntityObjectChanged();
            }
        }

        public AdGroupValidationMonitorViewModel AdGroupValidationMonitorViewModel
        {
            get { return _adGroupValidationMonitorViewModel; }
        }

        public AdGroupChangesMonitorViewModel AdGroupChangesMonitorViewModel
        {
            get { return _adGroupChangesMonitorViewModel; }
        }

        #endregion

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _adGroupChangesMonitorViewModel; }
        }

        public override SingleValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return _adGroupValidationMonitorViewModel; }
        }

        protected override BaseEntityObject EntityObject
        {
            get { return _adGroup; }
        }

        /// <summary>
        /// 有修改并且影子对象通过校验时才能确认
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
            if (this.ChangesMonitorViewModel != null && ConfirmCommand != null)
            {
                // Each null check short-circuits before the next member access, so a missing
                // shadow or entity disables Confirm instead of throwing.
                ConfirmCommand.RaiseCanExecute(this.ChangesMonitorViewModel.HasChanges
                    && this.AdGroupValidationMonitorViewModel.AdGroupShadow != null
                    && this.AdGroupValidationMonitorViewModel.AdGroupShadow.AdGroupEntity != null
                    && this.AdGroupValidationMonitorViewModel.AdGroupShadow.AdGroupEntity.Validate(null, null));
            }
        }

        public override ManagementAction ManagementAction
        {
            // AdGroupAddViewModel overrides this to return New.
            get { return ManagementAction.Edit; }
        }
    }
}
