/*
 * Base collection for editable groups of entity wrappers bound to the UI. It subscribes to each
 * item's PropertyChanged and routes the property name through PropertyRefreshFunctionMapping,
 * where a subclass registers one refresh action per property. ValidationFunctionMapping likewise
 * feeds both the IDataErrorInfo indexer and Validate. Edit calls are forwarded to every item's
 * entity, guarded by IsEditing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class EntityObjectCollection : CustomObservableCollection<BaseEntityObject>, IDataErrorInfo,
                                                   IEditableObject, IChangeInfo
    {
        #region IChangeInfo implementation

        private ChangeInfo _changeInfo = new ChangeInfo();

        public ChangeInfo ChangeInfo
        {
            get
            {
                return this._changeInfo;
            }

            // Raises the change notification only when the assigned value differs from the current
            // one.
            set
            {
                if (this._changeInfo != value)
                {
                    this._changeInfo = value;
                    this.OnPropertyChanged("ChangeInfo");
                }
            }
        }

        #endregion

        #region Property Change Handling

        /// <summary>
        /// Old items are unsubscribed so removed wrappers stop triggering refreshes. New items are
        /// unsubscribed before subscribing, so an item added again keeps a single handler from this
        /// collection and a change runs its refresh once.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    var baseEntityObject = item as BaseEntityObject;
                    baseEntityObject.PropertyChanged -= this.baseEntityObject_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    var baseEntityObject = item as BaseEntityObject;
                    baseEntityObject.PropertyChanged -= this.baseEntityObject_PropertyChanged;
                    baseEntityObject.PropertyChanged += this.baseEntityObject_PropertyChanged;
                }
            }
        }

        private void baseEntityObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnEntityPropertyChanged(e.PropertyName);
        }

        private Dictionary<string, Action> _propertyRefreshFunctionMapping = new Dictionary<string, Action>();

        protected Dictionary<string, Action> PropertyRefreshFunctionMapping
        {
            get { return this._propertyRefreshFunctionMapping; }
        }

        /// <summary>
        /// Looks the property name up in the refresh mapping and runs the matching action; names
        /// without an entry are ignored. Example: an item raising Budget runs whatever action a
        /// subclass stored under Budget.
        /// </summary>
        protected virtual void OnEntityPropertyChanged(string propertyName)
        {
            Action action = null;
            if (this.PropertyRefreshFunctionMapping.TryGetValue(propertyName, out action))
            {
                action();
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Validation

        private readonly Dictionary<string, Func<string>> _validationFunctionMapping =
            new Dictionary<string, Func<string>>();

        /// <summary>
        /// Runs validators in dictionary order and returns false at the first non-empty message, so
        /// later validators are not called. With no validators it returns true.
        /// </summary>
        public virtual bool Validate()
        {
            if (this.ValidationFunctionMapping != null)
            {
                foreach (var kv in this.ValidationFunctionMapping)
                {
                    string result = kv.Value();
                    if (!string.IsNullOrEmpty(result))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        protected Dictionary<string, Func<string>> ValidationFunctionMapping
        {
            get { return this._validationFunctionMapping; }
        }

        #endregion

        #region IDataErrorInfo Member
        /// <summary>
        /// This is the lookup bindings use: it runs the validator registered for the column. An
        /// empty string, which is also returned for unregistered columns, means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                Func<string> func = null;
                if (this.ValidationFunctionMapping.TryGetValue(columnName, out func))
                {
                    return func();
                }

                return string.Empty;
            }
        }

        string _Error;

        public string Error
        {
            get { return this._Error; }
            private set { this._Error = value; }
        }

        #endregion

        #region IEditableObject Member
        private bool _isEditing;

        protected bool IsEditing
        {
            get { return this._isEditing; }
            set { this._isEditing = value; }
        }

        /// <summary>
        /// The IsEditing guard makes repeated BeginEdit calls no-ops, so each entity receives one
        /// BeginEdit per edit. EndEdit and CancelEdit without a prior BeginEdit do nothing.
        /// </summary>
        public virtual void BeginEdit()
        {
            if (!this.IsEditing)
            {
                this.IsEditing = true;

                foreach (BaseEntityObject item in this.Items)
                {
                    item.Entity.BeginEdit();
                }
            }
        }

        public virtual void EndEdit()
        {
            if (this.IsEditing)
            {
                this.IsEditing = false;

                foreach (BaseEntityObject item in this.Items)
                {
                    item.Entity.EndEdit();
                }
            }
        }

        /// <summary>
        /// Clears the flag, then lets each entity discard its pending changes through its own
        /// CancelEdit.
        /// </summary>
        public virtual void CancelEdit()
        {
            if (this.IsEditing)
            {
                this.IsEditing = false;

                foreach (BaseEntityObject item in this.Items)
                {
                    item.Entity.CancelEdit();
                }
            }
        }

        #endregion

        //这是为了让UI知道,那些Property发生了变化从而查看UI上是否要提醒从重新怎怎么样..
        #region 让外部来进行重新NotifyError
        /// <summary>
        /// 调用这个方法来重新让UI知道需要报告错误..
        /// </summary>
        public abstract void ReNotifyError();
            
        /// <summary>
        /// Public entry to the protected OnPropertyChanged, so outside code can make bindings
        /// re-read a property and re-query its error.
        /// </summary>
        public void RaisePropertyChangedEvent(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }
        #endregion

        //这是一个用来辅助动态显示错误的
        #region BelognedAccount
        private int _belongedAccountKey;
        public int BelongedAccountKey
        {
            get { return this._belongedAccountKey; }
            set { this._belongedAccountKey = value; }
        }
        #endregion
    }
}
