/*
 * Base class for the entity types: it keeps local and server dates, sync and conflict state and
 * change details, and raises PropertyChanged only when a stored value actually changes. Validation
 * goes through ValidationFunctionMapping, a per-property table of functions that return ErrorCode
 * values. The IDataErrorInfo indexer turns one result into description text, while Validate runs
 * many of them and appends ErrorDetail entries to Errors. Restore copies writable properties from
 * another entity by reflection and caches the property list in storage the subclass supplies.
 * CompareDifference and EqualsIn give subclasses reflection-based comparison over named fields or
 * properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Common.Utility;
using Ralnotro.Lannemex.Punchline.Common;
namespace Ralnotro.Lannemex.Punchline.Entities
{
    /// <summary>
    /// Lets callers read or replace the ChangeInfo object; EntityBase implements it and raises
    /// ChangeInfo notifications.
    /// </summary>
    public interface IChangeInfo
    {ChangeInfo ChangeInfo { get; set; }}
    public abstract class EntityBase : IDataErrorInfo, IEditableObject, IEntity, System.ComponentModel.INotifyPropertyChanged, IChangeInfo
    {
        protected SyncStatusType _syncstatus;
        public abstract void BeginEdit();
        public abstract void EndEdit();
        public abstract void CancelEdit();
        public abstract EntityType EntityType { get; }
        /// <summary>
        /// Restore fills this on first use when it reads null, so each subclass decides where the
        /// cached property list lives.
        /// </summary>
        protected abstract PropertyInfo[] RestoreablePropertyInfos { get; set;}
        public abstract void ReNotifyError();
        private PropertyChangedEventHandler _propertyChangedHandler;
        /// <summary>
        /// Keyed by property name; each function returns ErrorCode.NoError when that property is
        /// valid. It is readonly and created here, so subclasses add entries rather than replace
        /// the table.
        /// </summary>
        private readonly Dictionary<string, Func<ErrorCode>> _validationFunctionMapping = new Dictionary<string, Func<ErrorCode>>();        
        /// <summary>
        /// 创建日期.
        /// </summary>
        protected DateTime _createddate = DateTime.Now;
        /// <summary>
        /// 修改日期.
        /// </summary>
        protected DateTime _modifieddate = DateTime.Now;
        #pragma warning disable 0649
        private ErrorCode _syncErrorCode;
        #pragma warning restore 0649        
        /// <summary>
        /// 同步日期.
        /// </summary>
        protected long _syncdate = 0;
        private ConflictStatusType _conflictStatus;
        private DateTime? _serverCreatedDate = null;
        protected DateTime? _serverModifiedDate = null;
        
        /// <summary>
        /// Free-form bag of per-entity values; the setter accepts any dictionary, so readers cannot
        /// assume the same instance stays in place.
        /// </summary>
        private Dictionary<string, object> _runtimeInfo = new Dictionary<string, object>();
        
        private ValidationBehavior validationBehavior = ValidationBehavior.None;
        /// <summary>
        /// Validation Function Mapping, PropertyName - Function.
        /// </summary>
        protected Dictionary<string, Func<ErrorCode>> ValidationFunctionMapping
        {
            get { return _validationFunctionMapping; }
        }

        /// <summary>
        /// IDataErrorInfo lookup for a single property: a column with no validation function, or
        /// one whose function returns NoError, yields an empty string; any other code is turned
        /// into its description text.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                Func<ErrorCode> validationFunc = null;
                if (ValidationFunctionMapping.TryGetValue(columnName, out validationFunc))
                {
                    // The flag is raised only for the duration of the call, so validation
                    // functions can tell when they are being run from this indexer.
                    this.IsForceValiedate = true;
                    var errorCode = validationFunc();
                    this.IsForceValiedate = false;
                    return errorCode == ErrorCode.NoError
                               ? string.Empty
                               : ErrorDetailDefination.GetErrorDescription(errorCode);
                }
                else
                    return string.Empty;
            }
        }
        private string _error;
        public string Error
        {
            get { return _error; }
            private set { _error = value; }
        }
        /// <summary>
        /// 当前是否是编辑状态.
        /// </summary>
        private bool _isEditing;
        protected bool IsEditing
        {
            get
            {
                return this._isEditing;
            }
            set
            {
                this._isEditing = value;
            }
        }
        
        /// <summary>
        /// Public entry point that lets outside code raise a change notification for any property
        /// name through the same handler list.
        /// </summary>
        public void RaisePropertyChangedEvent(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 是否强制验证
        /// </summary>
        protected bool IsForceValiedate { get; set; }
        
        /// <summary>
        /// 主键.
        /// </summary>
        public virtual int Key
        {
            // Both accessors throw, so a subclass that uses Key must override it; the message
            // names the concrete runtime type.
            get { throw new InvalidOperationException(string.Format("Please override Key in {0}", GetType())); }
            set { throw new InvalidOperationException(string.Format("Please override Key in {0}", GetType())); }
        }

        public virtual string EntityName
        {
            // Same pattern as Key: the accessors fail until a subclass overrides EntityName.
            get { throw new InvalidOperationException(string.Format("Please override EntityName in {0}", GetType()));}
            set { throw new InvalidOperationException(string.Format("Please override EntityName in {0}", GetType()));}
        }
        
        private long _id;
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// This setter and the ones below compare first and notify only on a real change, so
        /// assigning the current value raises no event.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _createddate; }
            set
            {
                if (_createddate != value)
                {
                    _createddate = value;
                    this.OnPropertyChanged("CreatedDate");
                }
            }
        }

        /// <summary>
        /// 修改日期.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return _modifieddate; }
            set
            {
                if (_modifieddate != value)
                {
                    _modifieddate = value;
                    this.OnPropertyChanged("ModifiedDate");
                }
            }
        }
        
        public SyncStatusType SyncStatus
        {
            get { return _syncstatus; }
            set
            {
                if (_syncstatus != value)
                {
                    _syncstatus = value;
                    this.OnPropertyChanged("SyncStatus");
                }
            }
        }        
        /// <summary>
        /// 以Ticks存储的时间点.
        /// </summary>
        public long SyncDate
        {
            get { return _syncdate; }
            // Holds raw ticks; LastSyncDate presents the same value as a DateTime, and 0 reads as
            // DateTime.MinValue.
            set
            {
                if (_syncdate != value)
                {
                    _syncdate = value;
                    this.OnPropertyChanged("SyncDate");
                }
            }
        }

        public ErrorCode SyncErrorCode
        {
            get { return _syncErrorCode; }
            set
            {
                if (_syncErrorCode != value)
                {
                    _syncErrorCode = value;
                    this.OnPropertyChanged("SyncErrorCode");
                }
            }
        }

        /// <summary>
        /// Setting a date whose Ticks already equal SyncDate does nothing; otherwise the SyncDate
        /// setter raises "SyncDate", then it is raised again here, followed by "LastSyncDate".
        /// </summary>
        public DateTime LastSyncDate
        {
            // new DateTime(ticks) throws ArgumentOutOfRangeException when SyncDate is negative or
            // above DateTime.MaxValue.Ticks.
            get { return new DateTime(this.SyncDate); }
            set
            {
                var newTicks = value.Ticks;
                if (newTicks != SyncDate)
                {
                    SyncDate = newTicks;
                    OnPropertyChanged("SyncDate");
                    OnPropertyChanged("LastSyncDate");
                }
            }
        }
        
        public ConflictStatusType ConflictStatus
        {
            get { return _conflictStatus; }
            set
            {
                if (_conflictStatus != value)
                {
                    _conflictStatus = value;
                    this.OnPropertyChanged("ConflictStatus");
                }
            }
        }
        
        public DateTime? ServerCreatedDate
        {
            get { return _serverCreatedDate; }
            set
            {
                // Lifted nullable comparison: null versus a date counts as a change, and null
                // versus null does not.
                if (_serverCreatedDate != value)
                {
                    _serverCreatedDate = value;
                    this.OnPropertyChanged("ServerCreatedDate");
                }
            }
        }

        /// <summary>
        /// 服务器端的最后修改时间.
        /// </summary>
        public DateTime? ServerModifiedDate
        {
            get { return _serverModifiedDate; }
            set
            {
                if (_serverModifiedDate != value)
                {
                    _serverModifiedDate = value;
                    this.OnPropertyChanged("ServerModifiedDate");
                }
            }
        }

        public Dictionary<string, object> RuntimeInfo
        {
            get { return _runtimeInfo; }
            set { _runtimeInfo = value; }
        }


        #region INotifyPropertyChanged成员
        /// <summary>
        /// Subscription is lock-free: take a snapshot of the handler, build the combined delegate,
        /// and CompareExchange it in; if another thread swapped the field in the meantime, the
        /// returned value differs from the snapshot and the loop retries with the newer one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler oldValue = _propertyChangedHandler;
                do
                {
                    handler = oldValue;
                    var value2 = (PropertyChangedEventHandler)Delegate.Combine(handler, value);
                    oldValue = System.Threading.Interlocked.CompareExchange(ref _propertyChangedHandler, value2, handler);
                } while (oldValue != handler);
            }

            remove
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler oldValue = _propertyChangedHandler;
                do
                {
                    handler = oldValue;
                    var value2 = (PropertyChangedEventHandler)Delegate.Remove(handler, value);
                    oldValue = System.Threading.Interlocked.CompareExchange(ref _propertyChangedHandler, value2, handler);
                } while ((object)oldValue != (object)handler);
            }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a concurrent remove between the null check and the call
            // cannot leave a null delegate to be invoked.
            var temp = this._propertyChangedHandler;
            if (temp != null)
            {
                temp(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public ValidationBehavior ValidationBehavior
        {
            get { return this.validationBehavior; }
            set { this.validationBehavior = value; }
        }



        /// <summary>
        /// Validation narrows in two steps. Ignored field names are removed first; then, if
        /// ChangedFieldNames is null or empty, every remaining mapped property is checked,
        /// otherwise only the changed ones. Both name lists hold field names and are translated to
        /// property names through FieldMetadata.FieldInfos. Errors is not cleared here, so entries
        /// from earlier calls stay in it.
        /// </summary>
        public virtual bool Validate(IEnumerable<string> ignoreFiledNames = null, ValidationOption option = null)
        {
            // Runs before any check, so the option is handed to AccountDomainCache even when no
            // validation function is mapped.
            AccountDomainCache.Instance.Cache(option);
            bool isValid = true;

            HashSet<string> ignoreFiledPropertyNameHash = new HashSet<string>();
            if (ignoreFiledNames != null)
            {
                foreach (var fieldName in ignoreFiledNames)
                {
                    ignoreFiledPropertyNameHash.Add(FieldMetadata.FieldInfos[fieldName].PropertyName);
                }
            }

            HashSet<string> changedPropertyName = new HashSet<string>();
            if (this.ChangedFieldNames != null && this.ChangedFieldNames.Count > 0)
            {
                foreach (var fieldName in this.ChangedFieldNames)
                {
                    changedPropertyName.Add(FieldMetadata.FieldInfos[fieldName].PropertyName);
                }
            }

            if (ValidationFunctionMapping != null)
            {
                foreach (
                    KeyValuePair<string, Func<ErrorCode>> validationFunctionMap in this.ValidationFunctionMapping
                    )
                {
                    if (ignoreFiledPropertyNameHash.Contains(validationFunctionMap.Key)) continue;
                    // Example: with ChangedFieldNames empty, every mapping entry runs; with a
                    // single changed field whose property is "Price", only the "Price" entry runs,
                    // unless that field is also ignored.
                    if (changedPropertyName.Count == 0 || changedPropertyName.Contains(validationFunctionMap.Key))
                    {
                        ErrorCode restultErrorCode = validationFunctionMap.Value();
                        if (restultErrorCode != ErrorCode.NoError)
                        {
                            isValid = false;
                            // The failing code is looked up in ErrorDetailDefination.ErrorDetails,
                            // so each code a validation function returns needs an entry there.
                            Errors.Add(ErrorDetailDefination.ErrorDetails[restultErrorCode]);
                        }
                    }
                }
            }

            return isValid;
        }

        public bool HasError
        {
            // Errors is virtual, so an override might return null; in that case this reports no
            // error.
            get { return Errors != null ? Errors.Count > 0 : false; }
        }

        private List<ErrorDetail> _errors = new List<ErrorDetail>();
        public virtual List<ErrorDetail> Errors
        {
            get
            {
                return this._errors;
            }
        }

        /// <summary>
        /// Property names that Restore never copies, so validation state and enablement stay with
        /// the target entity.
        /// </summary>
        private static readonly List<string> _internalProperties = new List<string>() { "Errors", "HasError", "IsEnabled" };

        /// <summary>
        /// Overwrites this entity's property values with those of entity. It covers public and
        /// non-public instance properties of this runtime type that have a setter, minus the
        /// internal names. The source must expose the same properties, because each value is read
        /// with reflection using this type's PropertyInfo.
        /// </summary>
        public void Restore(EntityBase entity)
        {
            if (RestoreablePropertyInfos == null)
            {
                Type type = this.GetType();

                var piList = type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                var readablePiList = piList.Where(p => p.CanWrite).ToArray();

                List<PropertyInfo> restoreProps = new List<PropertyInfo>();
                foreach (var pi in readablePiList)
                {
                    if (!_internalProperties.Contains(pi.Name))
                    {
                        restoreProps.Add(pi);
                    }
                };
                RestoreablePropertyInfos = restoreProps.ToArray(); 
            }
            
            foreach (var pi in RestoreablePropertyInfos)
            {
                // Values are assigned as they are, so reference-typed properties such as
                // RuntimeInfo end up pointing to the same object as the source.
                pi.SetValue(this, pi.GetValue(entity, null), null);
            }
        }



        private ChangeInfo _changeInfo = new ChangeInfo();
        public ChangeInfo ChangeInfo
        {
            get { return this._changeInfo; }
            set
            {
                if (_changeInfo != value)
                {
                    _changeInfo = value;
                    this.OnPropertyChanged("ChangeInfo");
                }
            }
        }

        /// <summary>
        /// Holds field names, not property names; Validate treats null or empty as a request to
        /// check everything.
        /// </summary>
        private List<string> changedFieldNames = new List<string>();
        public List<string> ChangedFieldNames
        {
            get { return changedFieldNames; }
            set { changedFieldNames = value; }
        }


        /// <summary>
        /// Throws with the entity type in the message unless a subclass overrides it, usually
        /// through the protected overload below.
        /// </summary>
        public virtual List<string> CompareDifference(IEntity other)
        {
            throw new NotImplementedException(this.EntityType.ToString());
        }

        /// <summary>
        /// The given fields (e.g. "Keyword.Status") whose values differ from other's, leaving out the
        /// system fields (FieldInfo.SYSTEM_FIELDS).
        /// </summary>
        protected List<string> CompareDifference(IEntity other, IEnumerable<Metadata.FieldInfo> fields)
        {
            // Fields listed in FieldInfo.SYSTEM_FIELDS and fields with no matching property on
            // this type are skipped; the rest are compared with object.Equals, so boxed values
            // compare by value. The result lists FieldName values, not property names, and other
            // must expose each property that is compared.
            return fields.Where(p => !Metadata.FieldInfo.SYSTEM_FIELDS.Contains(p.Name) && GetType().GetProperty(p.PropertyName) != null
                                     && !object.Equals(GetType().GetProperty(p.PropertyName).GetValue(this, null), GetType().GetProperty(p.PropertyName).GetValue(other, null)))
                         .Select(p => p.FieldName).ToList();
        }

        /// <summary>
        /// Equals of the entity types: other is of this type and the given properties (the fields
        /// synchronized with the server) hold equal values.
        /// </summary>
        protected bool EqualsIn(object other, params string[] propertyNames)
        {
            // Because && binds tighter than ||, this reads as reference-equal, or else non-null,
            // of exactly the same runtime type (a subclass instance does not match), and equal in
            // every named property. With no names given, any instance of the same type counts as
            // equal.
            return object.ReferenceEquals(this, other) || other != null && other.GetType() == GetType()
                   && propertyNames.All(p => object.Equals(GetType().GetProperty(p).GetValue(this, null), GetType().GetProperty(p).GetValue(other, null)));
        }
    }
}
