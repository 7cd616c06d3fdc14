/*
 * Tracks two editable account fields, budget and excluded IPs, as flags. Each change of a flag
 * raises its own property notice and the has-changes event, and the flags that are set become the
 * field names submitted with an edit.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 记录账户的哪些字段被修改，只把这些字段作为修改提交。
    /// </summary>
    public class AccountChangesMonitorViewModel : ChangesMonitorViewModel
    {
        private bool _isBudgetChanged;

        public bool IsBudgetChanged
        {
            get { return _isBudgetChanged; }
            set
            {
                // An equal value returns early, so setting the same flag again raises neither
                // notice.
                if (_isBudgetChanged != value)
                {
                    _isBudgetChanged = value;
                    this.OnPropertyChanged("IsBudgetChanged");
                    // Raised after the flag is stored, so listeners that read HasChanges see the
                    // new value.
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isExcludeIPChanged;

        public bool IsExcludeIPChanged
        {
            get { return _isExcludeIPChanged; }
            set
            {
                if (_isExcludeIPChanged != value)
                {
                    _isExcludeIPChanged = value;
                    this.OnPropertyChanged("IsExcludeIPChanged");
                    // Same order as for the budget flag: store the value, raise the property
                    // notice, then the has-changes event.
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        public override bool HasChanges
        {
            get
            {
                return IsBudgetChanged ||
                       IsExcludeIPChanged;
            }
        }

        /// <summary>
        /// Builds a new list on each call, with the budget before ExcludeIP. With no flags set the
        /// list is empty, which matches HasChanges being false.
        /// </summary>
        public override List<string> GetChangedFieldNames()
        {
            var changedFields = new List<string>();
            if (this.IsBudgetChanged)
            {
                changedFields.Add("Account.Budget");
            }
            if (this.IsExcludeIPChanged)
            {
                changedFields.Add("Account.ExcludeIP");
            }
            return changedFields;
        }
    }
}
