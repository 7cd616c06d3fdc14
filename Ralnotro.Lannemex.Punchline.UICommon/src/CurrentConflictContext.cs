/*
 * Holds one observable flag telling whether the current account has a conflict; setting it raises
 * a HasConflict change notification only when the value actually changes.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CurrentConflictContext:BaseModel
    {
        private bool _hasConflict;
        /// <summary>
        /// 标识当前账户是否出现冲突
        /// </summary>
        public bool HasConflict
        {
            get { return _hasConflict; }
            set
            {
                if (_hasConflict != value)
                {
                    _hasConflict = value;
                    OnPropertyChanged("HasConflict");
                }
            }
        }
    }
}
