/*
 * Account is an entity that holds login credentials, a display name, balance, budget and delivery
 * restrictions, and each property setter raises a change notification only when the value actually
 * changes. The constructor registers a budget validator in the base class's validation mapping
 * under the key "Budget". BeginEdit, EndEdit and CancelEdit form an edit session that snapshots
 * and restores only Budget. ExcludeIPInfos is a list view over the comma-separated ExcludeIP
 * string and is rebuilt from that string on each read. Equality and hashing use only Budget and
 * ExcludeIP.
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
    /// 账户实体
    /// </summary>
    /// <remarks>
    /// <para>[Instance][#Property]</para>
    /// </remarks>
    [Serializable]
    public class Account : EntityBase
    {
        #region Ctor && Event&& PerperyInfo
        /// <summary>
        /// Holds the Budget value captured by BeginEdit, which CancelEdit writes back; it is set
        /// only when an edit session starts, so it keeps the value from the most recent session.
        /// </summary>
        private decimal? _backupBudget;
        //默认构造方法
        public Account() { OnCreate(); }

        private void OnCreate()
        {
            // Maps the property name "Budget" to ValidateBudget, so validation keyed by that name
            // runs the budget check; assigning through the indexer replaces any earlier entry for
            // the key instead of adding a second one.
            ValidationFunctionMapping["Budget"] = ValidateBudget;
        }



        /// <summary>
        /// 验证预算
        /// </summary>
        /// <returns></returns>
        private ErrorCode ValidateBudget()
        {
            // UnKnown is only the starting value; ValidateAccountBudget must assign its out
            // parameter, so the method returns the code that call produced rather than its boolean
            // result.
            ErrorCode res = ErrorCode.UnKnown;
            bool valid = EntityValidation.ValidateAccountBudget(Budget, out res);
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
            // A second BeginEdit during an open session does nothing, so the snapshot keeps the
            // Budget value from when the session began, not a later one.
            if (IsEditing == false)
            {
                IsEditing = true;
                _backupBudget = Budget;
            }
        }

        /// <summary>
        /// 完成编辑
        /// </summary>
        public override void EndEdit()
        {
            if (IsEditing)
            {
                // Ending an edit keeps the current Budget; the snapshot stays in place but is not
                // read again until the next BeginEdit overwrites it.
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
                // Only Budget is rolled back, and changes made to any other property during the
                // session stay. The restore goes through the Budget setter, so "Budget" is raised
                // when the value differs. For example, with Budget 100, BeginEdit, then Budget set
                // to 250, CancelEdit returns it to 100.
                IsEditing = false;
                Budget = _backupBudget;
            }
        }

        /// <summary>
        /// 排除IP序列
        /// </summary>
        public List<string> ExcludeIPInfos
        {
            get
            {
                // The cached list is cleared and refilled from ExcludeIP on every read, so it
                // always mirrors the string; edits made directly to the returned list are not
                // written back to ExcludeIP and are lost on the next read.
                if (_excludeIPInfos == null)
                    _excludeIPInfos = new List<string>();

                if (string.IsNullOrEmpty(ExcludeIP))
                {
                    _excludeIPInfos.Clear();
                    return _excludeIPInfos;
                }
                else
                {
                    var res = ExcludeIP.Split(new char[] { ',' }).ToList();
                    _excludeIPInfos.Clear();
                    _excludeIPInfos.AddRange(res);
                    return _excludeIPInfos;
                }
            }
            set
            {
                // The caller's list instance becomes the cache, so a later read clears and refills
                // that same instance from ExcludeIP. The joined string goes through the ExcludeIP
                // setter, which raises "ExcludeIP" only when the string changes, while
                // "ExcludeIPInfos" is raised on every assignment.
                _excludeIPInfos = value;
                ExcludeIP = string.Join(",", _excludeIPInfos);
                this.OnPropertyChanged("ExcludeIPInfos");
            }

        }

        /// <summary>
        /// 排除IP的集合
        /// </summary>
        private List<string> _excludeIPInfos = new List<string>();

        #endregion

        #region 字段与属性

        /// <summary>
        /// 账户实体KEY
        /// </summary>
        private int _key;

        /// <summary>
        /// 账户实体KEY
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
        /// 账户实体类型
        /// </summary>
        public override EntityType EntityType
        {
            get { return EntityType.Account; }
        }

        /// <summary>
        /// 该实体中可重载的属性信息
        /// </summary>
        protected override PropertyInfo[] RestoreablePropertyInfos
        {
            // Backed by a static field, so every Account instance shares one array, and it stays
            // null until something sets it.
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
        /// 账户实体名称
        /// </summary>
        public override string EntityName
        {
            get
            {
                // EntityName is an alias for DisplayName; setting it goes through the DisplayName
                // setter, so the notification names "DisplayName", not "EntityName".
                return this.DisplayName;
            }
            set
            {
                this.DisplayName = value;
            }
        }

        /// <summary>
        /// 登录名称
        /// </summary>
        public string LoginName
        {
            get
            {
                return _loginname;
            }
            set
            {
                if (_loginname != value)
                {
                    _loginname = value;

                    this.OnPropertyChanged("LoginName");
                }
            }
        }

        /// <summary>
        /// 是否保存密码
        /// </summary>
        public bool IsSavePassword
        {
            get
            {
                return _isSavePassword;
            }
            set
            {
                if (_isSavePassword != value)
                {
                    _isSavePassword = value;

                    OnPropertyChanged("IsSavePassword");
                }
            }
        }

        /// <summary>
        /// 登录账户QuotaRemained
        /// </summary>
        public long QuotaRemained
        {
            get
            {
                return _quotaRemained;
            }
            set
            {
                if (_quotaRemained != value)
                {
                    _quotaRemained = value;

                    OnPropertyChanged("QuotaRemained");
                }
            }
        }

        /// <summary>
        /// 登录账户密码
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password != value)
                {
                    _password = value;

                    OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// 账户显示名称
        /// </summary>
        public string DisplayName
        {
            get
            {
                return _displayname;
            }
            set
            {
                if (_displayname != value)
                {
                    _displayname = value;

                    OnPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// 账户余额
        /// </summary>
        public decimal? Balance
        {
            get
            {
                return _balance;
            }
            set
            {
                // Nullable comparison treats two nulls as equal, so assigning null to a null
                // balance raises nothing, while changing null to 0 counts as a change.
                if (_balance != value)
                {
                    _balance = value;

                    OnPropertyChanged("Balance");
                }
            }
        }

        /// <summary>
        /// 账户预算
        /// </summary>
        public decimal? Budget
        {
            get
            {
                return _budget;
            }
            set
            {
                // The setter does not call ValidateBudget itself; the budget check is reached only
                // through the mapping registered in OnCreate.
                if (_budget != value)
                {
                    _budget = value;

                    OnPropertyChanged("Budget");
                }
            }
        }


        /// <summary>
        /// 可投放资源
        /// </summary>
        public string Resources
        {
            get
            {
                return _resources;
            }
            set
            {
                if (_resources != value)
                {
                    _resources = value;
                    OnPropertyChanged("Resources");
                }
            }
        }

        /// <summary>
        /// 允许投放的域名
        /// </summary>
        public string AllowDomain
        {
            get
            {
                return _allowDomain;
            }
            set
            {
                if (_allowDomain != value)
                {
                    _allowDomain = value;

                    OnPropertyChanged("AllowDomain");
                }
            }
        }

        /// <summary>
        /// 排除投放的IP
        /// </summary>
        public string ExcludeIP
        {
            get
            {
                return _excludeIP;
            }
            set
            {
                // This string is the stored form of ExcludeIPInfos, so assigning it changes what
                // the next ExcludeIPInfos read returns, but it raises no "ExcludeIPInfos"
                // notification.
                if (_excludeIP != value)
                {
                    _excludeIP = value;

                    OnPropertyChanged("ExcludeIP");

                }
            }
        }


        /// <summary>
        /// 露出给业务层控制授权用
        /// </summary>
        public bool IsAuthorized
        {
            get
            {
                return isauthorized;
            }
            set
            {
                if (isauthorized != value)
                {
                    isauthorized = value;
                    OnPropertyChanged("IsAuthorized");

                }
            }

        }



        #region 字段声明

        /// <summary>
        /// 默认属性值
        /// </summary>
        private static PropertyInfo[] _restoreablePropertyInfos = null;

        /// <summary>
        /// 登录名称
        /// </summary>
        private string _loginname;

        ///是否保存密码
        private bool _isSavePassword;

        /// <summary>
        /// 登录密码
        /// </summary>
        private string _password;

        /// <summary>
        /// 账户显示名称
        /// </summary>
        private string _displayname;

        /// <summary>
        /// 账户余额
        /// </summary>
        private decimal? _balance;

        /// <summary>
        /// 账户预算
        /// </summary>
        private decimal? _budget;

        /// <summary>
        /// 资源
        /// </summary>
        private string _resources;

        /// <summary>
        /// 允许域名
        /// </summary>
        private string _allowDomain;

        /// <summary>
        /// 排除IP
        /// </summary>
        private string _excludeIP;

        /// <summary>
        /// QuotaRemained
        /// </summary>
        private long _quotaRemained;


        ///授权用
        private bool isauthorized;

        #endregion

        #endregion

        #region 指定类型的实体，应该覆写Object.Equals与Object.GetHashCode

        /// <summary>
        /// 判断对象是否相等
        /// </summary>
        /// <param name="obj">目标对象</param>
        /// <returns>true表示相等，否则为false</returns>
        public override bool Equals(Object obj)
        {
            // The same reference returns true before any field is compared.
            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (!(obj is Account))
            {
                return false;
            }

            Account account = obj as Account;
            // Only Budget and ExcludeIP are compared, so accounts that differ in Key, LoginName or
            // Password still count as equal when these two match. Two null budgets are equal, and
            // ExcludeIP uses ordinal, case-sensitive string equality.
            if (this.Budget != account.Budget)
                return false;
            if (this.ExcludeIP != account.ExcludeIP)
                return false;

            return true;
        }

        /// <summary>
        /// 获取对象的HASH码
        /// </summary>
        /// <returns>对象的HASH码</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same two fields that Equals compares, so equal accounts get equal
                // hash codes. A null Budget hashes to 0 and a null ExcludeIP adds 0, so an account
                // with both null hashes to 0; unchecked lets the multiplication by 397 wrap on
                // overflow instead of throwing.
                return (this.Budget.GetHashCode() * 397) ^ (this.ExcludeIP == null ? 0 : this.ExcludeIP.GetHashCode());
            }
        }
        #endregion
    }
}
