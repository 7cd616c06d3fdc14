/*
 * Holds one campaign's name, optional budget, region list, weekly schedule, optional start and end
 * dates and status, along with its owning account, and each setter raises a change notification
 * only when the value changes. Region and Schedule are stored as text. RegionInfo and ScheduleInfo
 * parse that text on every read and rebuild it on every write, and the validators for those two
 * keys read the parsed forms. BeginEdit snapshots the object, CancelEdit restores it through the
 * setters, and Equals compares only the seven listed fields, with a hash on Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Reflection;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Json;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    /// <summary>
    /// 推广计划实体
    /// </summary>
    /// <remarks>
    /// <para>[Instance][#Property]</para>
    /// </remarks>
    [Serializable]
    public class Campaign : EntityBase
    {
        #region Ctor && Event&& PerperyInfo
        /// <summary>
        /// Snapshot taken by BeginEdit; CancelEdit puts its values back through the setters.
        /// </summary>
        private Campaign _backup;
        //默认构造方法
        public Campaign() { OnCreate(); }

        /// <summary>
        /// Seven validators are registered. None of them checks a parent key, so this class has no
        /// IgnoreParent branch.
        /// </summary>
        private void OnCreate()
        {
            // Keys are property names: Validate maps field names to them through FieldMetadata.
            ValidationFunctionMapping["Name"] = ValidateName;
            ValidationFunctionMapping["Budget"] = ValidateBudget;
            ValidationFunctionMapping["Region"] = ValidateRegion;
            ValidationFunctionMapping["Schedule"] = ValidateSchedule;
            ValidationFunctionMapping["StartDate"] = ValidateStartDate;
            ValidationFunctionMapping["EndDate"] = ValidateEndDate;
            ValidationFunctionMapping["Status"] = ValidateStatus;
        }

        /// <summary>
        /// 验证名称
        /// </summary>
        private ErrorCode ValidateName()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateCampaignName(Name, out res);
            return res;
        }

        /// <summary>
        /// 验证预算
        /// </summary>
        private ErrorCode ValidateBudget()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // Budget is nullable, so a missing budget reaches the validator as null rather than 0.
            EntityValidation.ValidateCampaignBudget(Budget, out res);
            return res;
        }

        /// <summary>
        /// 验证推广地域
        /// </summary>
        private ErrorCode ValidateRegion()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // For an empty Region the validator receives null, not an empty list. A part that is
            // not a number throws FormatException while RegionInfo is being parsed, before the
            // validator runs.
            EntityValidation.ValidateCampaignRegions(RegionInfo, out res);
            return res;
        }

        /// <summary>
        /// 验证推广时段
        /// </summary>
        private ErrorCode ValidateSchedule()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateCampaignSchedules(ScheduleInfo, out res);
            return res;
        }

        /// <summary>
        /// 验证开始日期
        /// </summary>
        private ErrorCode ValidateStartDate()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateCampaignStartDate(StartDate, out res);
            return res;
        }

        /// <summary>
        /// 验证结束日期
        /// </summary>
        private ErrorCode ValidateEndDate()
        {
            ErrorCode res = ErrorCode.UnKnown;
            // EndDate is judged together with StartDate, so changing only StartDate can change
            // this result too. Either date may be null.
            EntityValidation.ValidateCampaignEndDate(EndDate, StartDate, out res);
            return res;
        }

        /// <summary>
        /// 验证状态
        /// </summary>
        private ErrorCode ValidateStatus()
        {
            ErrorCode res = ErrorCode.UnKnown;
            EntityValidation.ValidateCampaignStatus(Status, out res);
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
            if (IsEditing == false)
            {
                IsEditing = true;
                // This is a shallow copy. The Account reference is shared with the snapshot, while
                // strings and nullable values are captured as they are now.
                _backup = (Campaign)this.MemberwiseClone();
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
                // Eight values are restored through their setters, and each one that differs
                // raises its notification. Region and Schedule also raise RegionInfo and
                // ScheduleInfo. Key and Account are not restored.
                IsEditing = false;
                BelongedAccountKey = _backup.BelongedAccountKey;
                Name = _backup.Name;
                Budget = _backup.Budget;
                Region = _backup.Region;
                Schedule = _backup.Schedule;
                StartDate = _backup.StartDate;
                EndDate = _backup.EndDate;
                Status = _backup.Status;
            }
        }

        /// <summary>
        /// 是否启用: a view of Status, so Restore skips it and copies Status.
        /// </summary>
        public bool IsEnabled
        {
            get { return Status == CampaignStatus.Enabled; }
            // Only Enabled reads as true. Writing false always stores Paused.
            set { Status = value ? CampaignStatus.Enabled : CampaignStatus.Paused; }
        }

        /// <summary>
        /// 推广地域: Region holds the IDs as "[1,2,3]"; null when Region is empty.
        /// </summary>
        public List<int> RegionInfo
        {
            get
            {
                if (string.IsNullOrEmpty(Region))
                    return null;
                // Trim strips brackets and spaces from both ends before the split. For example,
                // "[1, 2,3]" becomes "1, 2,3", then ["1", " 2", "3"], and each part is trimmed and
                // converted to [1, 2, 3]. "[]" yields an empty list, not null. Convert.ToInt32
                // throws on a part that is not a number or lies outside the int range.
                return Region.Trim('[', ']', ' ').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => Convert.ToInt32(p.Trim())).ToList();
            }
            set
            {
                // [1, 2, 3] is written as "[1,2,3]" with no spaces. An empty list writes "[]",
                // which reads back as an empty list.
                Region = value == null ? null : string.Format("[{0}]", string.Join(",", value));
            }
        }

        /// <summary>
        /// 推广时段: Schedule holds [{"week":1,"hour":[1,0,...]},...] with week 1-7 and one 0/1 per
        /// hour; null when Schedule is empty.
        /// </summary>
        public List<Schedule> ScheduleInfo
        {
            get
            {
                if (string.IsNullOrEmpty(Schedule))
                    return null;
                // The stored text is a bare array, so it is wrapped as the value of key "s" inside
                // an object and the array is read back from that key.
                JsonArray weeks = JsonObject.Parse("{\"s\":" + Schedule + "}").GetArray("s");
                List<Schedule> res = new List<Schedule>();
                for (int i = 0; i < weeks.Length; i++)
                {
                    JsonObject week = weeks.GetObject(i);
                    JsonArray hours = week.GetArray("hour");
                    bool[] hourFlags = new bool[hours.Length];
                    for (int h = 0; h < hours.Length; h++)
                        hourFlags[h] = hours.GetInt(h) == 1;
                    // The week number read from the JSON is cast to int.
                    res.Add(new Schedule { Week = (int)week.GetInt("week"), Hours = hourFlags });
                }
                return res;
            }
            set
            {
                // A null list clears Schedule. Each read returns new Schedule objects, so changes
                // to a returned item take effect only when the list is assigned back.
                if (value == null)
                {
                    Schedule = null;
                    return;
                }
                JsonArray weeks = new JsonArray();
                foreach (var schedule in value)
                {
                    JsonObject week = new JsonObject();
                    week["week"] = new JsonValue(schedule.Week);
                    JsonArray hours = new JsonArray();
                    // The foreach reads each Schedule's Hours, so Hours must be non-null. true is
                    // written as 1 and false as 0, so [true, false] becomes "hour":[1,0].
                    foreach (var hour in schedule.Hours)
                        hours.Add(new JsonValue(hour ? 1 : 0));
                    week["hour"] = hours;
                    weeks.Add(week);
                }
                // The text comes from the JSON library's ToString. Assigning it raises the
                // Schedule and ScheduleInfo notifications only if it differs from the current
                // text.
                Schedule = weeks.ToString();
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
                // Equal values raise nothing, as in every notifying setter here.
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
            get { return EntityType.Campaign; }
        }

        /// <summary>
        /// 该实体中可重载的属性信息
        /// </summary>
        protected override PropertyInfo[] RestoreablePropertyInfos
        {
            get
            {
                // The backing field is static, so it is shared by all Campaign instances and is
                // null until assigned.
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
        /// 推广计划名称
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
        /// 推广计划预算
        /// </summary>
        public decimal? Budget
        {
            get
            {
                return _budget;
            }
            set
            {
                // For decimal?, two nulls compare equal and null against a value compares
                // different, so clearing a set budget notifies once and clearing it again raises
                // nothing.
                if (_budget != value)
                {
                    _budget = value;
                    OnPropertyChanged("Budget");
                }
            }
        }
        /// <summary>
        /// 推广地域
        /// </summary>
        public string Region
        {
            get
            {
                return _region;
            }
            set
            {
                if (_region != value)
                {
                    _region = value;
                    OnPropertyChanged("Region");
                    // RegionInfo is derived from Region and has no field, so it is notified here
                    // as well.
                    OnPropertyChanged("RegionInfo");
                }
            }
        }
        /// <summary>
        /// 推广时段
        /// </summary>
        public string Schedule
        {
            get
            {
                return _schedule;
            }
            set
            {
                if (_schedule != value)
                {
                    _schedule = value;
                    OnPropertyChanged("Schedule");
                    // ScheduleInfo is likewise parsed from this text on each read, so it is
                    // notified alongside Schedule.
                    OnPropertyChanged("ScheduleInfo");
                }
            }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                // The comparison is on the nullable value, so assigning null to an unset date
                // raises nothing.
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }
        /// <summary>
        /// 推广计划状态
        /// </summary>
        public CampaignStatus Status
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
                    // IsEnabled is computed from Status, so it is notified with it.
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// 所属账户
        /// </summary>
        public Account Account
        {
            // Account raises no notification and is not part of Equals or CancelEdit.
            get { return _account; }
            set { _account = value; }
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
        /// 推广计划名称
        /// </summary>
        private string _name;
        /// <summary>
        /// 推广计划预算
        /// </summary>
        private decimal? _budget;
        /// <summary>
        /// 推广地域
        /// </summary>
        private string _region;
        /// <summary>
        /// 推广时段
        /// </summary>
        private string _schedule;
        /// <summary>
        /// 开始日期
        /// </summary>
        private DateTime? _startDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        private DateTime? _endDate;
        /// <summary>
        /// 推广计划状态
        /// </summary>
        private CampaignStatus _status;
        /// <summary>
        /// 所属账户
        /// </summary>
        private Account _account;

        #endregion

        #endregion

        #region 指定类型的实体，应该覆写Object.Equals与Object.GetHashCode

        /// <summary>
        /// 判断对象是否相等（与服务端同步的字段）
        /// </summary>
        public override bool Equals(Object obj)
        {
            // Key, BelongedAccountKey and Account are left out, so campaigns in different accounts
            // with the same seven values compare equal.
            return EqualsIn(obj, nameof(Name), nameof(Budget), nameof(Region), nameof(Schedule), nameof(StartDate), nameof(EndDate), nameof(Status));
        }

        public override int GetHashCode()
        {
            // Name is one of the compared properties, so equal entities hash alike.
            return Name == null ? 0 : Name.GetHashCode();
        }
        #endregion
    }
}
