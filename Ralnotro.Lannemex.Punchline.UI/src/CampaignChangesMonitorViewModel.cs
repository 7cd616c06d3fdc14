/*
 * Tracks one flag per editable campaign field, from name through region. Each setter raises its
 * own property change plus the has-changes event only when the value really flips. HasChanges
 * combines all seven flags with OR, and GetChangedFieldNames turns the set flags into
 * "Campaign."-prefixed names.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 记录推广计划的哪些字段被修改，只把这些字段作为修改提交。
    /// </summary>
    public class CampaignChangesMonitorViewModel : ChangesMonitorViewModel
    {
        /// <summary>
        /// All flags start false, so a fresh monitor reports no changes and an empty name list.
        /// </summary>
        private bool _isNameChanged;

        public bool IsNameChanged
        {
            get { return _isNameChanged; }
            set
            {
                // Equality guard: assigning the current value raises nothing, so repeated sets
                // cause no extra notifications.
                if (_isNameChanged != value)
                {
                    _isNameChanged = value;
                    this.OnPropertyChanged("IsNameChanged");
                    // Raised on both true and false transitions, so clearing the last set flag
                    // lets listeners see HasChanges turn false.
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isStatusChanged;

        public bool IsStatusChanged
        {
            get { return _isStatusChanged; }
            set
            {
                if (_isStatusChanged != value)
                {
                    _isStatusChanged = value;
                    this.OnPropertyChanged("IsStatusChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isBudgetChanged;

        public bool IsBudgetChanged
        {
            get { return _isBudgetChanged; }
            set
            {
                if (_isBudgetChanged != value)
                {
                    _isBudgetChanged = value;
                    this.OnPropertyChanged("IsBudgetChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        /// <summary>
        /// Start and end dates are tracked independently, so changing one marks only its own field.
        /// </summary>
        private bool _isStartDateChanged;

        public bool IsStartDateChanged
        {
            get { return _isStartDateChanged; }
            set
            {
                if (_isStartDateChanged != value)
                {
                    _isStartDateChanged = value;
                    this.OnPropertyChanged("IsStartDateChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isEndDateChanged;

        public bool IsEndDateChanged
        {
            get { return _isEndDateChanged; }
            set
            {
                if (_isEndDateChanged != value)
                {
                    _isEndDateChanged = value;
                    this.OnPropertyChanged("IsEndDateChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isScheduleChanged;

        public bool IsScheduleChanged
        {
            get { return _isScheduleChanged; }
            set
            {
                if (_isScheduleChanged != value)
                {
                    _isScheduleChanged = value;
                    this.OnPropertyChanged("IsScheduleChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isRegionChanged;

        public bool IsRegionChanged
        {
            get { return _isRegionChanged; }
            set
            {
                if (_isRegionChanged != value)
                {
                    _isRegionChanged = value;
                    this.OnPropertyChanged("IsRegionChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        public override bool HasChanges
        {
            get
            {
                // Computed on each read from the seven flags, so it cannot disagree with them; a
                // single true flag is enough.
                return IsNameChanged ||
                       IsStatusChanged ||
                       IsBudgetChanged ||
                       IsStartDateChanged ||
                       IsEndDateChanged ||
                       IsScheduleChanged ||
                       IsRegionChanged;
            }
        }

        /// <summary>
        /// Builds a new list on each call in fixed order, independent of edit order; for example,
        /// with the end date and budget changed it returns "Campaign.Budget" then
        /// "Campaign.EndDate".
        /// </summary>
        public override List<string> GetChangedFieldNames()
        {
            var changedFields = new List<string>();
            if (this.IsNameChanged)
            {
                // There is one entry per set flag, each the "Campaign." prefix plus the field
                // name, so the list never holds duplicates.
                changedFields.Add("Campaign.Name");
            }
            if (this.IsStatusChanged)
            {
                changedFields.Add("Campaign.Status");
            }
            if (this.IsBudgetChanged)
            {
                changedFields.Add("Campaign.Budget");
            }
            if (this.IsStartDateChanged)
            {
                changedFields.Add("Campaign.StartDate");
            }
            if (this.IsEndDateChanged)
            {
                changedFields.Add("Campaign.EndDate");
            }
            if (this.IsScheduleChanged)
            {
                changedFields.Add("Campaign.Schedule");
            }
            if (this.IsRegionChanged)
            {
                changedFields.Add("Campaign.Region");
            }
            // The list is empty, not null, when nothing has changed.
            return changedFields;
        }
    }
}
