/*
 * A filter template entity that raises change notifications and reports validation errors to
 * data-binding clients. Each property setter stores a new value only when it differs from the
 * current one, then raises PropertyChanged with the property's name. Validation lives in a
 * name-to-validator map that the constructor fills for Name and Filters. The IDataErrorInfo
 * indexer and Validate both read from that map, so a validator added to it is used by both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.Entities
{
    public class FilterTempalte : INotifyPropertyChanged, IDataErrorInfo
    {
        private int _key;
        private int _belongedAccountKey;
        private string _name;
        private string _filters;
        private string _description;
        private DateTime _createdDate;

        public int Key {
            get { return _key; }
            set
            {
                // The inequality guard keeps redundant bindings quiet: assigning the same key
                // again raises no event.
                if (_key != value)
                {
                    _key = value;
                    OnPropertyChanged("Key");
                }
            }
        }

        public int BelongedAccountKey
        {
            get { return _belongedAccountKey; }
            set
            {
                if (_belongedAccountKey != value)
                {
                    _belongedAccountKey = value;
                    OnPropertyChanged("BelongedAccountKey");
                }
            }
        }
        

        public string Name {
            get { return _name; }
            set 
            {
                // String inequality compares text, not references, so assigning an equal string
                // raises no notification.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Filters
        {
            get { return _filters; }
            set
            {
                if (_filters != value)
                {
                    _filters = value;
                    OnPropertyChanged("Filters");
                    // The hook runs after listeners have seen the Filters change, and only when
                    // the text actually changed.
                    OnFiltersChanged();
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public DateTime CreatedDate {
            get { return _createdDate; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as unchanged and is not stored.
                if (_createdDate != value)
                {
                    _createdDate = value;
                    OnPropertyChanged("CreatedDate");
                }
            }
        }

        /// <summary>
        /// Empty by default; subclasses override it to react to new filter text.
        /// </summary>
        protected virtual void OnFiltersChanged()
        {
        }
        

        public EntityType TargetEntityType
        {
            get { return _targetEntityType; }
            set
            {
                if (_targetEntityType != value)
                {
                    _targetEntityType = value;
                    OnPropertyChanged("TargetEntityType");
                }
            }
        }
        

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null dereference.
            var handler = PropertyChanged;
            if (handler != null) handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Keys must match property names exactly, because the indexer looks them up by the column
        /// name that binding passes in.
        /// </summary>
        private readonly Dictionary<string, Func<string>> _validateFuncMapping = new Dictionary<string, Func<string>>();

        public FilterTempalte()
        {
            _validateFuncMapping["Name"] = ValidateName;
            _validateFuncMapping["Filters"] = ValidateFilters;
        }

        public string this[string columnName]
        {
            get
            {
                Func<string> func;
                // Properties with no validator, such as Key or Description, yield an empty string,
                // which binding treats as valid.
                if (_validateFuncMapping.TryGetValue(columnName, out func))
                {
                    return func();
                }
                return string.Empty;
            }
        }
        private string error;
        public string Error { get { return error; } private set { error = value; } }
        private EntityType _targetEntityType;

        /// <summary>
        /// Runs the validators in dictionary enumeration order and returns false with the first
        /// non-empty message. When every validator returns empty, the message is set to empty and
        /// the result is true.
        /// </summary>
        public bool Validate(out string errorMessage)
        {
            if (_validateFuncMapping != null)
            {
                foreach (var func in _validateFuncMapping)
                {
                    errorMessage = func.Value();
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        return false;
                    }
                }
            }
            errorMessage = string.Empty;
            return true;
        }


        private string ValidateName()
        {
            // A null Name and an empty Name both fail. A name of only spaces passes.
            if (string.IsNullOrEmpty(Name))
            {
                return "名称不能为空!";
            }
            else
            {
                return string.Empty;
            }
        }

        private string ValidateFilters()
        {
            // Like the Name rule, this checks only for null or empty text. It does not parse the
            // filter content.
            if (string.IsNullOrEmpty(Filters))
            {
                return "过滤条件不能为空!";
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
