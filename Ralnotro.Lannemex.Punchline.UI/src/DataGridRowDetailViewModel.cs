/*
 * Holds per-row detail state: the conflict view model that ConflictInfoViewModelFactory picks for
 * the entity at construction, and two display flags. The flags control whether details and the
 * sync error code are shown.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 表格行详情：冲突信息和同步错误码的显示状态。
    /// </summary>
    public class DataGridRowDetailViewModel : BaseViewModel
    {
        private readonly ConflictInfoViewModel _conflictInfoViewModel;
        private bool _isDetailVisible;
        private bool _isShowSyncErrorCode;

        public DataGridRowDetailViewModel(BaseEntityObject entityObject)
        {
            _conflictInfoViewModel = ConflictInfoViewModelFactory.GetConflictInfoViewModel(entityObject);
        }

        public ConflictInfoViewModel ConflictInfoViewModel
        {
            get { return _conflictInfoViewModel; }
        }

        public bool IsDetailVisible
        {
            get { return _isDetailVisible; }
            set
            {
                // Writing the current value returns without a notification, so a binding that
                // writes back the same value causes no extra refresh.
                if (_isDetailVisible != value)
                {
                    _isDetailVisible = value;
                    OnPropertyChanged("IsDetailVisible");
                }
            }
        }

        public bool IsShowSyncErrorCode
        {
            get { return _isShowSyncErrorCode; }
            set
            {
                // Same rule as IsDetailVisible: a notification is raised only when the value
                // actually changes.
                if (_isShowSyncErrorCode != value)
                {
                    _isShowSyncErrorCode = value;
                    OnPropertyChanged("IsShowSyncErrorCode");
                }
            }
        }
    }
}
