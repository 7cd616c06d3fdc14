/*
 * Tracks one flag per editable keyword field. Each setter raises its property change and the
 * has-changes notification only when the value actually flips. HasChanges is true when any flag is
 * set, and GetChangedFieldNames turns the set flags into Keyword-prefixed field names in a fixed
 * order for submission.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 记录关键词的哪些字段被修改，只把这些字段作为修改提交。
    /// </summary>
    public class KeywordChangesMonitorViewModel : ChangesMonitorViewModel
    {
        /// <summary>
        /// Flag for whether the keyword's campaign changed; it is sent as
        /// Keyword.BelongedCampaignKey.
        /// </summary>
        private bool _isBelongedCampaignKeyChanged;

        public bool IsBelongedCampaignKeyChanged
        {
            get { return _isBelongedCampaignKeyChanged; }
            set
            {
                if (_isBelongedCampaignKeyChanged != value)
                {
                    _isBelongedCampaignKeyChanged = value;
                    this.OnPropertyChanged("IsBelongedCampaignKeyChanged");
                    // Listeners re-read HasChanges after this, so every flag setter must raise it
                    // for save state to follow.
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        /// <summary>
        /// Flag for whether the keyword's ad group changed.
        /// </summary>
        private bool _isBelongedAdGroupKeyChanged;

        public bool IsBelongedAdGroupKeyChanged
        {
            get { return _isBelongedAdGroupKeyChanged; }
            set
            {
                if (_isBelongedAdGroupKeyChanged != value)
                {
                    _isBelongedAdGroupKeyChanged = value;
                    this.OnPropertyChanged("IsBelongedAdGroupKeyChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        /// <summary>
        /// Flag for whether the keyword's name changed.
        /// </summary>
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

        /// <summary>
        /// Flag for whether the status changed.
        /// </summary>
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

        /// <summary>
        /// Flag for whether the price changed.
        /// </summary>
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

        /// <summary>
        /// Flag for whether the match type changed.
        /// </summary>
        private bool _isMatchTypeChanged;

        public bool IsMatchTypeChanged
        {
            get { return _isMatchTypeChanged; }
            set
            {
                if (_isMatchTypeChanged != value)
                {
                    _isMatchTypeChanged = value;
                    this.OnPropertyChanged("IsMatchTypeChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        /// <summary>
        /// Flag for whether the destination URL changed.
        /// </summary>
        private bool _isDestinationUrlChanged;

        public bool IsDestinationUrlChanged
        {
            get { return _isDestinationUrlChanged; }
            set
            {
                if (_isDestinationUrlChanged != value)
                {
                    _isDestinationUrlChanged = value;
                    this.OnPropertyChanged("IsDestinationUrlChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        public override bool HasChanges
        {
            get
            {
                // Example: with only IsPriceChanged set, this is true and GetChangedFieldNames
                // returns just Keyword.Price.
                return IsBelongedCampaignKeyChanged ||
                       IsBelongedAdGroupKeyChanged ||
                       IsNameChanged ||
                       IsStatusChanged ||
                       IsPriceChanged ||
                       IsMatchTypeChanged ||
                       IsDestinationUrlChanged;
            }
        }

        public override List<string> GetChangedFieldNames()
        {
            // Empty when no flag is set.
            var changedFields = new List<string>();
            if (this.IsBelongedCampaignKeyChanged)
            {
                // Each name is "Keyword." plus the field name. A new tracked field needs a flag, a
                // term in HasChanges and an entry here, or its change is never submitted.
                changedFields.Add("Keyword.BelongedCampaignKey");
            }
            if (this.IsBelongedAdGroupKeyChanged)
            {
                changedFields.Add("Keyword.BelongedAdGroupKey");
            }
            if (this.IsNameChanged)
            {
                // Order is fixed: with name and status both changed, the list is Keyword.Name,
                // then Keyword.Status.
                changedFields.Add("Keyword.Name");
            }
            if (this.IsStatusChanged)
            {
                changedFields.Add("Keyword.Status");
            }
            if (this.IsPriceChanged)
            {
                changedFields.Add("Keyword.Price");
            }
            if (this.IsMatchTypeChanged)
            {
                changedFields.Add("Keyword.MatchType");
            }
            if (this.IsDestinationUrlChanged)
            {
                changedFields.Add("Keyword.DestinationUrl");
            }
            return changedFields;
        }
    }
}
