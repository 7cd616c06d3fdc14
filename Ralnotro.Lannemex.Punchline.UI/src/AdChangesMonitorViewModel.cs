/*
 * Tracks which of seven ad fields have been edited, as one boolean flag per field, and turns them
 * into a single HasChanges answer and a list of field names. Each flag setter acts only when the
 * value actually differs. It then raises its own property notification, followed by the base
 * class's has-changes notification, so anything bound to HasChanges refreshes whenever any flag
 * flips. HasChanges and GetChangedFieldNames read the same flags, so the list is empty exactly
 * when HasChanges is false.
 */
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdChangesMonitorViewModel : ChangesMonitorViewModel
    {
        /// <summary>
        /// Like the other six flags, this backing field starts false, so a new monitor reports no
        /// changes.
        /// </summary>
        private bool _isBelongedCampaignKeyChanged;

        public bool IsBelongedCampaignKeyChanged
        {
            get { return _isBelongedCampaignKeyChanged; }
            set
            {
                // The equality guard stops repeated assignments of the same value from sending
                // notifications; for example, setting true twice notifies only once.
                if (_isBelongedCampaignKeyChanged != value)
                {
                    _isBelongedCampaignKeyChanged = value;
                    this.OnPropertyChanged("IsBelongedCampaignKeyChanged");
                    // This comes after the property's own notification because HasChanges is
                    // derived from this flag and has no setter of its own to announce the change.
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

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

        private bool _isTitleChanged;

        public bool IsTitleChanged
        {
            get { return _isTitleChanged; }
            set
            {
                if (_isTitleChanged != value)
                {
                    _isTitleChanged = value;
                    this.OnPropertyChanged("IsTitleChanged");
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

        private bool _isDescription1Changed;

        public bool IsDescription1Changed
        {
            get { return _isDescription1Changed; }
            set
            {
                if (_isDescription1Changed != value)
                {
                    _isDescription1Changed = value;
                    this.OnPropertyChanged("IsDescription1Changed");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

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

        private bool _isDisplayUrlChanged;

        public bool IsDisplayUrlChanged
        {
            get { return _isDisplayUrlChanged; }
            set
            {
                if (_isDisplayUrlChanged != value)
                {
                    _isDisplayUrlChanged = value;
                    this.OnPropertyChanged("IsDisplayUrlChanged");
                    this.RaiseHasChangesChangedEvent();
                }
            }
        }

        /// <summary>
        /// True when at least one of the seven flags is set; with all flags false the ad counts as
        /// unchanged. The value is recomputed on every read rather than stored.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return IsBelongedCampaignKeyChanged || IsBelongedAdGroupKeyChanged ||
                       IsTitleChanged || IsStatusChanged || IsDescription1Changed || IsDestinationUrlChanged ||
                       IsDisplayUrlChanged;
            }
        }

        /// <summary>
        /// Builds a fresh list on each call, adding an Ad.-prefixed name for each set flag in a
        /// fixed order. For example, with only IsTitleChanged and IsDisplayUrlChanged set it
        /// returns Ad.Title then Ad.DisplayUrl. With no flags set it returns an empty list, not
        /// null.
        /// </summary>
        public override List<string> GetChangedFieldNames()
        {
            var changedFields = new List<string>();
            if (this.IsBelongedCampaignKeyChanged)
            {
                changedFields.Add("Ad.BelongedCampaignKey");
            }
            if (this.IsBelongedAdGroupKeyChanged)
            {
                changedFields.Add("Ad.BelongedAdGroupKey");
            }
            if (this.IsTitleChanged)
            {
                changedFields.Add("Ad.Title");
            }
            if (this.IsStatusChanged)
            {
                changedFields.Add("Ad.Status");
            }
            if (this.IsDescription1Changed)
            {
                changedFields.Add("Ad.Description1");
            }
            if (this.IsDestinationUrlChanged)
            {
                changedFields.Add("Ad.DestinationUrl");
            }
            if (this.IsDisplayUrlChanged)
            {
                changedFields.Add("Ad.DisplayUrl");
            }
            return changedFields;
        }
    }
}
