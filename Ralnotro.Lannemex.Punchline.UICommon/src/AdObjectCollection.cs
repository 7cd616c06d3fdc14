/*
 * Keeps one editable summary of seven fields across a set of Ad entities, each field held as a
 * CollectionProperty whose Value is the shared value and whose IsSame says whether every item
 * agrees. Data flows in by the Refresh methods, which read the items on creation and after every
 * collection change, and flows out by the property setters, which either write the chosen value
 * into every Ad or rebuild the summary from the items. Both directions raise OnPropertyChanged
 * with the property's name. At creation, refresh and validation routines are registered under
 * those same names in inherited maps. Validators check only shared values, and the two Repair
 * methods can rewrite a shared URL through its setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdObjectCollection : EntityObjectCollection
    {
        #region Constructor
        /// <summary>
        /// The base constructor runs first, then OnCreate computes the initial summaries and
        /// registers the name-keyed routines.
        /// </summary>
        public AdObjectCollection():base()
        {
            OnCreate();
        }
        #endregion

        #region IProperty
        /// <summary>
        /// Each field starts as a fresh CollectionProperty. The public setters replace the whole
        /// instance, so a caller's object becomes the live state that the Refresh methods then
        /// mutate.
        /// </summary>
        private CollectionProperty<string> _title = new CollectionProperty<string>();
        private CollectionProperty<string> _description1 = new CollectionProperty<string>();
        private CollectionProperty<string> _destinationUrl = new CollectionProperty<string>();
        private CollectionProperty<string> _displayUrl = new CollectionProperty<string>();
        private CollectionProperty<int> _belongedCampaignKey = new CollectionProperty<int>();
        private CollectionProperty<int> _belongedAdGroupKey = new CollectionProperty<int>();
        private CollectionProperty<bool> _isEnabled = new CollectionProperty<bool>();

        /// <summary>
        /// The setter does nothing, not even notify, when Equals reports the new instance equal to
        /// the current one. Title, IsEnabled and the URL and description setters have no such
        /// guard.
        /// </summary>
        public CollectionProperty<int> BelongedCampaignKey
        {
            get { return _belongedCampaignKey; }
            set
            {
                if (!_belongedCampaignKey.Equals(value))
                {
                    _belongedCampaignKey = value;
                    // IsSame true means the caller picked one value for all items, so it is pushed
                    // down. Otherwise the caller's Value is overwritten by what the items hold.
                    if (_belongedCampaignKey.IsSame)
                    {
                        SetBelongedCampaignKey();
                    }
                    else
                    {
                        RefreshBelongedCampaignKey();
                    }
                    // On the refresh path the listeners get two notifications, one from
                    // RefreshBelongedCampaignKey and one here.
                    OnPropertyChanged("BelongedCampaignKey");
                }
            }
        }
        /// <summary>
        /// Sets Value from the first item, then scans the rest until one differs. For keys 5, 5, 7:
        /// Value becomes 5 with IsSame true, the second item matches, and the third clears IsSame
        /// and stops the scan, leaving Value at 5. With no items the loop body never runs, so the
        /// previous Value and IsSame stay as they were. Every item's Entity is expected to be an
        /// Ad.
        /// </summary>
        private void RefreshBelongedCampaignKey()
        {
            bool isFirstValue = true;
            Ad ad;
            foreach (BaseEntityObject adObject in this.Items)
            {
                ad = adObject.Entity as Ad;
                if (isFirstValue)
                {
                    // The first item seeds both the value and the agreement flag, so leftovers
                    // from an earlier state do not survive a non-empty scan.
                    _belongedCampaignKey.Value = ad.BelongedCampaignKey;
                    _belongedCampaignKey.IsSame = true;
                    isFirstValue = false;
                }
                else
                {
                    // Once one item differs, the rest cannot change the result, hence the break.
                    if (_belongedCampaignKey.Value != ad.BelongedCampaignKey)
                    {
                        _belongedCampaignKey.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("BelongedCampaignKey");

        }
        /// <summary>
        /// Writes the shared key into every Ad. Its own IsSame guard makes it a no-op when the
        /// collection is mixed, even if called from elsewhere.
        /// </summary>
        private void SetBelongedCampaignKey()
        {
            if (_belongedCampaignKey.IsSame)
            {
                Ad ad;
                foreach (BaseEntityObject adObject in this.Items)
                {
                    ad = adObject.Entity as Ad;
                    ad.BelongedCampaignKey = _belongedCampaignKey.Value;
                }
            }
        }

        /// <summary>
        /// Same pattern as BelongedCampaignKey, including the Equals guard that suppresses both the
        /// update and the notification.
        /// </summary>
        public CollectionProperty<int> BelongedAdGroupKey
        {
            get { return _belongedAdGroupKey; }
            set
            {
                if (!_belongedAdGroupKey.Equals(value))
                {
                    _belongedAdGroupKey = value;
                    if (_belongedAdGroupKey.IsSame)
                    {
                        SetBelongedAdGroupKey();
                    }
                    else
                    {
                        RefreshBelongedAdGroupKey();
                    }
                    OnPropertyChanged("BelongedAdGroupKey");
                }
            }
        }
        /// <summary>
        /// Same scan as RefreshBelongedCampaignKey, over each Ad's BelongedAdGroupKey.
        /// </summary>
        private void RefreshBelongedAdGroupKey()
        {
            bool isFirstValue = true;
            Ad ad;
            foreach (BaseEntityObject adObject in this.Items)
            {
                ad = adObject.Entity as Ad;
                if (isFirstValue)
                {
                    _belongedAdGroupKey.Value = ad.BelongedAdGroupKey;
                    _belongedAdGroupKey.IsSame = true;
                    isFirstValue = false;
                }
                else
                {
                    if (_belongedAdGroupKey.Value != ad.BelongedAdGroupKey)
                    {
                        _belongedAdGroupKey.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("BelongedAdGroupKey");

        }
        private void SetBelongedAdGroupKey()
        {
            if (_belongedAdGroupKey.IsSame)
            {
                Ad ad;
                foreach (BaseEntityObject adObject in this.Items)
                {
                    ad = adObject.Entity as Ad;
                    ad.BelongedAdGroupKey = _belongedAdGroupKey.Value;
                }
            }
        }

        /// <summary>
        /// Without an equality guard, assigning even the current instance again re-runs the push or
        /// refresh and notifies.
        /// </summary>
        public CollectionProperty<string> Title
        {
            get { return _title; }
            set
            {
                _title = value;
                if (_title.IsSame)
                {
                    SetTitle();
                }
                else
                {
                    RefreshTitle();
                }
                OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// String comparison with != is by value and ordinal, so titles that differ only in case
        /// count as different, and two null titles count as equal.
        /// </summary>
        private void RefreshTitle()
        {
            bool isFirstValue = true;
            Ad ad;
            foreach (BaseEntityObject adObject in this.Items)
            {
                ad = adObject.Entity as Ad;
                if (isFirstValue)
                {
                    _title.Value = ad.Title;
                    _title.IsSame = true;
                    isFirstValue = false;
                }
                else
                {
                    if (_title.Value != ad.Title)
                    {
                        _title.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("Title");

        }
        /// <summary>
        /// Overwrites every Ad's Title with the shared value; items are not checked for a change
        /// before writing.
        /// </summary>
        private void SetTitle()
        {
            if (_title.IsSame)
            {
                Ad ad;
                foreach (BaseEntityObject adObject in this.Items)
                {
                    ad = adObject.Entity as Ad;
                    ad.Title = _title.Value;
                }
            }
        }

        public CollectionProperty<bool> IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                if (_isEnabled.IsSame)
                {
                    SetIsEnabled();
                }
                else
                {
                    RefreshIsEnabled();
                }
                OnPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// With bool values, one scan decides whether all items are enabled, all disabled, or mixed
        /// (IsSame false).
        /// </summary>
        private void RefreshIsEnabled()
        {
            bool isFirstValue = true;
            Ad ad;
            foreach (BaseEntityObject adObject in this.Items)
            {
                ad = adObject.Entity as Ad;
                if (isFirstValue)
                {
                    _isEnabled.Value = ad.IsEnabled;
                    _isEnabled.IsSame = true;
                    isFirstValue = false;
                }
                else
                {
                    if (_isEnabled.Value != ad.IsEnabled)
                    {
                        _isEnabled.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("IsEnabled");

        }
        /// <summary>
        /// Applies a single enabled state to all items only when a shared value was chosen.
        /// </summary>
        private void SetIsEnabled()
        {
            if (_isEnabled.IsSame)
            {
                Ad ad;
                foreach (BaseEntityObject adObject in this.Items)
                {
                    ad = adObject.Entity as Ad;
                    ad.IsEnabled = _isEnabled.Value;
                }
            }
        }

        /// <summary>
        /// Same behaviour as the Title setter, for Description1.
        /// </summary>
        public CollectionProperty<string> Description1
        {
            get { return _description1; }
            set
            {
                _description1 = value;
                if (_description1.IsSame)
                {
                    SetDescription1();
                }
                else
                {
                    RefreshDescription1();
                }
                OnPropertyChanged("Description1");
            }
        }
        /// <summary>
        /// Same first-item-seeds-then-compare scan as RefreshTitle, over Description1.
        /// </summary>
        private void RefreshDescription1()
        {
            bool isFirstValue = true;
            Ad ad;
            foreach (BaseEntityObject adObject in this.Items)
            {
                ad = adObject.Entity as Ad;
                if (isFirstValue)
                {
                    _description1.Value = ad.Description1;
                    _description1.IsSame = true;
                    isFirstValue = false;
                }
                else
                {
                    if (_description1.Value != ad.Description1)
                    {
                        _description1.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("Description1");

        }
        private void SetDescription1()
        {
            if (_description1.IsSame)
            {
                Ad ad;
                foreach (BaseEntityObject adObject in this.Items)
                {
                    ad = adObject.Entity as Ad;
                    ad.Description1 = _description1.Value;
                }
            }
        }

        /// <summary>
        /// Same behaviour as the Title setter. RepairDestinationUrl also routes through this
        /// setter, so a repair reaches every Ad.
        /// </summary>
        public CollectionProperty<string> DestinationUrl
        {
            get { return _destinationUrl; }
            set
            {
                _destinationUrl = value;
                if (_destinationUrl.IsSame)
                {
                    SetDestinationUrl();
                }
                else
                {
                    RefreshDestinationUrl();
                }
                OnPropertyChanged("DestinationUrl");
            }
        }
        /// <summary>
        /// Same scan as RefreshTitle, over DestinationUrl.
        /// </summary>
        private void RefreshDestinationUrl()
        {
            bool isFirstValue = true;
            Ad ad;
            foreach (BaseEntityObject adObject in this.Items)
            {
                ad = adObject.Entity as Ad;
                if (isFirstValue)
                {
                    _destinationUrl.Value = ad.DestinationUrl;
                    _destinationUrl.IsSame = true;
                    isFirstValue = false;
                }
                else
                {
                    if (_destinationUrl.Value != ad.DestinationUrl)
                    {
                        _destinationUrl.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("DestinationUrl");

        }
        private void SetDestinationUrl()
        {
            if (_destinationUrl.IsSame)
            {
                Ad ad;
                foreach (BaseEntityObject adObject in this.Items)
                {
                    ad = adObject.Entity as Ad;
                    ad.DestinationUrl = _destinationUrl.Value;
                }
            }
        }

        /// <summary>
        /// Same behaviour as the Title setter. RepairDisplayUrl also routes through this setter.
        /// </summary>
        public CollectionProperty<string> DisplayUrl
        {
            get { return _displayUrl; }
            set
            {
                _displayUrl = value;
                if (_displayUrl.IsSame)
                {
                    SetDisplayUrl();
                }
                else
                {
                    RefreshDisplayUrl();
                }
                OnPropertyChanged("DisplayUrl");
            }
        }
        /// <summary>
        /// Same scan as RefreshTitle, over DisplayUrl.
        /// </summary>
        private void RefreshDisplayUrl()
        {
            bool isFirstValue = true;
            Ad ad;
            foreach (BaseEntityObject adObject in this.Items)
            {
                ad = adObject.Entity as Ad;
                if (isFirstValue)
                {
                    _displayUrl.Value = ad.DisplayUrl;
                    _displayUrl.IsSame = true;
                    isFirstValue = false;
                }
                else
                {
                    if (_displayUrl.Value != ad.DisplayUrl)
                    {
                        _displayUrl.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("DisplayUrl");

        }
        private void SetDisplayUrl()
        {
            if (_displayUrl.IsSame)
            {
                Ad ad;
                foreach (BaseEntityObject adObject in this.Items)
                {
                    ad = adObject.Entity as Ad;
                    ad.DisplayUrl = _displayUrl.Value;
                }
            }
        }
        #endregion
        #region Public Method
        #endregion

        #region Internal Function

        /// <summary>
        /// The base handler runs first. All seven summaries are then rebuilt so that they match the
        /// new membership, and each rebuild raises its own notification.
        /// </summary>
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            RefreshProperties();
        }

        /// <summary>
        /// Overridden with an empty body, so calling it on this collection has no effect.
        /// </summary>
        public override void ReNotifyError()
        {
        }

        #region Property Method

        /// <summary>
        /// Each refresh reads only its own field, so the order of these calls does not affect the
        /// results.
        /// </summary>
        private void RefreshProperties()
        {
            RefreshBelongedCampaignKey();
            RefreshBelongedAdGroupKey();
            RefreshTitle();
            RefreshIsEnabled();
            RefreshDescription1();
            RefreshDestinationUrl();
            RefreshDisplayUrl();
        }
        #endregion

        #region Initilization
        /// <summary>
        /// Refreshing comes first. With no items yet, the refresh loops leave every field at its
        /// default.
        /// </summary>
        private void OnCreate()
        {
            RefreshProperties();
            CreateValidationFunctionMapping();
            CreatePropertyRefreshFunctionMapping();
        }

        /// <summary>
        /// Keys match the names passed to OnPropertyChanged, so a lookup by property name finds the
        /// routine that rebuilds that summary.
        /// </summary>
        private void CreatePropertyRefreshFunctionMapping()
        {
            PropertyRefreshFunctionMapping["BelongedCampaignKey"] = RefreshBelongedCampaignKey;
            PropertyRefreshFunctionMapping["BelongedAdGroupKey"] = RefreshBelongedAdGroupKey;
            PropertyRefreshFunctionMapping["Title"] = RefreshTitle;
            PropertyRefreshFunctionMapping["IsEnabled"] = RefreshIsEnabled;
            PropertyRefreshFunctionMapping["Description1"] = RefreshDescription1;
            PropertyRefreshFunctionMapping["DestinationUrl"] = RefreshDestinationUrl;
            PropertyRefreshFunctionMapping["DisplayUrl"] = RefreshDisplayUrl;
        }

        /// <summary>
        /// Only the four text fields get validators. The two keys and IsEnabled have no entry here.
        /// </summary>
        private void CreateValidationFunctionMapping()
        {
            ValidationFunctionMapping["Title"] = ValidateTitle;
            ValidationFunctionMapping["Description1"] = ValidateDescription1;
            ValidationFunctionMapping["DestinationUrl"] = ValidateDestinationUrl;
            ValidationFunctionMapping["DisplayUrl"] = ValidateDisplayUrl;
        }

        #endregion
        #endregion

        #region Validate
        /// <summary>
        /// An empty string means no error. When the items hold mixed titles there is no single
        /// value to check, so none is reported. The result depends only on the error code, which is
        /// turned into a message by ErrorDetailDefination.
        /// </summary>
        private string ValidateTitle()
        {
            if (!Title.IsSame)
            {
                return string.Empty;
            }

            ErrorCode code = ErrorCode.CommonSuccess;
            bool isOk = EntityValidation.ValidateAdTitle(Title.Value, out code);
            return code == ErrorCode.CommonSuccess ? string.Empty : ErrorDetailDefination.GetErrorDescription(code);
        }

        /// <summary>
        /// Same rules as ValidateTitle, using the description validator.
        /// </summary>
        private string ValidateDescription1()
        {
            if (!Description1.IsSame)
            {
                return string.Empty;
            }
            ErrorCode code = ErrorCode.CommonSuccess;
            bool isOk = EntityValidation.ValidateAdDescription1(Description1.Value, out code);
            return code == ErrorCode.CommonSuccess ? string.Empty : ErrorDetailDefination.GetErrorDescription(code);
        }

        /// <summary>
        /// Validates the shared destination URL first. Only if that passes is its host compared
        /// against the domains known for the owning account.
        /// </summary>
        private string ValidateDestinationUrl()
        {
            if (!DestinationUrl.IsSame)
            {
                return string.Empty;
            }
            ErrorCode code = ErrorCode.CommonSuccess;
            bool isRepairable = false;

            bool isOk = EntityValidation.ValidateAdDestinationUrl(DestinationUrl.Value ,out code, out isRepairable);
            // 检查域名一致性
            if (isOk)
            {
                // A null or empty domain list skips the domain check, so the URL passes on format
                // alone.
                List<string> domains = AccountDomainCache.Instance.GetAccountDomains(this.BelongedAccountKey); 
                if (domains != null && domains.Count > 0)
                {
                    bool currDomainOk = false;
                    // One matching domain is enough. With two domains where the second matches,
                    // the first comparison fails, the second sets currDomainOk, and the loop ends.
                    foreach (string domain in domains)
                    {
                        if (UrlUtility.IsHostSame(domain, this.DestinationUrl.Value))
                        {
                            currDomainOk = true;
                            break;
                        }
                    }
                    // Reached only when format validation succeeded, so a format error is never
                    // replaced by the domain error.
                    if (!currDomainOk)
                    {
                        code = ErrorCode.DestinationUrlNotInAccountDomain;
                    }
                }
            }

            return code == ErrorCode.CommonSuccess ? string.Empty : ErrorDetailDefination.GetErrorDescription(code);
        }

        /// <summary>
        /// Same two-stage check as ValidateDestinationUrl, applied to the shared display URL, with
        /// its own domain error code.
        /// </summary>
        private string ValidateDisplayUrl()
        {
            if (!DisplayUrl.IsSame)
            {
                return string.Empty;
            }
            ErrorCode code = ErrorCode.CommonSuccess;
            bool isRepairable = false;

            bool isOk = EntityValidation.ValidateAdDisplayUrl(DisplayUrl.Value, out code, out isRepairable);
            // 检查域名一致性
            if (isOk)
            {
                List<string> domains = AccountDomainCache.Instance.GetAccountDomains(this.BelongedAccountKey);
                if (domains != null && domains.Count > 0)
                {
                    bool currDomainOk = false;
                    foreach (string domain in domains)
                    {
                        if (UrlUtility.IsHostSame(domain, this.DisplayUrl.Value))
                        {
                            currDomainOk = true;
                            break;
                        }
                    }
                    if (!currDomainOk)
                    {
                        code = ErrorCode.DisplayUrlNotInAccountDomain;
                    }
                }
            }
            return code == ErrorCode.CommonSuccess ? string.Empty : ErrorDetailDefination.GetErrorDescription(code);
        }


        /// <summary>
        /// For an update, repair runs only if "Ad.DestinationUrl" is among the changed properties.
        /// Any other operation action proceeds, and a mixed collection is left untouched.
        /// </summary>
        public void RepairDestinationUrl()
        {
            if (this.ChangeInfo.OperationAction == OperationActionType.Update &&
                !this.ChangeInfo.ChangedProperties.Contains("Ad.DestinationUrl"))
            {
                return;
            }
            if (!this.DestinationUrl.IsSame)
            {
                return;
            }
            ErrorCode code = ErrorCode.CommonSuccess;
            bool isRepairable = false;

            bool isOk = EntityValidation.ValidateAdDestinationUrl(DestinationUrl.Value, out code, out isRepairable);
            // Repair happens only when the validator marks the value as repairable, whatever its
            // pass or fail result.
            if(isRepairable)
            {
                bool hasProtocol = false;
                foreach (string prefix in EntityLimitation.AdDescriptionUrlPrefixs)
                {
                    if (prefix.Length > DestinationUrl.Value.Length)
                    {
                        string subValue = prefix.Substring(0, DestinationUrl.Value.Length);
                        if (subValue == DestinationUrl.Value)
                        {
                            hasProtocol = true;
                            break;
                        }
                    }
                }
                if (!hasProtocol)
                {
                    // Assigning a new instance with IsSame true goes through the setter, which
                    // writes the repaired URL into every Ad and raises the DestinationUrl
                    // notification.
                    this.DestinationUrl = new CollectionProperty<string>() { IsSame = true, Value = "http://" + EntityRepairCenter.RepairUrl(DestinationUrl.Value) };
                }
            }
        }

        /// <summary>
        /// Same gating and repair rules as RepairDestinationUrl, keyed on "Ad.DisplayUrl" and
        /// checked against the display URL prefixes.
        /// </summary>
        public void RepairDisplayUrl()
        {
            if (this.ChangeInfo.OperationAction == OperationActionType.Update &&
                 !this.ChangeInfo.ChangedProperties.Contains("Ad.DisplayUrl"))
            {
                return;
            }
            if (!this.DisplayUrl.IsSame)
            {
                return;
            }
            ErrorCode code = ErrorCode.CommonSuccess;
            bool isRepairable = false;

            bool isOk = EntityValidation.ValidateAdDisplayUrl(DisplayUrl.Value, out code, out isRepairable);
            if (isRepairable)
            {
                bool hasProtocol = false;
                foreach (string prefix in EntityLimitation.AdDisplayUrlPrefixs)
                {
                    if (prefix.Length > DisplayUrl.Value.Length)
                    {
                        string subValue = prefix.Substring(0, DisplayUrl.Value.Length);
                        if (subValue == DisplayUrl.Value)
                        {
                            hasProtocol = true;
                            break;
                        }
                    }
                }
                if (!hasProtocol)
                {
                    // As in RepairDestinationUrl, the setter spreads the repaired value to all
                    // items and notifies.
                    this.DisplayUrl = new CollectionProperty<string>() { IsSame = true, Value = "http://" + EntityRepairCenter.RepairUrl(DisplayUrl.Value) };
                }
            }
        }
        #endregion
    }
}
