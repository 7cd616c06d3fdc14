/*
 * Holds the text to add, and where to add it, for an AppendText bulk edit, raising change
 * notifications for each property.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AppendEditViewModel:AdvancedEditViewModel
    {
        /// <summary>
        /// Prefix is the default. The two flags are stored independently and neither setter changes
        /// the other, so both can be true, or both false, at once.
        /// </summary>
        private bool _isPrefix = true;
        private bool _isSuffix;
        private string _appendedText;

        public bool IsPrefix
        {
            get
            {
                return this._isPrefix;
            }
            set
            {
                if (!Equals(_isPrefix, value))
                {
                    this._isPrefix = value;
                    OnPropertyChanged("IsPrefix");
                }
            }
        }

        public bool IsSuffix
        {
            get
            {
                return this._isSuffix;
            }
            set
            {
                if (!Equals(_isSuffix, value))
                {
                    this._isSuffix = value;
                    OnPropertyChanged("IsSuffix");
                }
            }
        }

        public string AppendedText
        {
            get
            {
                return this._appendedText;
            }
            set
            {
                // Setting text equal to the current value raises no notification.
                if (this._appendedText != value)
                {
                    this._appendedText = value;
                    OnPropertyChanged("AppendedText");
                }
            }
        }

        /// <summary>
        /// Fixed at AppendText, so every edit center sends this model to
        /// AdvancedEditProvider.AppendText.
        /// </summary>
        public override AdvancedEditType AdvancedEditType
        {
            get { return AdvancedEditType.AppendText; }
        }
    }
}
