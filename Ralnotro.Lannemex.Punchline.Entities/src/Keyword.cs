/*
 * Holds one keyword: its parent keys and IDs, keyword text, match type, bid, destination URL and
 * status, with each setter raising PropertyChanged only when the stored value changes. The
 * constructor registers one validator per checked property in ValidationFunctionMapping, and each
 * validator hands its value to EntityValidation and returns the ErrorCode that comes back.
 * BeginEdit, EndEdit and CancelEdit form an edit session around a memberwise snapshot, and
 * CancelEdit writes the snapshot back through the setters. Equals and GetHashCode look only at the
 * fields kept in step with the server, so parent keys and IDs do not affect equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Reflection;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Common.Utility;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    /// <summary>
    /// 关键词实体
    /// </summary>
    /// <remarks>
    /// <para>[Instance][#Property]</para>
    /// </remarks>
    [Serializable]
    public class Keyword : EntityBase
    {
        #region Ctor && Event&& PerperyInfo
        /// <summary>
        /// Snapshot taken by BeginEdit; CancelEdit puts its values back through the setters.
        /// </summary>
        private Keyword _backup;
        //默认构造方法
        public Keyword() { OnCreate(); }

        /// <summary>
        /// Seven properties get a validator here; BelongedAccountKey, the two IDs, Key and the
        /// Account, Campaign and AdGroup references get none.
        /// </summary>
        private void OnCreate()
        {
            // Keys are property names: Validate maps field names to them through FieldMetadata.
            ValidationFunctionMapping["BelongedCampaignKey"] = ValidateBelongedCampaignKey;
            ValidationFunctionMapping["BelongedAdGroupKey"] = ValidateBelongedAdGroupKey;
            ValidationFunctionMapping["Name"] = ValidateName;
            ValidationFunctionMapping["MatchType"] = ValidateMatchType;
            ValidationFunctionMapping["Price"] = ValidatePrice;
            ValidationFunctionMapping["DestinationUrl"] = ValidateDestinationUrl;
            ValidationFunctionMapping["Status"] = ValidateStatus;
        }

        /// <summary>
        /// 验证所属推广计划
        /// </summary>
        private ErrorCode ValidateBelongedCampaignKey()
        {
            // The UnKnown start value is never returned: the IgnoreParent branch returns before
            // res is used, and C# requires the callee to assign an out argument before the call
            // returns.
            ErrorCode res = ErrorCode.UnKnown;
            // IgnoreParent skips only the two parent-key checks; Name, MatchType, Price,
            // DestinationUrl and Status are still validated under it.
            if (this.ValidationBehavior == ValidationBehavior.IgnoreParent)
            {
                // 解析阶段上级只有名称，尚无KEY
                return ErrorCode.NoError;
            }
            // The method returns the out code, not the return value of the call.
            EntityValidation.ValidateKeywordBelongedCampaignKey(BelongedCampaignKey, out res);
            return res;
        }

        /// <summary>
        /// 验证所属推广单元
        /// </summary>
        private ErrorCode ValidateBelongedAdGroupKey()
        {
            ErrorCode res = ErrorCode.UnKnown;
            if (this.ValidationBehavior == ValidationBehavior.IgnoreParent)
            {
                // 解析阶段上级只有名称，尚无KEY
                return ErrorCode.NoError;
            }
            EntityValidation.ValidateKeywordBelongedAdGroupKey(BelongedAdGroupKey, out res);
            return res;
        }

        /// <summary>
        /// 验证关键词
        /// </summary>
        private ErrorCode ValidateName()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateKeyword(Name, out res);
            return res;
        }

        /// <summary>
        /// 验证匹配方式
        /// </summary>
        private ErrorCode ValidateMatchType()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateKeywordMatchType(MatchType, out res);
            return res;
        }

        /// <summary>
        /// 验证出价
        /// </summary>
        private ErrorCode ValidatePrice()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateKeywordPrice(Price, out res);
            return res;
        }

        /// <summary>
        /// 验证访问URL
        /// </summary>
        private ErrorCode ValidateDestinationUrl()
        {
            ErrorCode res = ErrorCode.UnKnown;
            bool isPrefixError;
            // The domain check below runs only when this call reports the URL valid, so a
            // malformed URL keeps the validator's own code.
            bool valid = EntityValidation.ValidateKeywordDestinationUrl(DestinationUrl, out res, out isPrefixError);
            // 检查域名一致性
            if (valid && !string.IsNullOrEmpty(DestinationUrl) && !AccountDomainUtility.IsHostInAccountDomain(BelongedAccountKey, DestinationUrl))
            {
                // A well-formed URL whose host is not in the account's domain reports this warning
                // code in place of the validator's result.
                res = ErrorCode.WarningSiteDomainRemoved_60602;
            }
            return res;
        }

        /// <summary>
        /// 验证状态
        /// </summary>
        private ErrorCode ValidateStatus()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateKeywordStatus(Status, out res);
            return res;
        }


        /// <summary>
        /// 系统通知上层错误
        /// </summary>
        public override void ReNotifyError() { }

        /// <summary>
        /// 使对象进入编辑状态
        /// </summary>
        public override void BeginEdit()
        {
            // A second BeginEdit during an edit keeps the first snapshot, so CancelEdit goes back
            // to the state before the first BeginEdit.
            if (IsEditing == false)
            {
                IsEditing = true;
                // MemberwiseClone is shallow: the copy shares the Account, Campaign and AdGroup
                // references, while strings, numbers, decimals and enums are copied as values.
                _backup = (Keyword)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// 完成编辑
        /// </summary>
        public override void EndEdit()
        {
            if (IsEditing)
            {
                // The snapshot is left in place; the next BeginEdit replaces it.
                IsEditing = false;
            }
        }

        /// <summary>
        /// 取消编辑
        /// </summary>
        public override void CancelEdit()
        {
            if (IsEditing)
            {
                // The flag is cleared before the values are restored, so the setters below run
                // outside the edit state.
                IsEditing = false;
                // Each restore goes through a setter, so only properties that differ from the
                // snapshot raise PropertyChanged; restoring Status also raises IsEnabled. Key and
                // the Account, Campaign and AdGroup references are not restored.
                BelongedAccountKey = _backup.BelongedAccountKey;
                BelongedCampaignKey = _backup.BelongedCampaignKey;
                BelongedCampaignID = _backup.BelongedCampaignID;
                BelongedAdGroupKey = _backup.BelongedAdGroupKey;
                BelongedAdGroupID = _backup.BelongedAdGroupID;
                Name = _backup.Name;
                MatchType = _backup.MatchType;
                Price = _backup.Price;
                DestinationUrl = _backup.DestinationUrl;
                Status = _backup.Status;
            }
        }

        /// <summary>
        /// 是否启用: a view of Status, so Restore skips it and copies Status.
        /// </summary>
        public bool IsEnabled
        {
            // Reads true only for Enabled; every other status reads as false.
            get { return Status == KeywordStatus.Enabled; }
            // Setting false always stores Paused, whatever the earlier non-Enabled status was.
            set { Status = value ? KeywordStatus.Enabled : KeywordStatus.Paused; }
        }

        /// <summary>
        /// Adds the default protocol to DestinationUrl when the validation reports a prefix error and the
        /// text is not itself the start of a protocol.
        /// </summary>
        public void RepairDestinationUrl()
        {
            ErrorCode code;
            bool isPrefixError;
            // Only isPrefixError is used here; the error code from this call is discarded.
            EntityValidation.ValidateKeywordDestinationUrl(DestinationUrl, out code, out isPrefixError);
            // No repair happens when the current text is the leading part of any listed prefix, so
            // a protocol that is still being typed does not get a second one put in front of it.
            // An empty string is the start of every string, so an empty URL is skipped whenever
            // the list has at least one entry.
            if (isPrefixError && !EntityLimitation.KeywordDestinationUrlPrefixs.Any(p => p.StartsWith(DestinationUrl)))
            {
                DestinationUrl = EntityRepairCenter.RepairUrl(DestinationUrl);
            }
        }


        #endregion

        #region 字段与属性

        /// <summary>
        /// 实体KEY
        /// </summary>
        private int _key;

        /// <summary>
        /// 实体KEY
        /// </summary>
        public override int Key
        {
            get
            {
                return this._key;
            }
            set
            {
                // Assigning the same key again raises no notification.
                if (this._key != value)
                {
                    this._key = value;
                    this.OnPropertyChanged("Key");
                }
            }
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        public override EntityType EntityType
        {
            get { return EntityType.Keyword; }
        }

        /// <summary>
        /// 该实体中可重载的属性信息
        /// </summary>
        protected override PropertyInfo[] RestoreablePropertyInfos
        {
            // The getter and setter use a static field, so a value set through any Keyword
            // instance is seen by all of them.
            get
            {
                return _restoreablePropertyInfos;
            }
            set
            {
                _restoreablePropertyInfos = value;
            }
        }

        /// <summary>
        /// 与另一份（如备份）相比取值不同的字段
        /// </summary>
        public override List<string> CompareDifference(IEntity other)
        {
            // FieldMetadata.Keyword_FieldInfos decides which fields take part in the comparison.
            return CompareDifference(other, Metadata.FieldMetadata.Keyword_FieldInfos);
        }

        /// <summary>
        /// 实体名称
        /// </summary>
        public override string EntityName
        {
            get
            {
                // EntityName is another name for Name, so setting it raises "Name" and never
                // "EntityName".
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        /// <summary>
        /// 所属账户KEY
        /// </summary>
        public int BelongedAccountKey
        {
            get
            {
                return _belongedAccountKey;
            }
            set
            {
                if (_belongedAccountKey != value)
                {
                    _belongedAccountKey = value;
                    OnPropertyChanged("BelongedAccountKey");
                }
            }
        }
        /// <summary>
        /// 所属推广计划KEY
        /// </summary>
        public int BelongedCampaignKey
        {
            get
            {
                return _belongedCampaignKey;
            }
            set
            {
                if (_belongedCampaignKey != value)
                {
                    _belongedCampaignKey = value;
                    OnPropertyChanged("BelongedCampaignKey");
                }
            }
        }
        /// <summary>
        /// 所属推广计划ID
        /// </summary>
        public long BelongedCampaignID
        {
            get
            {
                return _belongedCampaignID;
            }
            set
            {
                if (_belongedCampaignID != value)
                {
                    _belongedCampaignID = value;
                    OnPropertyChanged("BelongedCampaignID");
                }
            }
        }
        /// <summary>
        /// 所属推广单元KEY
        /// </summary>
        public int BelongedAdGroupKey
        {
            get
            {
                return _belongedAdGroupKey;
            }
            set
            {
                if (_belongedAdGroupKey != value)
                {
                    _belongedAdGroupKey = value;
                    OnPropertyChanged("BelongedAdGroupKey");
                }
            }
        }
        /// <summary>
        /// 所属推广单元ID
        /// </summary>
        public long BelongedAdGroupID
        {
            get
            {
                return _belongedAdGroupID;
            }
            set
            {
                if (_belongedAdGroupID != value)
                {
                    _belongedAdGroupID = value;
                    OnPropertyChanged("BelongedAdGroupID");
                }
            }
        }
        /// <summary>
        /// 关键词
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The string != operator compares by value, so assigning equal text raises
                // nothing, while null and "" count as different.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// 匹配方式
        /// </summary>
        public KeywordMatchType MatchType
        {
            get
            {
                return _matchType;
            }
            set
            {
                if (_matchType != value)
                {
                    _matchType = value;
                    OnPropertyChanged("MatchType");
                }
            }
        }
        /// <summary>
        /// 关键词出价
        /// </summary>
        public decimal? Price
        {
            get
            {
                return _price;
            }
            set
            {
                // Decimal equality ignores scale, so assigning 1.00 when 1.0 is stored counts as
                // no change: the old scale is kept and no event is raised. A null price and zero
                // count as different.
                if (_price != value)
                {
                    _price = value;
                    OnPropertyChanged("Price");
                }
            }
        }
        /// <summary>
        /// 访问URL
        /// </summary>
        public string DestinationUrl
        {
            get
            {
                return _destinationUrl;
            }
            set
            {
                if (_destinationUrl != value)
                {
                    _destinationUrl = value;
                    OnPropertyChanged("DestinationUrl");
                }
            }
        }
        /// <summary>
        /// 关键词状态
        /// </summary>
        public KeywordStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    OnPropertyChanged("Status");
                    // IsEnabled has no field of its own, so its notification is raised here
                    // whenever Status changes.
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// 所属账户
        /// </summary>
        public Account Account
        {
            // The three parent references raise no notification and CancelEdit does not restore
            // them.
            get { return _account; }
            set { _account = value; }
        }
        /// <summary>
        /// 所属推广计划
        /// </summary>
        public Campaign Campaign
        {
            get { return _campaign; }
            set { _campaign = value; }
        }
        /// <summary>
        /// 所属推广单元
        /// </summary>
        public AdGroup AdGroup
        {
            get { return _adGroup; }
            set { _adGroup = value; }
        }

        #region 字段声明

        /// <summary>
        /// 默认属性值
        /// </summary>
        private static PropertyInfo[] _restoreablePropertyInfos = null;

        /// <summary>
        /// 所属账户KEY
        /// </summary>
        private int _belongedAccountKey;
        /// <summary>
        /// 所属推广计划KEY
        /// </summary>
        private int _belongedCampaignKey;
        /// <summary>
        /// 所属推广计划ID
        /// </summary>
        private long _belongedCampaignID;
        /// <summary>
        /// 所属推广单元KEY
        /// </summary>
        private int _belongedAdGroupKey;
        /// <summary>
        /// 所属推广单元ID
        /// </summary>
        private long _belongedAdGroupID;
        /// <summary>
        /// 关键词
        /// </summary>
        private string _name;
        /// <summary>
        /// 匹配方式
        /// </summary>
        private KeywordMatchType _matchType;
        /// <summary>
        /// 关键词出价
        /// </summary>
        private decimal? _price;
        /// <summary>
        /// 访问URL
        /// </summary>
        private string _destinationUrl;
        /// <summary>
        /// 关键词状态
        /// </summary>
        private KeywordStatus _status;
        /// <summary>
        /// 所属账户
        /// </summary>
        private Account _account;
        /// <summary>
        /// 所属推广计划
        /// </summary>
        private Campaign _campaign;
        /// <summary>
        /// 所属推广单元
        /// </summary>
        private AdGroup _adGroup;

        #endregion

        #endregion

        #region 指定类型的实体，应该覆写Object.Equals与Object.GetHashCode

        /// <summary>
        /// 判断对象是否相等（与服务端同步的字段）
        /// </summary>
        public override bool Equals(Object obj)
        {
            // Only these five properties are compared, so two keywords with the same values under
            // different ad groups or accounts are equal.
            return EqualsIn(obj, nameof(Name), nameof(MatchType), nameof(Price), nameof(DestinationUrl), nameof(Status));
        }

        /// <summary>
        /// A null Name hashes to 0; any other Name uses the string's own hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // Name is one of the compared properties, so equal entities hash alike.
            return Name == null ? 0 : Name.GetHashCode();
        }
        #endregion
    }
}
