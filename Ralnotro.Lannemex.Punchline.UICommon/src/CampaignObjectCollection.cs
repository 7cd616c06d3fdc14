/*
 * Presents several selected campaign entities as one editable object, where each campaign field is
 * held in a CollectionProperty that pairs a shared Value with an IsSame flag. Each Refresh method
 * reads the field from every item and sets IsSame false as soon as one item differs from the
 * first. Each Set method writes the shared Value back into every campaign. Assigning a property
 * runs either the write-back or the recompute, and any change to the collection recomputes all
 * seven fields. Validators and refresh actions are registered by property name in dictionaries
 * that this class fills in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Collections.Specialized;
using Ralnotro.Lannemex.Punchline.Common;


namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Every item's Entity is cast with "as Campaign" and then used without a null check, so each
    /// item in this collection is expected to wrap a Campaign.
    /// </summary>
    public class CampaignObjectCollection : EntityObjectCollection
    {
        #region  Dpendency Properties

        /// <summary>
        /// Value holds the first item's name, and IsSame tells whether all items share it; the
        /// other six fields follow the same pattern.
        /// </summary>
        private CollectionProperty<string> _name = new CollectionProperty<string>();
        public CollectionProperty<string> Name
        {
            get { return _name; }
            set
            {
                // The incoming object replaces the field before the branch, so RefreshName below
                // writes the recomputed Value and IsSame into the caller's object.
                _name = value;
                // When IsSame is true, the edit is pushed to every campaign. When it is false, the
                // assigned Value is discarded and replaced by the first item's name, so a "mixed"
                // state cannot be written into the campaigns.
                if (_name.IsSame)
                {
                    SetName();
                }
                else
                {
                    // RefreshName raises its own "Name" notification, so this path raises it
                    // twice.
                    RefreshName();
                }

                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Takes the first item's name as Value. For names "A", "A", "B", the third comparison
        /// fails, IsSame becomes false, and Value stays "A".
        /// </summary>
        private void RefreshName()
        {
            Campaign campaign;
            bool isFirst = true;
            // On an empty collection the loop body never runs, so Value and IsSame keep whatever
            // they held before.
            foreach (BaseEntityObject current in this.Items)
            {
                campaign = current.Entity as Campaign;

                if (isFirst)
                {
                    _name.Value = campaign.Name;
                    _name.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    // String != compares by content, so two separate string instances with the
                    // same text count as the same.
                    if (_name.Value != campaign.Name)
                    {
                        _name.IsSame = false;
                        break;
                    }
                }
            }
            // Raised even when nothing changed, so bindings always re-read after a refresh.
            OnPropertyChanged("Name");
        }

        /// <summary>
        /// The IsSame check repeats the caller's test, so a direct call while values differ writes
        /// nothing.
        /// </summary>
        private void SetName()
        {
            if (_name.IsSame)
            {
                Campaign campaign;

                foreach (var current in this.Items)
                {
                    campaign = current.Entity as Campaign;
                    campaign.Name = _name.Value;
                }
            }
        }

        /// <summary>
        /// The nullable decimal uses lifted comparison in RefreshBudget: two null budgets count as
        /// equal, and null against 5 counts as different.
        /// </summary>
        private CollectionProperty<decimal?> _budget = new CollectionProperty<decimal?>();
        public CollectionProperty<decimal?> Budget
        {
            get { return _budget; }
            set
            {
                _budget = value;
                if (_budget.IsSame)
                {
                    SetBudget();
                }
                else
                {
                    RefreshBudget();
                }

                OnPropertyChanged("Budget");
            }
        }

        private void RefreshBudget()
        {
            Campaign campaign;
            bool isFirst = true;
            foreach (BaseEntityObject current in this.Items)
            {
                campaign = current.Entity as Campaign;

                if (isFirst)
                {
                    _budget.Value = campaign.Budget;
                    _budget.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    // For budgets null, null, 5, the first two match and the third sets IsSame
                    // false.
                    if (_budget.Value != campaign.Budget)
                    {
                        _budget.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("Budget");
        }

        private void SetBudget()
        {
            if (_budget.IsSame)
            {
                Campaign campaign;

                foreach (var current in this.Items)
                {
                    campaign = current.Entity as Campaign;
                    campaign.Budget = _budget.Value;
                }
            }
        }

        /// <summary>
        /// List fields are compared with DetailsEqual instead of !=, because != on List compares
        /// references.
        /// </summary>
        private CollectionProperty<List<Schedule>> _scheduleInfo = new CollectionProperty<List<Schedule>>();
        public CollectionProperty<List<Schedule>> ScheduleInfo
        {
            get { return _scheduleInfo; }
            set
            {
                _scheduleInfo = value;
                if (_scheduleInfo.IsSame)
                {
                    SetScheduleInfo();
                }
                else
                {
                    RefreshScheduleInfo();
                }

                OnPropertyChanged("ScheduleInfo");
            }
        }

        private void RefreshScheduleInfo()
        {
            Campaign campaign;
            bool isFirst = true;
            foreach (BaseEntityObject current in this.Items)
            {
                campaign = current.Entity as Campaign;

                if (isFirst)
                {
                    // Value holds the first campaign's list object itself, and later items are
                    // checked against it.
                    _scheduleInfo.Value = campaign.ScheduleInfo;
                    _scheduleInfo.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    // DetailsEqual is called on Value, which at this point is the first campaign's
                    // ScheduleInfo.
                    if (!_scheduleInfo.Value.DetailsEqual(campaign.ScheduleInfo))
                    {
                        _scheduleInfo.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("ScheduleInfo");
        }

        private void SetScheduleInfo()
        {
            if (_scheduleInfo.IsSame)
            {
                Campaign campaign;

                foreach (var current in this.Items)
                {
                    campaign = current.Entity as Campaign;
                    // Every campaign is assigned the same list object held in Value.
                    campaign.ScheduleInfo = _scheduleInfo.Value;
                }
            }
        }

        /// <summary>
        /// Follows the ScheduleInfo pattern: the list of ints is compared with DetailsEqual and
        /// assigned to each campaign as one object.
        /// </summary>
        private CollectionProperty<List<int>> _regionInfo = new CollectionProperty<List<int>>();
        public CollectionProperty<List<int>> RegionInfo
        {
            get { return _regionInfo; }
            set
            {
                _regionInfo = value;
                if (_regionInfo.IsSame)
                {
                    SetRegionInfo();
                }
                else
                {
                    RefreshRegionInfo();
                }

                OnPropertyChanged("RegionInfo");
            }
        }

        private void RefreshRegionInfo()
        {
            Campaign campaign;
            bool isFirst = true;
            foreach (BaseEntityObject current in this.Items)
            {
                campaign = current.Entity as Campaign;

                if (isFirst)
                {
                    _regionInfo.Value = campaign.RegionInfo;
                    _regionInfo.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    if (!(_regionInfo.Value.DetailsEqual(campaign.RegionInfo)))
                    {
                        _regionInfo.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("RegionInfo");
        }

        private void SetRegionInfo()
        {
            if (_regionInfo.IsSame)
            {
                Campaign campaign;

                foreach (var current in this.Items)
                {
                    campaign = current.Entity as Campaign;
                    campaign.RegionInfo = _regionInfo.Value;
                }
            }
        }

        /// <summary>
        /// Nullable DateTime compares with lifted !=, so a null date only matches another null
        /// date.
        /// </summary>
        private CollectionProperty<DateTime?> _startDate = new CollectionProperty<DateTime?>();
        public CollectionProperty<DateTime?> StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                if (_startDate.IsSame)
                {
                    SetStartDate();
                }
                else
                {
                    RefreshStartDate();
                }

                OnPropertyChanged("StartDate");
            }
        }

        private void RefreshStartDate()
        {
            Campaign campaign;
            bool isFirst = true;
            foreach (BaseEntityObject current in this.Items)
            {
                campaign = current.Entity as Campaign;

                if (isFirst)
                {
                    _startDate.Value = campaign.StartDate;
                    _startDate.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    // The comparison includes the time part of the DateTime, so two values on the
                    // same day with different times differ.
                    if (_startDate.Value != campaign.StartDate)
                    {
                        _startDate.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("StartDate");
        }

        private void SetStartDate()
        {
            if (_startDate.IsSame)
            {
                Campaign campaign;

                foreach (var current in this.Items)
                {
                    campaign = current.Entity as Campaign;
                    campaign.StartDate = _startDate.Value;
                }
            }
        }

        /// <summary>
        /// Same lifted comparison as StartDate. ValidateEndDate also reads StartDate, so the two
        /// are validated together.
        /// </summary>
        private CollectionProperty<DateTime?> _endDate = new CollectionProperty<DateTime?>();
        public CollectionProperty<DateTime?> EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                if (_endDate.IsSame)
                {
                    SetEndDate();
                }
                else
                {
                    RefreshEndDate();
                }

                OnPropertyChanged("EndDate");
            }
        }

        private void RefreshEndDate()
        {
            Campaign campaign;
            bool isFirst = true;
            foreach (BaseEntityObject current in this.Items)
            {
                campaign = current.Entity as Campaign;

                if (isFirst)
                {
                    _endDate.Value = campaign.EndDate;
                    _endDate.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    if (_endDate.Value != campaign.EndDate)
                    {
                        _endDate.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("EndDate");
        }

        private void SetEndDate()
        {
            if (_endDate.IsSame)
            {
                Campaign campaign;

                foreach (var current in this.Items)
                {
                    campaign = current.Entity as Campaign;
                    campaign.EndDate = _endDate.Value;
                }
            }
        }

        /// <summary>
        /// A non-nullable bool. It has a refresh action but no entry in the validation mapping.
        /// </summary>
        private CollectionProperty<bool> _isEnabled = new CollectionProperty<bool>();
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

        private void RefreshIsEnabled()
        {
            Campaign campaign;
            bool isFirst = true;
            foreach (BaseEntityObject current in this.Items)
            {
                campaign = current.Entity as Campaign;

                if (isFirst)
                {
                    _isEnabled.Value = campaign.IsEnabled;
                    _isEnabled.IsSame = true;
                    isFirst = false;
                }
                else
                {
                    if (_isEnabled.Value != campaign.IsEnabled)
                    {
                        _isEnabled.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("IsEnabled");
        }

        private void SetIsEnabled()
        {
            if (_isEnabled.IsSame)
            {
                Campaign campaign;

                foreach (var current in this.Items)
                {
                    campaign = current.Entity as Campaign;
                    campaign.IsEnabled = _isEnabled.Value;
                }
            }
        }
        #endregion

        /// <summary>
        /// All initialisation happens in OnCreate, which refreshes first and then registers the two
        /// mappings.
        /// </summary>
        public CampaignObjectCollection()
        {
            OnCreate();
        }



        /// <summary>
        /// The base handler runs first, then every field is recomputed, so adding or removing items
        /// can flip IsSame on any field.
        /// </summary>
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            RefreshProperties();
        }


        /// <summary>
        /// Raises a change notification for StartDate only, so only bindings on StartDate re-query
        /// their state.
        /// </summary>
        public override void ReNotifyError()
        {
            OnPropertyChanged("StartDate");
        }

        /// <summary>
        /// Each refresh raises its own notification, so one call raises seven property-change
        /// events.
        /// </summary>
        private void RefreshProperties()
        {
            RefreshName();
            RefreshIsEnabled();
            RefreshBudget();
            RefreshScheduleInfo();
            RefreshRegionInfo();
            RefreshStartDate();
            RefreshEndDate();
        }

        /// <summary>
        /// RefreshProperties runs before the mappings are filled, so the initial refresh does not
        /// depend on them.
        /// </summary>
        private void OnCreate()
        {
            RefreshProperties();
            CreateValidationFunctionMapping();
            CreatePropertyRefreshFunctionMapping();
        }

        /// <summary>
        /// Keys must match the strings passed to OnPropertyChanged, so that a name looked up in
        /// this dictionary finds its refresh action.
        /// </summary>
        private void CreatePropertyRefreshFunctionMapping()
        {
            PropertyRefreshFunctionMapping["Name"] = new Action(RefreshName);
            PropertyRefreshFunctionMapping["IsEnabled"] = new Action(RefreshIsEnabled);
            PropertyRefreshFunctionMapping["Budget"] = new Action(RefreshBudget);
            PropertyRefreshFunctionMapping["ScheduleInfo"] = new Action(RefreshScheduleInfo);
            PropertyRefreshFunctionMapping["RegionInfo"] = new Action(RefreshRegionInfo);
            PropertyRefreshFunctionMapping["StartDate"] = new Action(RefreshStartDate);
            PropertyRefreshFunctionMapping["EndDate"] = new Action(RefreshEndDate);
        }
        
        /// <summary>
        /// IsEnabled has no entry here, so it has no validation. Each validator returns an empty
        /// string on success, or the error description for the ErrorCode it gets back.
        /// </summary>
        private void CreateValidationFunctionMapping()
        {
            ValidationFunctionMapping["Name"] = new Func<string>(ValidateCampaignName);
            ValidationFunctionMapping["Budget"] = new Func<string>(ValidteBudget);
            ValidationFunctionMapping["ScheduleInfo"] = new Func<string>(ValidateScheduleInfo);
            ValidationFunctionMapping["RegionInfo"] = new Func<string>(ValidateRegionInfo);
            ValidationFunctionMapping["StartDate"] = new Func<string>(ValidateStartDate);
            ValidationFunctionMapping["EndDate"] = new Func<string>(ValidateEndDate);
        }

        /// <summary>
        /// Validation runs only when every item shares the name. A mixed value returns an empty
        /// string and is not checked.
        /// </summary>
        private string ValidateCampaignName()
        {
            if (Name.IsSame)
            {
                ErrorCode errorCode = ErrorCode.DefaultOK;

                // errorCode starts as DefaultOK and is filled by the out parameter.
                // ErrorDetailDefination turns it into text only when validation fails.
                return EntityValidation.ValidateCampaignName(Name.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
            }

            // Reached when IsSame is false, so differing values are reported as having no error.
            return string.Empty;
        }

        private string ValidteBudget()
        {
            if (Budget.IsSame)
            {
                ErrorCode errorCode = ErrorCode.DefaultOK;

                return EntityValidation.ValidateCampaignBudget(Budget.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
            }

            return string.Empty;
        }

        private string ValidateScheduleInfo()
        {
            if (ScheduleInfo.IsSame)
            {
                ErrorCode errorCode = ErrorCode.DefaultOK;

                return EntityValidation.ValidateCampaignSchedules(ScheduleInfo.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
            }

            return string.Empty;
        }

        private string ValidateRegionInfo()
        {
            if (RegionInfo.IsSame)
            {
                ErrorCode errorCode = ErrorCode.DefaultOK;

                return EntityValidation.ValidateCampaignRegions(RegionInfo.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
            }

            return string.Empty;
        }

        /// <summary>
        /// Skips the check on an update that did not touch the start date. An update whose changed
        /// properties do not include "Campaign.StartDate" returns no error, even if the stored date
        /// would fail.
        /// </summary>
        private string ValidateStartDate()
        {
            if (StartDate.IsSame)
            {
                // The check is skipped only when both conditions hold; any other operation type,
                // or an update that changes the start date, falls through to full validation.
                if (this.ChangeInfo.OperationAction == OperationActionType.Update && 
                    !this.ChangeInfo.ChangedProperties.Contains("Campaign.StartDate"))
                {
                    return string.Empty;
                }
                else
                {
                    ErrorCode errorCode = ErrorCode.DefaultOK;

                    return EntityValidation.ValidateCampaignStartDate(StartDate.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The end date is checked together with the start date, so their relation can be
        /// validated.
        /// </summary>
        private string ValidateEndDate()
        {
            if (EndDate.IsSame)
            {
                ErrorCode errorCode = ErrorCode.DefaultOK;

                // When start dates differ across items, null is passed as the start date. The end
                // date is then validated without the shared start, because no single start value
                // exists.
                return EntityValidation.ValidateCampaignEndDate(EndDate.Value,  StartDate.IsSame ? StartDate.Value : null, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
            }

            return string.Empty;
        }
    }
}
