/*
 * Holds the find-and-replace settings for the ReplaceText advanced edit: the text to find, its
 * replacement, and flags for case and whole-word matching. Each setter raises PropertyChanged only
 * on an actual change, for two-way binding.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class ReplaceEditViewModel : AdvancedEditViewModel
    {
        #region 属性

        /// <summary>
        /// Matching starts case-sensitive and not limited to whole words; both texts start null
        /// until the user enters them.
        /// </summary>
        private bool _isCaseSenstive = true;
        private bool _isMatchWholeWord;
        private string _originalText;
        private string _replacedText;

        public string OriginalText
        {
            get { return _originalText; }
            set
            {
                // String != compares ordinally, so a change in letter case alone counts as a
                // change and notifies.
                if (_originalText != value)
                {
                    _originalText = value;
                    OnPropertyChanged("OriginalText");
                }
            }
        }

        public string ReplacedText
        {
            get { return _replacedText; }
            set
            {
                if (_replacedText != value)
                {
                    _replacedText = value;
                    OnPropertyChanged("ReplacedText");
                }
            }
        }

        public bool IsCaseSenstive
        {
            get { return _isCaseSenstive; }
            set
            {
                if (_isCaseSenstive != value)
                {
                    _isCaseSenstive = value;
                    OnPropertyChanged("IsCaseSenstive");
                }
            }
        }

        public bool IsMatchWholeWord
        {
            get { return _isMatchWholeWord; }
            set
            {
                if (_isMatchWholeWord != value)
                {
                    _isMatchWholeWord = value;
                    OnPropertyChanged("IsMatchWholeWord");
                }
            }
        }

        #endregion

        /// <summary>
        /// Constant for the class, independent of the entered values.
        /// </summary>
        public override AdvancedEditType AdvancedEditType
        {
            get { return AdvancedEditType.ReplaceText; }
        }
    }
}
