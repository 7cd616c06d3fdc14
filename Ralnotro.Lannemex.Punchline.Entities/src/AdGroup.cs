/*
 * Holds one ad group's name, bid price, status and two comma-separated negative keyword lists,
 * together with its account and campaign, and each setter raises a change notification only when
 * the value changes. Validators registered at construction call EntityValidation. The keyword
 * validators read the list views NegativeKeywordsInfo and ExactNegativeKeywordsInfo, which split
 * the stored strings on each read and join a list back on each write. BeginEdit snapshots the
 * object, CancelEdit restores it through the setters, and Equals compares only the five listed
 * fields, with a hash on Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Reflection;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    /// <summary>
    /// 推广单元实体
    /// </summary>
    /// <remarks>
    /// <para>[Instance][#Property]</para>
    /// </remarks>
    [Serializable]
    public class AdGroup : EntityBase
    {
        #region Ctor && Event&& PerperyInfo
        /// <summary>
        /// Snapshot taken by BeginEdit; CancelEdit puts its values back through the setters.
        /// </summary>
        private AdGroup _backup;
        //默认构造方法
        public AdGroup() { OnCreate(); }

        /// <summary>
        /// Six validators are registered. The keyword entries are keyed by the string property
        /// names, even though their validators read the list views.
        /// </summary>
        private void OnCreate()
        {
            // Keys are property names: Validate maps field names to them through FieldMetadata.
            ValidationFunctionMapping["BelongedCampaignKey"] = ValidateBelongedCampaignKey;
            ValidationFunctionMapping["Name"] = ValidateName;
            ValidationFunctionMapping["Price"] = ValidatePrice;
            ValidationFunctionMapping["NegativeKeywords"] = ValidateNegativeKeywords;
            ValidationFunctionMapping["ExactNegativeKeywords"] = ValidateExactNegativeKeywords;
            ValidationFunctionMapping["Status"] = ValidateStatus;
        }

        /// <summary>
        /// 验证所属推广计划
        /// </summary>
        private ErrorCode ValidateBelongedCampaignKey()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // With IgnoreParent the campaign key is not checked, so an ad group parsed before its
            // campaign has a key passes with the default of 0.
            if (this.ValidationBehavior == ValidationBehavior.IgnoreParent)
            {
                // 解析阶段上级只有名称，尚无KEY
                return ErrorCode.NoError;
            }
            EntityValidation.ValidateAdGroupBelongedCampaignKey(BelongedCampaignKey, out res);
            return res;
        }

        /// <summary>
        /// 验证名称
        /// </summary>
        private ErrorCode ValidateName()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateAdGroupName(Name, out res);
            return res;
        }

        /// <summary>
        /// 验证出价
        /// </summary>
        private ErrorCode ValidatePrice()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // Price is a non-nullable decimal, so an unset price reaches the validator as 0 rather
            // than null.
            EntityValidation.ValidateAdGroupPrice(Price, out res);
            return res;
        }

        /// <summary>
        /// 验证否定关键词
        /// </summary>
        private ErrorCode ValidateNegativeKeywords()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // The validator gets a freshly split list. A null or empty NegativeKeywords arrives as
            // an empty list, never as null.
            EntityValidation.ValidateAdGroupNegativeKeywords(NegativeKeywordsInfo, out res);
            return res;
        }

        /// <summary>
        /// 验证精确否定关键词
        /// </summary>
        private ErrorCode ValidateExactNegativeKeywords()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateAdGroupExactNegativeKeywords(ExactNegativeKeywordsInfo, out res);
            return res;
        }

        /// <summary>
        /// 验证状态
        /// </summary>
        private ErrorCode ValidateStatus()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateAdGroupStatus(Status, out res);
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
            // Nested BeginEdit calls keep the first snapshot.
            if (IsEditing == false)
            {
                IsEditing = true;
                // This is a shallow copy. The Account and Campaign references are shared with the
                // snapshot, and the keyword strings are immutable, so later edits cannot change
                // the captured values.
                _backup = (AdGroup)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// 完成编辑
        /// </summary>
        public override void EndEdit()
        {
            if (IsEditing)
            {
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
                // Eight values are restored through their setters, so each one that differs raises
                // its notification. Restoring NegativeKeywords or ExactNegativeKeywords also
                // raises the matching Info notification. Key, Account and Campaign are not
                // restored.
                IsEditing = false;
                BelongedAccountKey = _backup.BelongedAccountKey;
                BelongedCampaignKey = _backup.BelongedCampaignKey;
                BelongedCampaignID = _backup.BelongedCampaignID;
                Name = _backup.Name;
                NegativeKeywords = _backup.NegativeKeywords;
                ExactNegativeKeywords = _backup.ExactNegativeKeywords;
                Price = _backup.Price;
                Status = _backup.Status;
            }
        }

        /// <summary>
        /// 是否启用: a view of Status, so Restore skips it and copies Status.
        /// </summary>
        public bool IsEnabled
        {
            get { return Status == AdGroupStatus.Enabled; }
            // Only Enabled reads as true. Writing false stores Paused, whatever the earlier status
            // was.
            set { Status = value ? AdGroupStatus.Enabled : AdGroupStatus.Paused; }
        }

        /// <summary>
        /// 否定关键词: NegativeKeywords split at commas; setting it joins the list back into NegativeKeywords.
        /// </summary>
        public List<string> NegativeKeywordsInfo
        {
            get
            {
                // Split drops empty entries but does not trim: "a,,b" gives [a, b], while "a, b"
                // gives ["a", " b"]. Each read builds a new list, so adding to the returned list
                // leaves NegativeKeywords unchanged; the list must be assigned back to be stored.
                return string.IsNullOrEmpty(NegativeKeywords)
                    ? new List<string>()
                    : NegativeKeywords.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            set
            {
                // A null list stores null, but an empty list stores the empty string; both read
                // back as an empty list. Joining ["x", "y"] gives "x,y".
                NegativeKeywords = value == null ? null : string.Join(",", value);
            }
        }

        /// <summary>
        /// 精确否定关键词: ExactNegativeKeywords split at commas; setting it joins the list back into ExactNegativeKeywords.
        /// </summary>
        public List<string> ExactNegativeKeywordsInfo
        {
            get
            {
                // The splitting rules are the same as for NegativeKeywordsInfo, applied to
                // ExactNegativeKeywords.
                return string.IsNullOrEmpty(ExactNegativeKeywords)
                    ? new List<string>()
                    : ExactNegativeKeywords.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            set
            {
                // The joining rules are the same as for NegativeKeywordsInfo. An item that itself
                // contains a comma comes back as two items on the next read.
                ExactNegativeKeywords = value == null ? null : string.Join(",", value);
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
                // The setter notifies only on a real change, so re-assigning the current value
                // raises nothing; the other notifying setters work the same way.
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
            get { return EntityType.AdGroup; }
        }

        /// <summary>
        /// 该实体中可重载的属性信息
        /// </summary>
        protected override PropertyInfo[] RestoreablePropertyInfos
        {
            get
            {
                // The backing field is static, so one array is shared by all AdGroup instances,
                // and it is null until assigned.
                return _restoreablePropertyInfos;
            }
            set
            {
                _restoreablePropertyInfos = value;
            }
        }

        /// <summary>
        /// 实体名称
        /// </summary>
        public override string EntityName
        {
            get
            {
                // EntityName is an alias for Name, so setting it raises a Name notification.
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
        /// 推广单元名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// 否定关键词(逗号分隔)
        /// </summary>
        public string NegativeKeywords
        {
            get
            {
                return _negativeKeywords;
            }
            set
            {
                if (_negativeKeywords != value)
                {
                    _negativeKeywords = value;
                    // NegativeKeywordsInfo has no field of its own, so its notification is raised
                    // here whenever the string it is built from changes.
                    OnPropertyChanged("NegativeKeywords");
                    OnPropertyChanged("NegativeKeywordsInfo");
                }
            }
        }
        /// <summary>
        /// 精确否定关键词(逗号分隔)
        /// </summary>
        public string ExactNegativeKeywords
        {
            get
            {
                return _exactNegativeKeywords;
            }
            set
            {
                if (_exactNegativeKeywords != value)
                {
                    _exactNegativeKeywords = value;
                    // ExactNegativeKeywordsInfo is notified here for the same reason: it has no
                    // field of its own and is built from this string.
                    OnPropertyChanged("ExactNegativeKeywords");
                    OnPropertyChanged("ExactNegativeKeywordsInfo");
                }
            }
        }
        /// <summary>
        /// 推广单元出价
        /// </summary>
        public decimal Price
        {
            get
            {
                return _price;
            }
            set
            {
                if (_price != value)
                {
                    _price = value;
                    OnPropertyChanged("Price");
                }
            }
        }
        /// <summary>
        /// 推广单元状态
        /// </summary>
        public AdGroupStatus Status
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
                    // IsEnabled is computed from Status, so the two are notified together.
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
            // Account and Campaign raise no notification and take no part in Equals or CancelEdit.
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
        /// 推广单元名称
        /// </summary>
        private string _name;
        /// <summary>
        /// 否定关键词(逗号分隔)
        /// </summary>
        private string _negativeKeywords;
        /// <summary>
        /// 精确否定关键词(逗号分隔)
        /// </summary>
        private string _exactNegativeKeywords;
        /// <summary>
        /// 推广单元出价
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 推广单元状态
        /// </summary>
        private AdGroupStatus _status;
        /// <summary>
        /// 所属账户
        /// </summary>
        private Account _account;
        /// <summary>
        /// 所属推广计划
        /// </summary>
        private Campaign _campaign;

        #endregion

        #endregion

        #region 指定类型的实体，应该覆写Object.Equals与Object.GetHashCode

        /// <summary>
        /// 判断对象是否相等（与服务端同步的字段）
        /// </summary>
        public override bool Equals(Object obj)
        {
            // Keys, IDs and references are left out, so two ad groups with the same five values
            // but different keys compare equal.
            return EqualsIn(obj, nameof(Name), nameof(NegativeKeywords), nameof(ExactNegativeKeywords), nameof(Price), nameof(Status));
        }

        public override int GetHashCode()
        {
            // Name is one of the compared properties, so equal entities hash alike.
            return Name == null ? 0 : Name.GetHashCode();
        }
        #endregion
    }
}
