/*
 * Edit view model for one ad. It plugs the ad change monitor and validation monitor into
 * EntityEditBaseViewModel through the overridden properties, and its Ad setter hands a new object
 * to the base to start editing. AdAddViewModel derives from it and replaces the confirm rule and
 * the action.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 编辑单个创意
    /// </summary>
    public class AdEditViewModel : EntityEditBaseViewModel
    {
        #region fields

        /// <summary>
        /// Created once per view model and exposed under its own type and the base
        /// ChangesMonitorViewModel type, so both properties return the same instance.
        /// </summary>
        readonly AdChangesMonitorViewModel _adChangesMonitorViewModel = new AdChangesMonitorViewModel();

        readonly AdValidationMonitorViewModel _adValidationMonitorViewModel = new AdValidationMonitorViewModel();

        AdObject _ad;

        #endregion

        #region property

        public AdObject Ad
        {
            get { return _ad; }
            set
            {
                // Assigning the same reference again returns early, so an edit in progress is not
                // restarted and no change notice is raised.
                if (_ad == value)
                {
                    return;
                }

                _ad = value;
                OnPropertyChanged("Ad");

                // 开始编辑并初始化影子对象和状态信息
                OnEntityObjectChanged();
            }
        }

        public AdValidationMonitorViewModel AdValidationMonitorViewModel
        {
            get { return _adValidationMonitorViewModel; }
        }

        public AdChangesMonitorViewModel AdChangesMonitorViewModel
        {
            get { return _adChangesMonitorViewModel; }
        }

        #endregion

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _adChangesMonitorViewModel; }
        }

        public override SingleValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return _adValidationMonitorViewModel; }
        }

        /// <summary>
        /// Gives the base class the current ad object, which is null until Ad is set.
        /// </summary>
        protected override BaseEntityObject EntityObject
        {
            get { return _ad; }
        }

        /// <summary>
        /// 有修改并且影子对象通过校验时才能确认
        /// </summary>
        protected override void RefreshConfirmCommandStatus()
        {
            // If either the monitor or the command is missing, as before the command is created,
            // nothing is raised.
            if (this.ChangesMonitorViewModel != null && ConfirmCommand != null)
            {
                // The && chain stops at the first false term, so Validate runs only when there are
                // changes and the shadow and its entity both exist. For example, an unchanged ad
                // leaves the command disabled without validating.
                ConfirmCommand.RaiseCanExecute(this.ChangesMonitorViewModel.HasChanges
                    && this.AdValidationMonitorViewModel.AdShadow != null
                    && this.AdValidationMonitorViewModel.AdShadow.AdEntity != null
                    && this.AdValidationMonitorViewModel.AdShadow.AdEntity.Validate(null, null));
            }
        }

        /// <summary>
        /// Tells the base class that this edits an existing ad; AdAddViewModel overrides it.
        /// </summary>
        public override ManagementAction ManagementAction
        {
            get { return ManagementAction.Edit; }
        }
    }
}
