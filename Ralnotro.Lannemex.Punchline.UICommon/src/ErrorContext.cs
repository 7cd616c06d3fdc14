/*
 * Holds one error for display: its raw message, a friendly message, the exception type, when it
 * was created, a handled flag and the kind of context. Every property except ErrorType raises
 * change notification through BaseModel, and only when the value actually changes, so bound views
 * get no redundant events. All constructors chain to the parameterless one, which stamps the
 * creation time before the messages are filled in.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ErrorContext : BaseModel
    {
        private string _errorMessage;
        private string _friendlyErrorMessage;
        private DateTime _timeStamp;
        private bool _isDealed;

        /// <summary>
        /// A plain auto-property that raises no change notification, unlike the others; only the
        /// exception constructor fills it.
        /// </summary>
        public Type ErrorType { get; set; }
        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set
            {
                if (this._errorMessage != value)
                {
                    this._errorMessage = value;
                    base.OnPropertyChanged("ErrorMessage");
                }
            }
        }

        public string FriendlyErrorMessage
        {
            get
            {
                return this._friendlyErrorMessage;
            }
            set
            {
                if (this._friendlyErrorMessage != value)
                {
                    this._friendlyErrorMessage = value;
                    base.OnPropertyChanged("FriendlyErrorMessage");
                }
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return this._timeStamp;
            }
            // The setter is private, so the time is fixed once by the parameterless constructor.
            private set
            {
                if (this._timeStamp != value)
                {
                    this._timeStamp = value;
                    base.OnPropertyChanged("TimeStamp");
                }
            }
        }

        public bool IsDealed
        {
            get { return this._isDealed; }
            set
            {
                if (this._isDealed != value)
                {
                    this._isDealed = value;
                    base.OnPropertyChanged("IsDealed");
                }
            }
        }

        /// <summary>
        /// New contexts start as Normal until a caller assigns ErrorContextType.
        /// </summary>
        private ErrorContextType _errorContextType = ErrorContextType.Normal;

        public ErrorContext()
        {
            // DateTime.Now gives local time, not UTC.
            this.TimeStamp = DateTime.Now;
        }

        public ErrorContext(string errorMessage, string friendlyErrorMessage)
            : this()
        {
            this.ErrorMessage = errorMessage;
            this.FriendlyErrorMessage = friendlyErrorMessage;
        }

        public ErrorContext(Exception exception)
            : this()
        {
            // The exception is read without a null check, so passing null throws
            // NullReferenceException here.
            this.ErrorMessage = exception.Message;
            this.ErrorType = exception.GetType();
            // ErrorMessage keeps the raw exception text, and this property holds the text that
            // ExceptionFriendlyMessageProvider returns for the same exception.
            this.FriendlyErrorMessage = ExceptionFriendlyMessageProvider.GetFriendlyMessage(exception);
        }

        public ErrorContextType ErrorContextType
        {
            get
            {
                return this._errorContextType;
            }
            set
            {
                if (this._errorContextType != value)
                {
                    this._errorContextType = value;
                    base.OnPropertyChanged("ErrorContextType");
                }
            }
        }
    }
}
