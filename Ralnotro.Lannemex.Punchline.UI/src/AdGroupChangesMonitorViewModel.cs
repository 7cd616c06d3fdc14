/*
 * Holds one flag per editable ad group field. Each setter notifies only when its value actually
 * flips, and it raises both its own property change and the has-changes event so that listeners
 * re-read the combined state. HasChanges is true when any flag is set, and GetChangedFieldNames
 * turns the set flags into qualified field names.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 记录推广组的哪些字段被修改，只把这些字段作为修改提交。
    /// </summary>
    public class AdGroupChangesMonitorViewModel : ChangesMonitorViewModel
    {
        /// <summary>
        /// Backing flag for the owning campaign key; like every flag here it starts false, so a
        /// fresh monitor reports no changes.
        /// </summary>
        private bool _isBelongedCampaignKeyChanged;

        public bool IsBelongedCampaignKeyChanged
        {
            get { return _isBelongedCampaignKeyChanged; }
            set
            {
                // Equality guard: assigning the current value raises nothing, so repeated sets do
                // not fire change notifications again.
                if (_isBelongedCampaignKeyChanged != value)
                {
                    _isBelongedCampaignKeyChanged = value;
                    this.OnPropertyChanged("IsBelongedCampaignKeyChanged");
                    // The has-changes event follows the property notification on every flip,
                    // including true to false, so clearing the last flag lets listeners see
                    // HasChanges become false.
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isNameChanged;

        public bool IsNameChanged
        {
            get { return _isNameChanged; }
            set
            {
                if (_isNameChanged != value)
                {
                    _isNameChanged = value;
                    this.OnPropertyChanged("IsNameChanged");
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

        private bool _isPriceChanged;

        public bool IsPriceChanged
        {
            get { return _isPriceChanged; }
            set
            {
                if (_isPriceChanged != value)
                {
                    _isPriceChanged = value;
                    this.OnPropertyChanged("IsPriceChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        private bool _isNegativeKeywordsChanged;

        public bool IsNegativeKeywordsChanged
        {
            get { return _isNegativeKeywordsChanged; }
            set
            {
                if (_isNegativeKeywordsChanged != value)
                {
                    _isNegativeKeywordsChanged = value;
                    this.OnPropertyChanged("IsNegativeKeywordsChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        /// <summary>
        /// Exact negative keywords are tracked separately from the plain negative keyword list
        /// above and map to their own field name.
        /// </summary>
        private bool _isExactNegativeKeywordsChanged;

        public bool IsExactNegativeKeywordsChanged
        {
            get { return _isExactNegativeKeywordsChanged; }
            set
            {
                if (_isExactNegativeKeywordsChanged != value)
                {
                    _isExactNegativeKeywordsChanged = value;
                    this.OnPropertyChanged("IsExactNegativeKeywordsChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        public override bool HasChanges
        {
            get
            {
                // Plain OR over the six flags, computed on each read rather than stored, so it
                // cannot drift from them.
                return IsBelongedCampaignKeyChanged ||
                       IsNameChanged ||
                       IsStatusChanged ||
                       IsPriceChanged ||
                       IsNegativeKeywordsChanged ||
                       IsExactNegativeKeywordsChanged;
            }
        }

        /// <summary>
        /// Builds a fresh list on each call in fixed declaration order, independent of edit order;
        /// for example, with only price and name changed it returns "AdGroup.Name" then
        /// "AdGroup.Price".
        /// </summary>
        public override List<string> GetChangedFieldNames()
        {
            var changedFields = new List<string>();
            if (this.IsBelongedCampaignKeyChanged)
            {
                // Each entry is the "AdGroup." prefix plus the field, one per set flag, so the
                // list never holds duplicates.
                changedFields.Add("AdGroup.BelongedCampaignKey");
            }
            if (this.IsNameChanged)
            {
                changedFields.Add("AdGroup.Name");
            }
            if (this.IsStatusChanged)
            {
                changedFields.Add("AdGroup.Status");
            }
            if (this.IsPriceChanged)
            {
                changedFields.Add("AdGroup.Price");
            }
            if (this.IsNegativeKeywordsChanged)
            {
                changedFields.Add("AdGroup.NegativeKeywords");
            }
            if (this.IsExactNegativeKeywordsChanged)
            {
                changedFields.Add("AdGroup.ExactNegativeKeywords");
            }
            // An empty list, not null, comes back when no flag is set.
            return changedFields;
        }
    }
}
