/*
 * Holds the campaign being edited with one changes monitor and one validation monitor per
 * instance. Each monitor is exposed under a campaign-specific name and through the base class's
 * abstract overrides. Setting Campaign to a different object raises the property notification,
 * then calls OnEntityObjectChanged so editing restarts on the new entity.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Base of the campaign edit screen: the campaign, its changes monitor and its validation shadow.
    /// </summary>
    public abstract class CampaignOperateViewModel : EntityEditBaseViewModel
    {
        #region fields

        /// <summary>
        /// Field initializers run before the base constructor, so when EntityEditBaseViewModel's
        /// constructor subscribes through the ChangesMonitorViewModel override, this instance
        /// already exists.
        /// </summary>
        readonly CampaignChangesMonitorViewModel _campaignChangesMonitorViewModel = new CampaignChangesMonitorViewModel();

        readonly CampaignValidationMonitorViewModel _campaignValidationMonitorViewModel = new CampaignValidationMonitorViewModel();

        CampaignObject _campaign;

        #endregion

        #region property

        public CampaignObject Campaign
        {
            get { return _campaign; }
            set
            {
                // Assigning the same object returns early, so the edit in progress is not
                // cancelled and restarted.
                if (_campaign == value)
                {
                    return;
                }

                _campaign = value;
                OnPropertyChanged("Campaign");

                // 开始编辑并初始化影子对象和状态信息
                OnEntityObjectChanged();
            }
        }

        public CampaignValidationMonitorViewModel CampaignValidationMonitorViewModel
        {
            get { return _campaignValidationMonitorViewModel; }
        }

        public CampaignChangesMonitorViewModel CampaignChangesMonitorViewModel
        {
            get { return _campaignChangesMonitorViewModel; }
        }

        #endregion

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _campaignChangesMonitorViewModel; }
        }

        public override SingleValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return _campaignValidationMonitorViewModel; }
        }

        protected override BaseEntityObject EntityObject
        {
            get { return _campaign; }
        }
    }
}
