/*
 * Lets several AdGroup entities be viewed and edited together as one set of values. Each edited
 * field is a CollectionProperty that pairs a Value with an IsSame flag. A Refresh method reads
 * every item's entity and marks whether they all agree. A property setter either writes the Value
 * to every entity, when IsSame is true, or re-reads the items, when it is false. Any change to the
 * collection re-reads all six properties, and construction registers per-property refresh and
 * validation callbacks in the base class's name-keyed dictionaries.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdGroupObjectCollection : EntityObjectCollection
    {
        #region Ctro

        #region Private Member
                        
        private CollectionProperty<string> _name = new CollectionProperty<string>();

        private CollectionProperty<decimal> _price = new CollectionProperty<decimal>();

        private CollectionProperty<bool> _isEnabled = new CollectionProperty<bool>();

        private CollectionProperty<int> _belongedCampaignKey = new CollectionProperty<int>();

        /// <summary>
        /// The two keyword-list fields start with an empty list as Value, so Value is non-null
        /// before the first refresh. RefreshNegativeKeywordsInfo and
        /// RefreshExactNegativeKeywordsInfo call DetailsEqual on Value from the second item on.
        /// </summary>
        private CollectionProperty<List<string>> _negativeKeywordsInfo = new CollectionProperty<List<string>>{Value = new List<string>()};

        private CollectionProperty<List<string>> _exactNegativeKeywordsInfo = new CollectionProperty<List<string>>{Value = new List<string>()};

        #endregion

        #region Public Property

        public AdGroupObjectCollection()
        {
            OnCreate();
        }

        public CollectionProperty<int> BelongedCampaignKey
        {
            get
            {
                return _belongedCampaignKey;
            }

            set
            {
                // The setter replaces the whole CollectionProperty object, and the incoming
                // object's IsSame chooses the direction: true pushes Value down to every entity,
                // false discards the incoming Value and recomputes it from the items. On the
                // recompute path, PropertyChanged is raised twice, once inside the refresh and
                // once here.
                _belongedCampaignKey = value;
                if (_belongedCampaignKey.IsSame)
                {
                    SetBelongedCampaignKey();
                }
                else
                {
                    RefreshBelongedCampaignKey();
                }
                OnPropertyChanged("BelongedCampaignKey");
            }
        }


        /// <summary>
        /// Takes the first item's key as Value with IsSame true, then compares each later item and
        /// stops at the first mismatch. For keys 7, 7, 9: Value becomes 7, the second item matches,
        /// the third differs, so IsSame ends false with Value still 7. On an empty collection the
        /// loop never runs, and Value and IsSame keep whatever they held before.
        /// </summary>
        private void RefreshBelongedCampaignKey()
        {
            var firstItem = true;
            foreach (var baseEntityObject in Items)
            {
                // Every item's Entity must be an AdGroup; otherwise the as-cast yields null and
                // the next member access throws.
                var item = baseEntityObject.Entity as AdGroup;
                if (firstItem)
                {
                    _belongedCampaignKey.Value = item.BelongedCampaignKey;
                    _belongedCampaignKey.IsSame = true;
                    firstItem = false;
                }
                else
                {                   
                    if (_belongedCampaignKey.Value != item.BelongedCampaignKey)
                    {
                        _belongedCampaignKey.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("BelongedCampaignKey");   
        }

        /// <summary>
        /// Overwrites the key on every entity in Items with the shared Value, but only when IsSame
        /// marks it as one common value. A mixed state is never written back.
        /// </summary>
        private void SetBelongedCampaignKey()
        {
            if (_belongedCampaignKey.IsSame)
            {
                foreach (var baseEntityObject in Items)
                {
                    var item = baseEntityObject.Entity as AdGroup;
                    item.BelongedCampaignKey = _belongedCampaignKey.Value;
                }
            }
        }

        public CollectionProperty<string> Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                if (_name.IsSame)
                {
                    SetName();
                }
                else
                {
                    RefreshName();
                }
                OnPropertyChanged("Name");
            }
        }


        /// <summary>
        /// Same first-item, stop-at-first-mismatch scan as the other refresh methods, but it reads
        /// the item object's own Name rather than a field of the cast AdGroup entity. No cast is
        /// done here, so this one does not depend on the entity type.
        /// </summary>
        private void RefreshName()
        {
            var firstItem = true;
            foreach (var baseEntityObject in Items)
            {
                if (firstItem)
                {
                    _name.Value = baseEntityObject.Name;
                    _name.IsSame = true;
                    firstItem = false;
                }
                else
                {                   
                    if (_name.Value != baseEntityObject.Name)
                    {
                        _name.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("Name");   
        }

        /// <summary>
        /// Writes to Entity.EntityName, while RefreshName reads baseEntityObject.Name. The two
        /// paths therefore touch different members, and a later refresh sees the new name only if
        /// Name reflects EntityName.
        /// </summary>
        private void SetName()
        {
            if (_name.IsSame)
            {
                foreach (var baseEntityObject in Items)
                {
                    baseEntityObject.Entity.EntityName = _name.Value;
                }
            }
        }

        public CollectionProperty<bool> IsEnabled
        {
            get
            {
                return _isEnabled;
            }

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
        /// Aggregates the enabled flag with the same scan: for flags true, false, the first sets
        /// Value true and IsSame true, and the second flips IsSame to false.
        /// </summary>
        private void RefreshIsEnabled()
        {
            var firstItem = true;
            foreach (var baseEntityObject in Items)
            {
                var item = baseEntityObject.Entity as AdGroup;
                if (firstItem)
                {
                    _isEnabled.Value = item.IsEnabled;
                    _isEnabled.IsSame = true;
                    firstItem = false;
                }
                else
                {                   
                    if (_isEnabled.Value != item.IsEnabled)
                    {
                        _isEnabled.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("IsEnabled");   
        }

        /// <summary>
        /// Applies one enabled state to every AdGroup in the collection when IsSame is set.
        /// </summary>
        private void SetIsEnabled()
        {
            if (_isEnabled.IsSame)
            {
                foreach (var baseEntityObject in Items)
                {
                    var item = baseEntityObject.Entity as AdGroup;
                    item.IsEnabled = _isEnabled.Value;
                }
            }
        }

        public CollectionProperty<decimal> Price
        {
            get
            {
                return _price;
            }

            set
            {
                _price = value;
                if (_price.IsSame)
                {
                    SetPrice();
                }
                else
                {
                    RefreshPrice();
                }
                OnPropertyChanged("Price");
            }
        }


        /// <summary>
        /// Price values are compared as decimals with !=. For 1.50 and 1.5 they count as equal, so
        /// IsSame stays true.
        /// </summary>
        private void RefreshPrice()
        {
            var firstItem = true;
            foreach (var baseEntityObject in Items)
            {
                var item = baseEntityObject.Entity as AdGroup;
                if (firstItem)
                {
                    _price.Value = item.Price;
                    _price.IsSame = true;
                    firstItem = false;
                }
                else
                {                   
                    if (_price.Value != item.Price)
                    {
                        _price.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("Price");   
        }

        /// <summary>
        /// Pushes one price to every AdGroup entity when IsSame is set.
        /// </summary>
        private void SetPrice()
        {
            if (_price.IsSame)
            {
                foreach (var baseEntityObject in Items)
                {
                    var item = baseEntityObject.Entity as AdGroup;
                    item.Price = _price.Value;
                }
            }
        }

        public CollectionProperty<List<string>> NegativeKeywordsInfo
        {
            get
            {
                return _negativeKeywordsInfo;
            }

            set
            {
                _negativeKeywordsInfo = value;
                if (_negativeKeywordsInfo.IsSame)
                {
                    SetNegativeKeywordsInfo();
                }
                else
                {
                    RefreshNegativeKeywordsInfo();
                }
                OnPropertyChanged("NegativeKeywordsInfo");
            }
        }


        /// <summary>
        /// List values are compared with DetailsEqual instead of !=, so the agreement test is
        /// whatever DetailsEqual defines rather than the != operator. Value is assigned from the
        /// first item's NegativeKeywordsInfo, and each later item is tested against it.
        /// </summary>
        private void RefreshNegativeKeywordsInfo()
        {
            var firstItem = true;
            foreach (var baseEntityObject in Items)
            {
                var item = baseEntityObject.Entity as AdGroup;
                if (firstItem)
                {
                    _negativeKeywordsInfo.Value = item.NegativeKeywordsInfo;
                    _negativeKeywordsInfo.IsSame = true;
                    firstItem = false;
                }
                else
                {                   
                    if (!_negativeKeywordsInfo.Value.DetailsEqual(item.NegativeKeywordsInfo))
                    {
                        _negativeKeywordsInfo.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("NegativeKeywordsInfo");   
        }

        /// <summary>
        /// Assigns the same Value to NegativeKeywordsInfo on each AdGroup when all items are
        /// treated as sharing one list.
        /// </summary>
        private void SetNegativeKeywordsInfo()
        {
            if (_negativeKeywordsInfo.IsSame)
            {
                foreach (var baseEntityObject in Items)
                {
                    var item = baseEntityObject.Entity as AdGroup;
                    item.NegativeKeywordsInfo = _negativeKeywordsInfo.Value;
                }
            }
        }

        public CollectionProperty<List<string>> ExactNegativeKeywordsInfo
        {
            get
            {
                return _exactNegativeKeywordsInfo;
            }

            set
            {
                _exactNegativeKeywordsInfo = value;
                if (_exactNegativeKeywordsInfo.IsSame)
                {
                    SetExactNegativeKeywordsInfo();
                }
                else
                {
                    RefreshExactNegativeKeywordsInfo();
                }
                OnPropertyChanged("ExactNegativeKeywordsInfo");
            }
        }


        /// <summary>
        /// Mirrors RefreshNegativeKeywordsInfo for the exact-match list, again using DetailsEqual
        /// for the comparison and stopping at the first difference.
        /// </summary>
        private void RefreshExactNegativeKeywordsInfo()
        {
            var firstItem = true;
            foreach (var baseEntityObject in Items)
            {
                var item = baseEntityObject.Entity as AdGroup;
                if (firstItem)
                {
                    _exactNegativeKeywordsInfo.Value = item.ExactNegativeKeywordsInfo;
                    _exactNegativeKeywordsInfo.IsSame = true;
                    firstItem = false;
                }
                else
                {                   
                    if (!_exactNegativeKeywordsInfo.Value.DetailsEqual(item.ExactNegativeKeywordsInfo))
                    {
                        _exactNegativeKeywordsInfo.IsSame = false;
                        break;
                    }
                }
            }
            OnPropertyChanged("ExactNegativeKeywordsInfo");   
        }

        /// <summary>
        /// Writes the common exact-match list to every AdGroup when IsSame is true.
        /// </summary>
        private void SetExactNegativeKeywordsInfo()
        {
            if (_exactNegativeKeywordsInfo.IsSame)
            {
                foreach (var baseEntityObject in Items)
                {
                    var item = baseEntityObject.Entity as AdGroup;
                    item.ExactNegativeKeywordsInfo = _exactNegativeKeywordsInfo.Value;
                }
            }
        }


        #endregion

        #region Override
        /// <summary>
        /// The base handling runs first, then all aggregates are recomputed. After items are added
        /// or removed, IsSame and Value describe the current membership instead of the previous
        /// set.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            RefreshProperties();
        }

        public override void ReNotifyError()
        {
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Recomputes all six aggregates in sequence. Each call raises its own PropertyChanged, so
        /// bound views see every property refreshed.
        /// </summary>
        private void RefreshProperties()
        {
            RefreshBelongedCampaignKey();
            RefreshName();
            RefreshIsEnabled();
            RefreshPrice();
            RefreshNegativeKeywordsInfo();
            RefreshExactNegativeKeywordsInfo();
        }

        #region Initialize

        /// <summary>
        /// Aggregates are computed before the two mappings are registered. The keys added to the
        /// dictionaries must match the strings passed to OnPropertyChanged for each property.
        /// </summary>
        private void OnCreate()
        {
            RefreshProperties();
            CreateValidationFunctionMapping();
            CreatePropertyRefreshFunctionMapping();
        }

        /// <summary>
        /// Registers each refresh method under the same name it raises in OnPropertyChanged.
        /// BelongedCampaignKey, Name, IsEnabled, Price and both keyword lists each have one entry.
        /// </summary>
        private void CreatePropertyRefreshFunctionMapping()
        {
            PropertyRefreshFunctionMapping["BelongedCampaignKey"] = RefreshBelongedCampaignKey;
            PropertyRefreshFunctionMapping["Name"] = RefreshName;
            PropertyRefreshFunctionMapping["IsEnabled"] = RefreshIsEnabled;
            PropertyRefreshFunctionMapping["Price"] = RefreshPrice;
            PropertyRefreshFunctionMapping["NegativeKeywordsInfo"] = RefreshNegativeKeywordsInfo;
            PropertyRefreshFunctionMapping["ExactNegativeKeywordsInfo"] = RefreshExactNegativeKeywordsInfo;
        }

        /// <summary>
        /// Only Name, Price and the two keyword lists get validators; BelongedCampaignKey and
        /// IsEnabled have none.
        /// </summary>
        private void CreateValidationFunctionMapping()
        {
            ValidationFunctionMapping["Name"] = ValidateAdGroupName;
            ValidationFunctionMapping["Price"] = ValidatePrice;
            ValidationFunctionMapping["NegativeKeywordsInfo"] = ValidateNegativeKeywordsInfo;
            ValidationFunctionMapping["ExactNegativeKeywordsInfo"] = ValidateExactNegativeKeywordsInfo;
        }

        /// <summary>
        /// A mixed name (IsSame false) yields an empty string, that is no error message, because
        /// there is no single value to check. Otherwise EntityValidation decides, and on failure
        /// its error code is turned into a description.
        /// </summary>
        private string ValidateAdGroupName()
        {
            if (!Name.IsSame)
            {
                return string.Empty;
            }
            ErrorCode errorCode = ErrorCode.NoError;
            return EntityValidation.ValidateAdGroupName(Name.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
        }

        /// <summary>
        /// Returns an empty string when prices differ across items. Otherwise it returns the
        /// outcome of the price check on the common Value: empty on success, the error code's
        /// description on failure.
        /// </summary>
        private string ValidatePrice()
        {
            if (!Price.IsSame)
            {
                return string.Empty;
            }
            ErrorCode errorCode = ErrorCode.NoError;
            return EntityValidation.ValidateAdGroupPrice(Price.Value, out errorCode) ? string.Empty : ErrorDetailDefination.GetErrorDescription(errorCode);
        }

        /// <summary>
        /// Checks the shared negative keyword list only when all items agree. A mixed list returns
        /// an empty string, and a failed check returns the description of the code set by
        /// ValidateAdGroupNegativeKeywords.
        /// </summary>
        private string ValidateNegativeKeywordsInfo()
        {
            if (!NegativeKeywordsInfo.IsSame)
            {
                return string.Empty;
            }
            ErrorCode errorCode = ErrorCode.NoError;
            return EntityValidation.ValidateAdGroupNegativeKeywords(NegativeKeywordsInfo.Value, out errorCode)
                ? string.Empty
                : ErrorDetailDefination.GetErrorDescription(errorCode);
        }

        /// <summary>
        /// Same pattern for the exact-match list: no message for mixed values, otherwise an empty
        /// string or the description of the returned error code.
        /// </summary>
        private string ValidateExactNegativeKeywordsInfo()
        {
            if (!ExactNegativeKeywordsInfo.IsSame)
            {
                return string.Empty;
            }
            ErrorCode errorCode = ErrorCode.NoError;
            return EntityValidation.ValidateAdGroupExactNegativeKeywords(ExactNegativeKeywordsInfo.Value, out errorCode)
                ? string.Empty
                : ErrorDetailDefination.GetErrorDescription(errorCode);
        }

        #endregion
      
        #endregion
        #endregion
    }
}
