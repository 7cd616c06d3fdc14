/*
 * Presents a selection of keywords as one editable object for batch changes. Each of seven
 * properties is a CollectionProperty holding a Value and an IsSame flag. Refresh methods take
 * Value from the first keyword and set IsSame from whether all keywords agree; setters with IsSame
 * true write Value into every keyword. Any change to the item list reruns all seven refreshes, and
 * name-keyed tables built at creation tie property names to refresh and validation methods.
 * Validations return an empty string for no error or a described error, and skip properties whose
 * values differ.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 关键词的修改工作是一个批量操作，所以属性应该是处理整个selection的属性
    /// 子类请完成
    /// 初始化属性
    /// 属性的change方法
    /// 属性的refresh
    /// 属性的与refresh相关联的validation方法
    /// collectionChanged中调用属性的refresh
    /// </summary>
    public class KeywordObjectCollection : EntityObjectCollection
    {
        #region constructor

        /// <summary>
        /// Runs the refresh pass and fills both mapping tables before any caller can use the
        /// collection.
        /// </summary>
        public KeywordObjectCollection()
        {
            OnCreate();
        }

        #endregion

        #region collection administration stuff

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // After the base raises the event, every shared value is recomputed so the properties
            // show what the new selection has in common. For example, adding a keyword with a
            // different price flips Price.IsSame to false.
            base.OnCollectionChanged(e);
            RefreshProperties();
        }

        public override void ReNotifyError()
        {
        }

        #endregion

        #region property administration stuff

        private void RefreshProperties()
        {
            // Each refresh also raises PropertyChanged for its own property, so one pass notifies
            // all seven.
            RefreshBelongedCampaignKey();
            RefreshBelongedAdGroupKey();

            RefreshName();
            RefreshIsEnabled();
            RefreshPrice();
            RefreshMatchType();
            RefreshDestinationUrl();
        }

        private void OnCreate()
        {
            // Refresh runs before the tables are built, and none of the refresh methods reads the
            // tables.
            RefreshProperties();
            CreateValidationFunctionMapping();
            CreatePropertyRefreshFunctionMapping();
        }

        #endregion

        #region provide a validation function mapping

        private void CreatePropertyRefreshFunctionMapping()
        {
            // The keys are the same strings that the properties pass to OnPropertyChanged.
            PropertyRefreshFunctionMapping["BelongedCampaignKey"] = RefreshBelongedCampaignKey;
            PropertyRefreshFunctionMapping["BelongedAdGroupKey"] = RefreshBelongedAdGroupKey;

            PropertyRefreshFunctionMapping["Name"] = RefreshName;
            PropertyRefreshFunctionMapping["IsEnabled"] = RefreshIsEnabled;
            PropertyRefreshFunctionMapping["Price"] = RefreshPrice;
            PropertyRefreshFunctionMapping["MatchType"] = RefreshMatchType;
            PropertyRefreshFunctionMapping["DestinationUrl"] = RefreshDestinationUrl;
        }

        private void CreateValidationFunctionMapping()
        {
            // Only Name, Price and DestinationUrl have validators, and the other four properties
            // have no entry in this table.
            ValidationFunctionMapping["Name"] = ValidateKeyword;
            ValidationFunctionMapping["Price"] = ValidatePrice;
            ValidationFunctionMapping["DestinationUrl"] = ValidateDestinationUrl;
        }
        #endregion

        #region self defined properties

        #region Name

        /// <summary>
        /// The Name setter replaces this object wholesale, so code still holding the old object no
        /// longer sees refreshed values.
        /// </summary>
        private CollectionProperty<string> _name = new CollectionProperty<string>();

        public CollectionProperty<string> Name
        {
            get { return _name; }
            // The given object becomes the stored one. With IsSame true, its Value is pushed to
            // every keyword. With IsSame false, its Value is ignored and recomputed from the
            // items, overwriting that same object's fields. PropertyChanged fires again afterward
            // even when the refresh already raised it.
            set
            {
                _name = value;

                if (_name.IsSame == true)
                    SetName();
                else
                    RefreshName();

                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// For example, names A, A, B give Value A with IsSame true after two items, then IsSame
        /// false at the third, where the loop stops; Value keeps the first keyword's name. With no
        /// items nothing is written, so the previous Value and IsSame remain.
        /// </summary>
        private void RefreshName()
        {
            bool isFirstKeyword = true;
            Keyword firstKeyword;
            foreach (BaseEntityObject baseEntityObject in Items)
            {
                // Every item's Entity must be a Keyword; any other type gives null here, and the
                // property read then throws.
                firstKeyword = baseEntityObject.Entity as Keyword;
                if (isFirstKeyword)
                {
                    _name.Value = firstKeyword.Name;
                    _name.IsSame = true;
                    isFirstKeyword = false;
                    continue;
                }

                // Here firstKeyword holds the current item, not the first. Its name is compared
                // with the stored first name using case-sensitive string equality.
                if (_name.Value != firstKeyword.Name)
                {
                    _name.IsSame = false;
                    break;
                }
            }
            OnPropertyChanged("Name");
        }

        private void SetName()
        {
            // This guard repeats the setter's check, so a mixed value is never written to the
            // keywords.
            if (_name.IsSame)
            {
                Keyword keyword;
                foreach (BaseEntityObject baseEntityObject in Items)
                {
                    keyword = baseEntityObject.Entity as Keyword;
                    keyword.Name = _name.Value;
                }
            }
        }

        #endregion

        #region IsEnabled

        private CollectionProperty<bool> _isEnabled = new CollectionProperty<bool>();

        public CollectionProperty<bool> IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Follows the same pattern as Name: IsSame true applies the flag to all keywords,
                // and IsSame false rebuilds it from the items.
                _isEnabled = value;

                if (_isEnabled.IsSame == true)
                    SetIsEnabled();
                else
                    RefreshIsEnabled();

                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// For example, enabled, enabled, disabled gives Value true with IsSame false, and a single
        /// keyword always yields IsSame true.
        /// </summary>
        private void RefreshIsEnabled()
        {
            bool isFirstKeyword = true;
            Keyword firstKeyword;
            foreach (BaseEntityObject baseEntityObject in Items)
            {
                firstKeyword = baseEntityObject.Entity as Keyword;
                if (isFirstKeyword)
                {
                    _isEnabled.Value = firstKeyword.IsEnabled;
                    _isEnabled.IsSame = true;
                    isFirstKeyword = false;
                    continue;
                }

                if (_isEnabled.Value != firstKeyword.IsEnabled)
                {
                    _isEnabled.IsSame = false;
                    break;
                }
            }
            OnPropertyChanged("IsEnabled");
        }

        private void SetIsEnabled()
        {
            if (_isEnabled.IsSame)
            {
                Keyword keyword;
                foreach (BaseEntityObject baseEntityObject in Items)
                {
                    keyword = baseEntityObject.Entity as Keyword;
                    keyword.IsEnabled = _isEnabled.Value;
                }
            }
        }

        #endregion

        #region Price

        /// <summary>
        /// The price is nullable, and a null price counts as a value like any other in the
        /// comparison below.
        /// </summary>
        private CollectionProperty<decimal?> _price = new CollectionProperty<decimal?>();

        public CollectionProperty<decimal?> Price
        {
            get { return _price; }
            set
            {
                _price = value;

                if (_price.IsSame == true)
                    SetPrice();
                else
                    RefreshPrice();

                OnPropertyChanged("Price");
            }
        }

        private void RefreshPrice()
        {
            bool isFirstKeyword = true;
            Keyword firstKeyword;
            foreach (BaseEntityObject baseEntityObject in Items)
            {
                firstKeyword = baseEntityObject.Entity as Keyword;
                if (isFirstKeyword)
                {
                    _price.Value = firstKeyword.Price;
                    _price.IsSame = true;
                    isFirstKeyword = false;
                    continue;
                }

                // Uses lifted decimal? comparison: null equals null, null differs from any number,
                // and 1.50 equals 1.5, so trailing zeros never split a selection.
                if (_price.Value != firstKeyword.Price)
                {
                    _price.IsSame = false;
                    break;
                }
            }
            OnPropertyChanged("Price");
        }

        private void SetPrice()
        {
            if (_price.IsSame)
            {
                Keyword keyword;
                foreach (BaseEntityObject baseEntityObject in Items)
                {
                    keyword = baseEntityObject.Entity as Keyword;
                    // A null Value set with IsSame true clears the price on every keyword.
                    keyword.Price = _price.Value;
                }
            }
        }

        #endregion

        #region MatchType

        private CollectionProperty<KeywordMatchType> _matchType = new CollectionProperty<KeywordMatchType>();

        public CollectionProperty<KeywordMatchType> MatchType
        {
            get { return _matchType; }
            set
            {
                _matchType = value;

                if (_matchType.IsSame == true)
                    SetMatchType();
                else
                    RefreshMatchType();

                OnPropertyChanged("MatchType");
            }
        }

        private void RefreshMatchType()
        {
            bool isFirstKeyword = true;
            Keyword firstKeyword;
            foreach (BaseEntityObject baseEntityObject in Items)
            {
                firstKeyword = baseEntityObject.Entity as Keyword;
                if (isFirstKeyword)
                {
                    _matchType.Value = firstKeyword.MatchType;
                    _matchType.IsSame = true;
                    isFirstKeyword = false;
                    continue;
                }

                // Enum values compare by their underlying number, so two keywords agree only when
                // they have the identical match type.
                if (_matchType.Value != firstKeyword.MatchType)
                {
                    _matchType.IsSame = false;
                    break;
                }
            }
            OnPropertyChanged("MatchType");
        }

        private void SetMatchType()
        {
            if (_matchType.IsSame)
            {
                Keyword keyword;
                foreach (BaseEntityObject baseEntityObject in Items)
                {
                    keyword = baseEntityObject.Entity as Keyword;
                    keyword.MatchType = _matchType.Value;
                }
            }
        }

        #endregion

        #region DestinationUrl

        private CollectionProperty<string> _destinationUrl = new CollectionProperty<string>();

        public CollectionProperty<string> DestinationUrl
        {
            get { return _destinationUrl; }
            set
            {
                _destinationUrl = value;

                // Passing an object with IsSame false discards its Value, and the items' current
                // URLs are read back in.
                if (_destinationUrl.IsSame == true)
                    SetDestinationUrl();
                else
                    RefreshDestinationUrl();

                OnPropertyChanged("DestinationUrl");
            }
        }

        private void RefreshDestinationUrl()
        {
            bool isFirstKeyword = true;
            Keyword firstKeyword;
            foreach (BaseEntityObject baseEntityObject in Items)
            {
                firstKeyword = baseEntityObject.Entity as Keyword;
                if (isFirstKeyword)
                {
                    _destinationUrl.Value = firstKeyword.DestinationUrl;
                    _destinationUrl.IsSame = true;
                    isFirstKeyword = false;
                    continue;
                }

                // This is a plain string comparison, so URLs that differ only in letter case or a
                // trailing slash count as different.
                if (_destinationUrl.Value != firstKeyword.DestinationUrl)
                {
                    _destinationUrl.IsSame = false;
                    break;
                }
            }
            OnPropertyChanged("DestinationUrl");
        }

        private void SetDestinationUrl()
        {
            if (_destinationUrl.IsSame)
            {
                Keyword keyword;
                foreach (BaseEntityObject baseEntityObject in Items)
                {
                    keyword = baseEntityObject.Entity as Keyword;
                    keyword.DestinationUrl = _destinationUrl.Value;
                }
            }
        }

        #endregion

        #region BelongedCampaignKey

        private CollectionProperty<int> _belongedCampaignKey = new CollectionProperty<int>();

        public CollectionProperty<int> BelongedCampaignKey
        {
            get { return _belongedCampaignKey; }
            set
            {
                // Unlike the five value properties, this setter skips everything, PropertyChanged
                // included, when the new object Equals the stored one. Passing the stored instance
                // back is therefore a no-op.
                if (!_belongedCampaignKey.Equals(value))
                {
                    _belongedCampaignKey = value;

                    if (_belongedCampaignKey.IsSame == true)
                        SetBelongedCampaignKey();
                    else
                        RefreshBelongedCampaignKey();

                    OnPropertyChanged("BelongedCampaignKey");
                }
            }
        }

        private void RefreshBelongedCampaignKey()
        {
            bool isFirst = true;
            Keyword keyword;
            foreach (BaseEntityObject baseEntityObject in Items)
            {
                keyword = baseEntityObject.Entity as Keyword;
                if (isFirst)
                {
                    // Keys are ints, so the comparison below is exact; for example, keys 12, 12,
                    // 15 give Value 12 with IsSame false.
                    _belongedCampaignKey.Value = keyword.BelongedCampaignKey;
                    _belongedCampaignKey.IsSame = true;
                    isFirst = false;
                    continue;
                }
                if (_belongedCampaignKey.Value != keyword.BelongedCampaignKey)
                {
                    _belongedCampaignKey.IsSame = false;
                    break;
                }
            }
            OnPropertyChanged("BelongedCampaignKey");
        }

        private void SetBelongedCampaignKey()
        {
            if (_belongedCampaignKey.IsSame == true)
            {
                Keyword keyword;
                foreach (BaseEntityObject baseEntityObject in Items)
                {
                    keyword = baseEntityObject.Entity as Keyword;
                    // Moves every selected keyword to one campaign key. The ad-group key is a
                    // separate property and is not changed here.
                    keyword.BelongedCampaignKey = _belongedCampaignKey.Value;
                }
            }
        }
        #endregion

        #region BelongedAdGroupKey

        private CollectionProperty<int> _belongedAdGroupKey = new CollectionProperty<int>();

        public CollectionProperty<int> BelongedAdGroupKey
        {
            get { return _belongedAdGroupKey; }
            set
            {
                if (!_belongedAdGroupKey.Equals(value))
                {
                    _belongedAdGroupKey = value;

                    if (_belongedAdGroupKey.IsSame == true)
                        SetBelongedAdGroupKey();
                    else
                        RefreshBelongedAdGroupKey();

                    OnPropertyChanged("BelongedAdGroupKey");
                }
            }
        }

        private void RefreshBelongedAdGroupKey()
        {
            bool isFirst = true;
            Keyword keyword;
            foreach (BaseEntityObject baseEntityObject in Items)
            {
                keyword = baseEntityObject.Entity as Keyword;
                if (isFirst)
                {
                    // Uses the same first-item rule as the campaign key, so a selection spanning
                    // two ad groups shows IsSame false.
                    _belongedAdGroupKey.Value = keyword.BelongedAdGroupKey;
                    _belongedAdGroupKey.IsSame = true;
                    isFirst = false;
                    continue;
                }
                if (_belongedAdGroupKey.Value != keyword.BelongedAdGroupKey)
                {
                    _belongedAdGroupKey.IsSame = false;
                    break;
                }
            }
            OnPropertyChanged("BelongedAdGroupKey");
        }

        private void SetBelongedAdGroupKey()
        {
            if (_belongedAdGroupKey.IsSame == true)
            {
                Keyword keyword;
                foreach (BaseEntityObject baseEntityObject in Items)
                {
                    keyword = baseEntityObject.Entity as Keyword;
                    keyword.BelongedAdGroupKey = _belongedAdGroupKey.Value;
                }
            }
        }
        #endregion

        #endregion

        #region validations

        private string ValidateKeyword()
        {
            // A mixed selection has no single name to check, so it passes as valid with an empty
            // message.
            if (Name.IsSame == false)
                return string.Empty;

            ErrorCode error = ErrorCode.OperationSucceed;
            bool operationResult = EntityValidation.ValidateKeyword(Name.Value, out error);
            // Only the error code decides the message: OperationSucceed maps to an empty string,
            // and anything else maps to its description.
            return error == ErrorCode.OperationSucceed ? string.Empty : ErrorDetailDefination.GetErrorDescription(error);
        }

        private string ValidatePrice()
        {
            // Mixed prices are not validated. When all prices agree, even on null, that value goes
            // to ValidateKeywordPrice.
            if (Price.IsSame == false)
                return string.Empty;

            ErrorCode error = ErrorCode.OperationSucceed;
            bool operationResult = EntityValidation.ValidateKeywordPrice(Price.Value, out error);
            return error == ErrorCode.OperationSucceed ? string.Empty : ErrorDetailDefination.GetErrorDescription(error);
        }

        private string ValidateDestinationUrl()
        {
            if (DestinationUrl.IsSame == false)
                return string.Empty;

            // Set default error code to no error
            //
            ErrorCode errorCode = ErrorCode.OperationSucceed;
            bool isGenericHint = false;

            // The host check below runs only when this base check returns true, and a failing base
            // check keeps its own error code.
            bool operationResult = EntityValidation.ValidateKeywordDestinationUrl(DestinationUrl.Value, out errorCode, out isGenericHint);

            // If successly validated, continue to validate if the "host" of the destination url is same with the account site.
            //
            if (operationResult)
            {
                // Domains are looked up by this collection's BelongedAccountKey. A null or empty
                // list skips the host check, and the URL passes.
                var siteDomains = AccountDomainCache.Instance.GetAccountDomains(this.BelongedAccountKey);
                if (siteDomains != null && siteDomains.Count > 0)
                {
                    bool found = false;
                    foreach (var domain in siteDomains)
                    {
                        // One matching host is enough: with two domains, a URL whose host equals
                        // the second one stops the loop there and no warning is set.
                        if (UrlUtility.IsHostSame(domain, DestinationUrl.Value))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        // This warning code goes through the same description lookup as errors,
                        // giving a non-empty result.
                        errorCode = ErrorCode.WarningSiteDomainRemoved_60602;
                    }
                }
            }

            // Reaching here with OperationSucceed means the base check passed and either a host
            // matched or no domains were listed.
            if (errorCode == ErrorCode.OperationSucceed)
            {
                return string.Empty;
            }

            return ErrorDetailDefination.GetErrorDescription(errorCode);
        }

        public void RepairDestinationUrl()
        {
            // Repair applies only to one shared URL, and a mixed selection is left alone.
            if (!DestinationUrl.IsSame)
                return;

            // Set default error code to no error
            //
            ErrorCode errorCode = ErrorCode.OperationSucceed;
            bool isGenericHint = false;

            bool operationResult = EntityValidation.ValidateKeywordDestinationUrl(DestinationUrl.Value, out errorCode, out isGenericHint);
            // Only an isGenericHint result leads to a repair, and any other outcome returns with
            // the URL unchanged.
            if (!isGenericHint)
            {
                return;
            }

            // Is the repair necessary?
            bool hasHttp = false;
            // The repair is skipped while the value is a leading part of a known prefix. For
            // example, if a prefix entry has 8 characters and the value equals its first 5,
            // hasHttp becomes true and the URL is left as typed.
            foreach (var item in EntityLimitation.KeywordDestinationUrlPrefixs)
            {
                // Prefix entries shorter than the value are skipped, since Substring would need
                // more characters than they hold.
                if (item.Length >= DestinationUrl.Value.Length)
                {
                    var prefix = item.Substring(0, DestinationUrl.Value == null ? 0 : DestinationUrl.Value.Length);
                    if (prefix == DestinationUrl.Value)
                    {
                        hasHttp = true;
                        break;
                    }
                }
            }
            if (hasHttp)
            {
                return;
            }

            // Assigning through the setter with IsSame true writes the repaired URL into every
            // keyword and raises PropertyChanged for DestinationUrl.
            DestinationUrl = new CollectionProperty<string> { Value = EntityRepairCenter.RepairUrl(DestinationUrl.Value), IsSame = true};
        }

        #endregion
    }
}
