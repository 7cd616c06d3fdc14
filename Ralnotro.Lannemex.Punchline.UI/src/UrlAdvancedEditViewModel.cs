/*
 * Holds the options for the URL advanced edit: five independent flags (set, append prefix, append
 * suffix, delete query parameter, delete URL) and a text value for each of the first four. Turning
 * a flag off resets its text to an empty string, so a value only survives while its option is on.
 * Nothing here makes the flags mutually exclusive, and only setting the URL is on by default.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class UrlAdvancedEditViewModel : AdvancedEditViewModel
    {
        #region 属性

        /// <summary>
        /// Set URL starts enabled and every other option disabled; the four text values start null,
        /// not empty.
        /// </summary>
        private bool _isSetUrl = true;
        private bool _isAppendPrefix = false;
        private bool _isAppendSuffix = false;
        private bool _isDeleteQueryParameter = false;
        private bool _isDeleteUrl = false;

        private string _setUrlTargetValue;
        private string _appendPrefixTargetValue;
        private string _appendSuffixTargetValue;
        private string _deleteQueryParameterTargetValue;

        public bool IsSetUrl
        {
            get
            {
                return _isSetUrl;
            }
            set
            {
                if (_isSetUrl != value)
                {
                    _isSetUrl = value;
                    OnPropertyChanged("IsSetUrl");
                    // Clearing goes through the property setter, so the bound text box empties
                    // too; switching the flag back on does not restore the old text.
                    if (!_isSetUrl)
                    {
                        SetUrlTargetValue = string.Empty;
                    }
                }
            }
        }

        public bool IsAppendPrefix
        {
            get
            {
                return _isAppendPrefix;
            }
            set
            {
                if (_isAppendPrefix != value)
                {
                    _isAppendPrefix = value;
                    OnPropertyChanged("IsAppendPrefix");
                    // Same reset as IsSetUrl: turning the prefix option off empties
                    // AppendPrefixTargetValue.
                    if (!_isAppendPrefix)
                    {
                        AppendPrefixTargetValue = string.Empty;
                    }
                }
            }
        }

        public bool IsAppendSuffix
        {
            get
            {
                return _isAppendSuffix;
            }
            set
            {
                if (_isAppendSuffix != value)
                {
                    _isAppendSuffix = value;
                    OnPropertyChanged("IsAppendSuffix");
                    // Turning the suffix option off empties AppendSuffixTargetValue.
                    if (!_isAppendSuffix)
                    {
                        AppendSuffixTargetValue = string.Empty;
                    }
                }
            }
        }

        public bool IsDeleteQueryParameter
        {
            get
            {
                return _isDeleteQueryParameter;
            }
            set
            {
                if (_isDeleteQueryParameter != value)
                {
                    _isDeleteQueryParameter = value;
                    OnPropertyChanged("IsDeleteQueryParameter");
                    // Turning this option off empties DeleteQueryParameterTargetValue.
                    if (!_isDeleteQueryParameter)
                    {
                        DeleteQueryParameterTargetValue = string.Empty;
                    }
                }
            }
        }

        public bool IsDeleteUrl
        {
            get
            {
                return _isDeleteUrl;
            }
            set
            {
                // Deleting the URL takes no text, so this flag has no value to reset.
                if (_isDeleteUrl != value)
                {
                    _isDeleteUrl = value;
                    OnPropertyChanged("IsDeleteUrl");

                }
            }
        }

        public string SetUrlTargetValue
        {
            get
            {
                return _setUrlTargetValue;
            }
            set
            {
                // Editing the text does not change IsSetUrl, and the text is reset only when the
                // flag goes from on to off, so text entered while the flag is off is kept.
                if (_setUrlTargetValue != value)
                {
                    _setUrlTargetValue = value;
                    OnPropertyChanged("SetUrlTargetValue");

                }
            }
        }

        public string AppendPrefixTargetValue
        {
            get
            {
                return _appendPrefixTargetValue;
            }
            set
            {
                // Prefix and suffix values are stored as typed; nothing here trims or checks them,
                // so an empty or whitespace value is kept.
                if (_appendPrefixTargetValue != value)
                {
                    _appendPrefixTargetValue = value;
                    OnPropertyChanged("AppendPrefixTargetValue");

                }
            }
        }

        public string AppendSuffixTargetValue
        {
            get
            {
                return _appendSuffixTargetValue;
            }
            set
            {
                if (_appendSuffixTargetValue != value)
                {
                    _appendSuffixTargetValue = value;
                    OnPropertyChanged("AppendSuffixTargetValue");

                }
            }
        }

        public string DeleteQueryParameterTargetValue
        {
            get
            {
                return _deleteQueryParameterTargetValue;
            }
            set
            {
                if (_deleteQueryParameterTargetValue != value)
                {
                    _deleteQueryParameterTargetValue = value;
                    OnPropertyChanged("DeleteQueryParameterTargetValue");

                }
            }
        }

        #endregion

        /// <summary>
        /// Fixed to UrlAdvancedEdit whichever options are chosen.
        /// </summary>
        public override AdvancedEditType AdvancedEditType
        {
            get
            {
                return AdvancedEditType.UrlAdvancedEdit;
            }
        }
    }
}
