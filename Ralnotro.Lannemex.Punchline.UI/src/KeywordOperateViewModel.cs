using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Base of the keyword add and edit screens: the keyword, its changes monitor and its validation shadow.
    /// </summary>
    public abstract class KeywordOperateViewModel : EntityEditBaseViewModel
    {
        #region fields

        readonly KeywordChangesMonitorViewModel _keywordChangesMonitorViewModel = new KeywordChangesMonitorViewModel();

        readonly KeywordValidationMonitorViewModel _keywordValidationMonitorViewModel = new KeywordValidationMonitorViewModel();

        KeywordObject _keyword;

        #endregion

        #region property

        public KeywordObject Keyword
        {
            get { return _keyword; }
            set
            {
                if (_keyword == value)
                {
                    return;
                }

                _keyword = value;
                OnPropertyChanged("Keyword");

                // 开始编辑并初始化影子对象和状态信息
                OnEntityObjectChanged();
            }
        }

        public KeywordValidationMonitorViewModel KeywordValidationMonitorViewModel
        {
            get { return _keywordValidationMonitorViewModel; }
        }

        public KeywordChangesMonitorViewModel KeywordChangesMonitorViewModel
        {
            get { return _keywordChangesMonitorViewModel; }
        }

        #endregion

        public override ChangesMonitorViewModel ChangesMonitorViewModel
        {
            get { return _keywordChangesMonitorViewModel; }
        }

        public override SingleValidationMonitorViewModel ValidationMonitorViewModel
        {
            get { return _keywordValidationMonitorViewModel; }
        }

        protected override BaseEntityObject EntityObject
        {
            get { return _keyword; }
        }
    }
}
