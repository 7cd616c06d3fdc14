/*
 * Wraps a value together with a display name, and compares and hashes by the value alone.
 * DisplayObject keeps a stored name. DynamicDisplayObject switches DisplayName to call
 * GetDisplayName on every read, and each named subclass overrides GetDisplayName to ask a static
 * provider for the name of one enum, bool or error code. The one-argument constructor sets Value
 * through its setter, which calls GetDisplayName, so an override already runs during base
 * construction.
 */
using System;

using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DisplayObject<T>
    {
        public DisplayObject(T objectValue)
        {
            // The Value setter calls the virtual GetDisplayName before derived constructors run.
            // For a plain DisplayObject that stores the still-null _displayName, so DisplayName
            // returns null.
            Value = objectValue;
        }

        public DisplayObject(T objectValue, string displayName)
        {
            // The fields are written directly here, so GetDisplayName is not called and the given
            // name is stored as is.
            _objectValue = objectValue;
            _displayName = displayName;
        }

        private string _displayName;
        public string DisplayName
        {
            get
            {
                // When dynamic, the stored name is bypassed. DisplayBool(true, "Yes") returns
                // GetBoolDisplayName(true), not "Yes". A DynamicDisplayObject<T> with no override
                // still returns the stored name, because the base GetDisplayName does.
                if (DynamicDisplayName)
                {
                    return GetDisplayName(Value);
                }

                return _displayName;
            }
        }

        /// <summary>
        /// Only the DynamicDisplayObject constructors set this, after the base constructor has
        /// already run.
        /// </summary>
        protected bool DynamicDisplayName { get; set; }

        private T _objectValue;
        public T Value
        {
            get 
            {
                return _objectValue; 
            }
            protected set
            {
                _objectValue = value;
                // Keeps the stored name in step with the value. Because this runs during base
                // construction, GetDisplayName overrides must not rely on derived instance fields.
                _displayName = GetDisplayName(value);
            }
        }

        /// <summary>
        /// The base version returns the stored name unchanged. Without an override, setting a new
        /// Value keeps the old name.
        /// </summary>
        protected virtual string GetDisplayName(T value)
        {
            return _displayName;
        }

        #region Object Overrides

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The type check is exact, so only instances of the same runtime type compare equal
            // through this overload.
            if(obj.GetType()!= GetType())
            {
                return false;
            }

            return Equals((DisplayObject<T>) obj);
        }

        /// <summary>
        /// Only the values are compared, never the display names. This overload also skips the
        /// runtime type check, so a DisplayObject&lt;bool&gt; and a DisplayBool holding the same
        /// value are equal here, but not through Equals(object).
        /// </summary>
        public bool Equals(DisplayObject<T> other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other._objectValue.Equals(_objectValue);
        }

        public override int GetHashCode()
        {
            // Hashing by value alone stays consistent with Equals, which ignores the display name.
            return _objectValue.GetHashCode();
        }
        #endregion
    }

    public class DynamicDisplayObject<T> : DisplayObject<T>
    {
        public DynamicDisplayObject(T objectValue) : base(objectValue)
        {
            // Set after the base constructor, so the name computed there is replaced by a fresh
            // GetDisplayName result on each read of DisplayName.
            DynamicDisplayName = true;
        }

        public DynamicDisplayObject(T objectValue, string displayName) : base(objectValue, displayName)
        {
            DynamicDisplayName = true;
        }

    }

    /// <summary>
    /// Each subclass below fixes T to one type and only overrides GetDisplayName. Both of its
    /// constructors behave as in DynamicDisplayObject, so a displayName argument never reaches
    /// DisplayName.
    /// </summary>
    public class DisplayAdvancedEditType : DynamicDisplayObject<AdvancedEditType>
    {
        public DisplayAdvancedEditType(AdvancedEditType objectValue) : base(objectValue)
        {
        }

        public DisplayAdvancedEditType(AdvancedEditType objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(AdvancedEditType value)
        {
            return DisplayNameProvider.GetAdvancedEditTypeDisplayType(value);
        }
    }

    public class DisplayCampaignRegionsTypes : DynamicDisplayObject<CampaignRegionsType>
    {
        public DisplayCampaignRegionsTypes(CampaignRegionsType objectValue) : base(objectValue)
        {
        }

        public DisplayCampaignRegionsTypes(CampaignRegionsType objectValue, string displayName)
            : base(objectValue, displayName)
        {
        }

        /// <summary>
        /// The region, time-interval, sync-status, campaign, ad group, keyword, match-type and ad
        /// wrappers get names from EntityDisplayNameProvider. Edit type, conflict status, compare
        /// type, bool and export amount use DisplayNameProvider.
        /// </summary>
        protected override string GetDisplayName(CampaignRegionsType value)
        {
            return EntityDisplayNameProvider.GetCampaignRegionsTypesDisplayName(value);
        }
        
    }

    public class DisplayCampaignTimeIntervalsTypes : DynamicDisplayObject<CampaignTimeIntervalsType>
    {
        public DisplayCampaignTimeIntervalsTypes(CampaignTimeIntervalsType objectValue) : base(objectValue)
        {
        }

        public DisplayCampaignTimeIntervalsTypes(CampaignTimeIntervalsType objectValue, string displayName)
            : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(CampaignTimeIntervalsType value)
        {
            return EntityDisplayNameProvider.GetCampaignTimeIntervalsTypesDisplayName(value);
        }
    }
    public class DisplayConflictStatusType : DynamicDisplayObject<ConflictStatusType>
    {
        public DisplayConflictStatusType(ConflictStatusType objectValue) : base(objectValue)
        {
        }

        public DisplayConflictStatusType(ConflictStatusType objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(ConflictStatusType value)
        {
            return DisplayNameProvider.GetConflictStatusTypeDisplayName(value);
        }
    }

    public class DisplayErrorCode : DynamicDisplayObject<ErrorCode>
    {
        public DisplayErrorCode(ErrorCode objectValue) : base(objectValue)
        {
        }

        public DisplayErrorCode(ErrorCode objectValue, string displayName) : base(objectValue, displayName)
        {
        } 
        protected override string GetDisplayName(ErrorCode value)
        {
            // Succeeded and NoneError both map to one fixed no-error text without any lookup.
            if (value == ErrorCode.Succeeded || value==ErrorCode.NoneError)
            {
                return "无错误";
            }

            // Other codes use the Reason of their error detail. A code with no detail falls back
            // to its enum name from ToString.
            var pErrorDetail = ErrorDetailDefination.GetErrorDetail(value);
            if (pErrorDetail != null)
            {
                return pErrorDetail.Reason;
            }
            return value.ToString() ;
        }
    }

    public class DisplayCompareType : DynamicDisplayObject<CompareType>
    {
        public DisplayCompareType(CompareType objectValue) : base(objectValue)
        {
        }

        public DisplayCompareType(CompareType objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(CompareType value)
        {
            return DisplayNameProvider.GetValueTypeDisplayName(value);
        }
    }

    public class DisplayBool : DynamicDisplayObject<bool>
    {
        public DisplayBool(bool objectValue) : base(objectValue)
        {
        }

        public DisplayBool(bool objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(bool value)
        {
            // True and false always get the provider's text, whatever name was passed to the
            // constructor.
            return DisplayNameProvider.GetBoolDisplayName(value);
        }
    }

    public class DisplayExportAmountType : DynamicDisplayObject<ExportAmountType>
    {
        public DisplayExportAmountType(ExportAmountType objectValue) : base(objectValue)
        {
        }

        public DisplayExportAmountType(ExportAmountType objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(ExportAmountType value)
        {
            return DisplayNameProvider.GetExportAmountTypeDisplayName(value);
        }
    }

    public class DisplaySyncStatus : DynamicDisplayObject<SyncStatusType>
    {
        public DisplaySyncStatus(SyncStatusType objectValue) : base(objectValue)
        {
        }

        public DisplaySyncStatus(SyncStatusType objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(SyncStatusType value)
        {
            return EntityDisplayNameProvider.GetSyncStatusDisplayName(value);
        }
    }

    public class DisplayCampaignStatus : DynamicDisplayObject<CampaignStatus>
    {
        public DisplayCampaignStatus(CampaignStatus objectValue) : base(objectValue)
        {
        }

        public DisplayCampaignStatus(CampaignStatus objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(CampaignStatus value)
        {
            return EntityDisplayNameProvider.GetCampaignStatusDisplayName(value);
        }
    }

    public class DisplayAdGroupStatus : DynamicDisplayObject<AdGroupStatus>
    {
        public DisplayAdGroupStatus(AdGroupStatus objectValue) : base(objectValue)
        {
        }

        public DisplayAdGroupStatus(AdGroupStatus objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(AdGroupStatus value)
        {
            return EntityDisplayNameProvider.GetAdGroupStatusDisplayName(value);
        }
    }

    public class DisplayKeywordStatus : DynamicDisplayObject<KeywordStatus>
    {
        public DisplayKeywordStatus(KeywordStatus objectValue) : base(objectValue)
        {
        }

        public DisplayKeywordStatus(KeywordStatus objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(KeywordStatus value)
        {
            return EntityDisplayNameProvider.GetKeywordStatusDisplayName(value);
        }
    }

    public class DisplayKeywordMatchType : DynamicDisplayObject<KeywordMatchType>
    {
        public DisplayKeywordMatchType(KeywordMatchType objectValue) : base(objectValue)
        {
        }

        public DisplayKeywordMatchType(KeywordMatchType objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(KeywordMatchType value)
        {
            return EntityDisplayNameProvider.GetKeywordMatchTypeDisplayName(value);
        }
    }

    public class DisplayAdStatus : DynamicDisplayObject<AdStatus>
    {
        public DisplayAdStatus(AdStatus objectValue) : base(objectValue)
        {
        }

        public DisplayAdStatus(AdStatus objectValue, string displayName) : base(objectValue, displayName)
        {
        }

        protected override string GetDisplayName(AdStatus value)
        {
            return EntityDisplayNameProvider.GetAdStatusDisplayName(value);
        }
    }
}
