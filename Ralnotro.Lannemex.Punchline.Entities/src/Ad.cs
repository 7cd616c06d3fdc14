/*
 * Holds one ad's synchronized fields (title, two descriptions, destination and display URLs,
 * status) plus the account, campaign and ad group it belongs to, and each setter raises a change
 * notification only when the value really changes. The constructor registers one validator per
 * property in the base class's ValidationFunctionMapping. Each validator delegates to
 * EntityValidation and returns the resulting ErrorCode, and the two URL validators add an
 * account-domain check. BeginEdit, EndEdit and CancelEdit form a snapshot-and-rollback edit cycle,
 * and Equals compares only the listed synchronized fields, with a hash based on Title.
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
    /// 创意实体
    /// </summary>
    /// <remarks>
    /// <para>[Instance][#Property]</para>
    /// </remarks>
    [Serializable]
    public class Ad : EntityBase
    {
        #region Ctor && Event&& PerperyInfo
        /// <summary>
        /// Snapshot taken by BeginEdit; CancelEdit puts its values back through the setters.
        /// </summary>
        private Ad _backup;
        //默认构造方法
        public Ad() { OnCreate(); }

        /// <summary>
        /// Runs from the constructor, so every instance has its validators in place before any
        /// property is set. Properties without an entry here, such as Key or the ID fields, get no
        /// validator from this class.
        /// </summary>
        private void OnCreate()
        {
            // Keys are property names: Validate maps field names to them through FieldMetadata.
            ValidationFunctionMapping["BelongedCampaignKey"] = ValidateBelongedCampaignKey;
            ValidationFunctionMapping["BelongedAdGroupKey"] = ValidateBelongedAdGroupKey;
            ValidationFunctionMapping["Title"] = ValidateTitle;
            ValidationFunctionMapping["Description1"] = ValidateDescription1;
            ValidationFunctionMapping["Description2"] = ValidateDescription2;
            ValidationFunctionMapping["DestinationUrl"] = ValidateDestinationUrl;
            ValidationFunctionMapping["DisplayUrl"] = ValidateDisplayUrl;
            ValidationFunctionMapping["Status"] = ValidateStatus;
        }

        /// <summary>
        /// 验证所属推广计划
        /// </summary>
        private ErrorCode ValidateBelongedCampaignKey()
        {
            // res starts as UnKnown and is overwritten through the out parameter of
            // EntityValidation. Only that code is returned, so the call's own bool result is not
            // needed.
            ErrorCode res = ErrorCode.UnKnown;
            // IgnoreParent returns NoError before the key is looked at, so during parsing an ad
            // whose BelongedCampaignKey is still its default of 0 passes this check.
            if (this.ValidationBehavior == ValidationBehavior.IgnoreParent)
            {
                // 解析阶段上级只有名称，尚无KEY
                return ErrorCode.NoError;
            }
            EntityValidation.ValidateAdBelongedCampaignKey(BelongedCampaignKey, out res);
            return res;
        }

        /// <summary>
        /// 验证所属推广单元
        /// </summary>
        private ErrorCode ValidateBelongedAdGroupKey()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // This is the same early exit as for the campaign key: with IgnoreParent, the ad group
            // key is not checked at all.
            if (this.ValidationBehavior == ValidationBehavior.IgnoreParent)
            {
                // 解析阶段上级只有名称，尚无KEY
                return ErrorCode.NoError;
            }
            EntityValidation.ValidateAdBelongedAdGroupKey(BelongedAdGroupKey, out res);
            return res;
        }

        /// <summary>
        /// 验证标题
        /// </summary>
        private ErrorCode ValidateTitle()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // Title is passed as it is, so null and empty titles are judged entirely by
            // EntityValidation.ValidateAdTitle.
            EntityValidation.ValidateAdTitle(Title, out res);
            return res;
        }

        /// <summary>
        /// 验证描述1
        /// </summary>
        private ErrorCode ValidateDescription1()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateAdDescription1(Description1, out res);
            return res;
        }

        /// <summary>
        /// 验证描述2
        /// </summary>
        private ErrorCode ValidateDescription2()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateAdDescription2(Description2, out res);
            return res;
        }

        /// <summary>
        /// 验证访问URL
        /// </summary>
        private ErrorCode ValidateDestinationUrl()
        {
            ErrorCode res = ErrorCode.UnKnown;
            bool isPrefixError;
            // valid is the format result. isPrefixError is only acted on by RepairDestinationUrl
            // and is ignored here.
            bool valid = EntityValidation.ValidateAdDestinationUrl(DestinationUrl, out res, out isPrefixError);
            // 检查域名一致性
            if (valid && !string.IsNullOrEmpty(DestinationUrl) && !AccountDomainUtility.IsHostInAccountDomain(BelongedAccountKey, DestinationUrl))
            {
                // This replaces the format result only when the format passed and the URL is
                // non-empty. The check reads BelongedAccountKey, so that key must be set before
                // validating. An account with no cached domains accepts any host, so such an
                // account never gets this code.
                res = ErrorCode.DestinationUrlNotInAccountDomain;
            }
            return res;
        }

        /// <summary>
        /// 验证显示URL
        /// </summary>
        private ErrorCode ValidateDisplayUrl()
        {
            ErrorCode res = ErrorCode.UnKnown;
            bool isPrefixError;
            bool valid = EntityValidation.ValidateAdDisplayUrl(DisplayUrl, out res, out isPrefixError);
            // 检查域名一致性
            if (valid && !string.IsNullOrEmpty(DisplayUrl) && !AccountDomainUtility.IsHostInAccountDomain(BelongedAccountKey, DisplayUrl))
            {
                // The rule is the same as for the destination URL, but it reports
                // DisplayUrlNotInAccountDomain, so the two URLs' errors can be told apart.
                res = ErrorCode.DisplayUrlNotInAccountDomain;
            }
            return res;
        }

        /// <summary>
        /// 验证状态
        /// </summary>
        private ErrorCode ValidateStatus()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateAdStatus(Status, out res);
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
            // A second BeginEdit while already editing does nothing, so the snapshot stays the one
            // from the first call and CancelEdit rolls back to that point.
            if (IsEditing == false)
            {
                IsEditing = true;
                // MemberwiseClone makes a shallow copy. Value-type fields are copied, and strings,
                // being immutable, cannot change under the snapshot. The Account, Campaign and
                // AdGroup references point to the same objects as this instance.
                _backup = (Ad)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// 完成编辑
        /// </summary>
        public override void EndEdit()
        {
            if (IsEditing)
            {
                // The edited values are kept. _backup is left as it is and gets replaced at the
                // next BeginEdit.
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
                // The flag is cleared before the values are put back. Each value goes through its
                // setter, so every one that differs from the snapshot raises its notification, and
                // Status also raises IsEnabled. Only these eleven values are restored; Key and the
                // Account, Campaign and AdGroup references keep their current values.
                IsEditing = false;
                BelongedAccountKey = _backup.BelongedAccountKey;
                BelongedCampaignKey = _backup.BelongedCampaignKey;
                BelongedCampaignID = _backup.BelongedCampaignID;
                BelongedAdGroupKey = _backup.BelongedAdGroupKey;
                BelongedAdGroupID = _backup.BelongedAdGroupID;
                Title = _backup.Title;
                Description1 = _backup.Description1;
                Description2 = _backup.Description2;
                DestinationUrl = _backup.DestinationUrl;
                DisplayUrl = _backup.DisplayUrl;
                Status = _backup.Status;
            }
        }

        /// <summary>
        /// 是否启用: a view of Status, so Restore skips it and copies Status.
        /// </summary>
        public bool IsEnabled
        {
            get { return Status == AdStatus.Enabled; }
            // Any status other than Enabled reads as false. Writing false always stores Paused,
            // whatever the earlier non-enabled status was.
            set { Status = value ? AdStatus.Enabled : AdStatus.Paused; }
        }

        /// <summary>
        /// Adds the default protocol to DestinationUrl when the validation reports a prefix error and the
        /// text is not itself the start of a protocol.
        /// </summary>
        public void RepairDestinationUrl()
        {
            ErrorCode code;
            bool isPrefixError;
            // Only isPrefixError is acted on and the error code is discarded, so the repair
            // happens whenever the prefix flag is set, whatever code came back.
            EntityValidation.ValidateAdDestinationUrl(DestinationUrl, out code, out isPrefixError);
            // StartsWith is called on each allowed prefix with the current URL as its argument. An
            // empty DestinationUrl is a start of every prefix, so it is never repaired while the
            // prefix list has any entry.
            if (isPrefixError && !EntityLimitation.AdDescriptionUrlPrefixs.Any(p => p.StartsWith(DestinationUrl)))
            {
                DestinationUrl = EntityRepairCenter.RepairUrl(DestinationUrl);
            }
        }

        /// <summary>
        /// Adds the default protocol to DisplayUrl when the validation reports a prefix error and the
        /// text is not itself the start of a protocol.
        /// </summary>
        public void RepairDisplayUrl()
        {
            ErrorCode code;
            bool isPrefixError;
            EntityValidation.ValidateAdDisplayUrl(DisplayUrl, out code, out isPrefixError);
            // Display URLs are checked against AdDisplayUrlPrefixs, a separate list from the
            // destination URL's, with the same empty-string behaviour.
            if (isPrefixError && !EntityLimitation.AdDisplayUrlPrefixs.Any(p => p.StartsWith(DisplayUrl)))
            {
                DisplayUrl = EntityRepairCenter.RepairUrl(DisplayUrl);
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
                // Assigning an equal value raises nothing. Every notifying setter below follows
                // this pattern, so re-assigning the current value produces no notification.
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
            get { return EntityType.Ad; }
        }

        /// <summary>
        /// 该实体中可重载的属性信息
        /// </summary>
        protected override PropertyInfo[] RestoreablePropertyInfos
        {
            get
            {
                // The backing field is static, so one array is shared by all Ad instances.
                // Assigning it through any instance changes it for every other, and it stays null
                // until assigned.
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
            // This passes Metadata.FieldMetadata.Ad_FieldInfos as the field list, so only fields
            // described there take part in the comparison.
            return CompareDifference(other, Metadata.FieldMetadata.Ad_FieldInfos);
        }

        /// <summary>
        /// 实体名称
        /// </summary>
        public override string EntityName
        {
            get
            {
                // EntityName is an alias for Title. Setting it runs the Title setter, which raises
                // a Title notification rather than an EntityName one.
                return this.Title;
            }
            set
            {
                this.Title = value;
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
        /// 创意标题
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        /// <summary>
        /// 创意描述1
        /// </summary>
        public string Description1
        {
            get
            {
                return _description1;
            }
            set
            {
                if (_description1 != value)
                {
                    _description1 = value;
                    OnPropertyChanged("Description1");
                }
            }
        }
        /// <summary>
        /// 创意描述2
        /// </summary>
        public string Description2
        {
            get
            {
                return _description2;
            }
            set
            {
                if (_description2 != value)
                {
                    _description2 = value;
                    OnPropertyChanged("Description2");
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
        /// 显示URL
        /// </summary>
        public string DisplayUrl
        {
            get
            {
                return _displayUrl;
            }
            set
            {
                if (_displayUrl != value)
                {
                    _displayUrl = value;
                    OnPropertyChanged("DisplayUrl");
                }
            }
        }
        /// <summary>
        /// 创意状态
        /// </summary>
        public AdStatus Status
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
                    // IsEnabled is computed from Status and has no field of its own, so it is
                    // notified here whenever Status changes.
                    OnPropertyChanged("Status");
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// 所属账户
        /// </summary>
        public Account Account
        {
            // The three parent references raise no notification and are not part of Equals or
            // CancelEdit.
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
        /// 创意标题
        /// </summary>
        private string _title;
        /// <summary>
        /// 创意描述1
        /// </summary>
        private string _description1;
        /// <summary>
        /// 创意描述2
        /// </summary>
        private string _description2;
        /// <summary>
        /// 访问URL
        /// </summary>
        private string _destinationUrl;
        /// <summary>
        /// 显示URL
        /// </summary>
        private string _displayUrl;
        /// <summary>
        /// 创意状态
        /// </summary>
        private AdStatus _status;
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
            // Keys, IDs and parent references are left out, so two ads with different keys but the
            // same six values compare equal.
            return EqualsIn(obj, nameof(Title), nameof(Description1), nameof(Description2), nameof(DestinationUrl), nameof(DisplayUrl), nameof(Status));
        }

        public override int GetHashCode()
        {
            // Title is one of the compared properties, so equal entities hash alike.
            return Title == null ? 0 : Title.GetHashCode();
        }
        #endregion
    }
}
