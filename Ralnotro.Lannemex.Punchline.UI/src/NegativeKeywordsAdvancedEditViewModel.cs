/*
 * Holds three negative-keyword operations: set, append and remove. Each has a checkbox flag, a
 * multi-line text and a count of the distinct non-empty lines in that text. Turning a flag off
 * clears its text. Every change to a flag or a text recomputes the matching count through
 * GetNegativeKeywordsCount, so bound controls can show live totals. Subclasses only supply
 * AdvancedEditType, which decides which ad group keyword list AdGroupAdvancedEditCeneter applies
 * the edit to.
 */
using System.Linq;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class NegativeKeywordsAdvancedEditViewModel : AdvancedEditViewModel
    {
        #region 私有字段
        private bool _isSetNegativeKeyword;
        /// <summary>
        /// Append is the only operation checked at the start. The three flags are independent and
        /// no setter clears another, so several can be on at once.
        /// </summary>
        private bool _isAppendNegativeKeyword = true;
        private bool _isRemoveNegativekeyword;
        private string _setNegativeKeywords;
        private string _appendedNegativeKeywords;
        private string _removedNegativekeywords;
        /// <summary>
        /// The counts start at 0 and are kept current by the flag and text setters below.
        /// </summary>
        private int _setNegativeKeywordsCount;
        private int _appendedNegativeKeywordsCount;
        private int _removedNegativekeywordsCount;
        #endregion 私有字段

        #region 公共属性
        public bool IsSetNegativeKeyword
        {
            get
            {
                return this._isSetNegativeKeyword;
            }
            set
            {
                if (!Equals(_isSetNegativeKeyword, value))
                {
                    this._isSetNegativeKeyword = value;
                    OnPropertyChanged("IsSetNegativeKeyword");
                    // The flag notification is raised before the text is cleared. Clearing goes
                    // through the SetNegativeKeywords property, so its own notification and
                    // recount fire as well.
                    if (!_isSetNegativeKeyword)
                    {
                        this.SetNegativeKeywords=string.Empty;
                    }

                    // The count is recomputed on both transitions, so it matches the text whether
                    // the box was just checked or unchecked.
                    this.SetNegativeKeywordsCount = this.GetNegativeKeywordsCount(this.SetNegativeKeywords);

                }
            }
        }

        public bool IsAppendNegativeKeyword
        {
            get
            {
                return this._isAppendNegativeKeyword;
            }
            set
            {
                if (!Equals(_isAppendNegativeKeyword, value))
                {
                    this._isAppendNegativeKeyword = value;
                    OnPropertyChanged("IsAppendNegativeKeyword");
                    // Unchecking empties the appended text, so the count recomputed below drops to
                    // 0.
                    if (!_isAppendNegativeKeyword)
                    {
                        this.AppendedNegativeKeywords = string.Empty;
                    }

                    this.AppendedNegativeKeywordsCount = this.GetNegativeKeywordsCount(this.AppendedNegativeKeywords);
                }
            }
        }

        public bool IsRemoveNegativekeyword
        {
            get
            {
                return this._isRemoveNegativekeyword;
            }
            set
            {
                if (!Equals(_isRemoveNegativekeyword, value))
                {
                    this._isRemoveNegativekeyword = value;
                    this.OnPropertyChanged("IsRemoveNegativekeyword");
                    if (!_isRemoveNegativekeyword)
                    {
                        // Unchecking empties the removal text through its property, which raises
                        // that property's notification before the count is recomputed.
                        this.RemovedNegativekeywords = string.Empty;
                    }
                    this.RemovedNegativekeywordsCount = this.GetNegativeKeywordsCount(this.RemovedNegativekeywords);
                }
            }
        }

        public string SetNegativeKeywords
        {
            get
            {
                return this._setNegativeKeywords;
            }
            set
            {
                // Text equal to the current value raises nothing and leaves the count alone. Any
                // change notifies the text first and then the count.
                if (this._setNegativeKeywords != value)
                {
                    this._setNegativeKeywords = value;
                    OnPropertyChanged("SetNegativeKeywords");

                    this.SetNegativeKeywordsCount = this.GetNegativeKeywordsCount(this.SetNegativeKeywords);
                }
            }
        }

        public string AppendedNegativeKeywords
        {
            get
            {
                return this._appendedNegativeKeywords;
            }
            set
            {
                if (this._appendedNegativeKeywords != value)
                {
                    this._appendedNegativeKeywords = value;
                    OnPropertyChanged("AppendedNegativeKeywords");

                    this.AppendedNegativeKeywordsCount = this.GetNegativeKeywordsCount(this.AppendedNegativeKeywords);
                }
            }
        }

        public string RemovedNegativekeywords
        {
            get
            {
                return this._removedNegativekeywords;
            }
            set
            {
                if (this._removedNegativekeywords != value)
                {
                    this._removedNegativekeywords = value;
                    OnPropertyChanged("RemovedNegativekeywords");

                    this.RemovedNegativekeywordsCount = this.GetNegativeKeywordsCount(this.RemovedNegativekeywords);
                }
            }
        }

        public int AppendedNegativeKeywordsCount
        {
            get
            {
                return this._appendedNegativeKeywordsCount;
            }

            // The setter is protected, so outside code can read the count but changes it only by
            // changing the text.
            protected set
            {
                if (!Equals(this._appendedNegativeKeywordsCount, value))
                {
                    this._appendedNegativeKeywordsCount = value;
                    OnPropertyChanged("AppendedNegativeKeywordsCount");
                }
            }
        }

        public int RemovedNegativekeywordsCount
        {
            get
            {
                return this._removedNegativekeywordsCount;
            }

            protected set
            {
                if (!Equals(this._removedNegativekeywordsCount, value))
                {
                    this._removedNegativekeywordsCount = value;
                    OnPropertyChanged("RemovedNegativekeywordsCount");
                }
            }
        }

        public int SetNegativeKeywordsCount
        {
            get
            {
                return this._setNegativeKeywordsCount;
            }

            protected set
            {
                if (!Equals(this._setNegativeKeywordsCount, value))
                {
                    this._setNegativeKeywordsCount = value;
                    OnPropertyChanged("SetNegativeKeywordsCount");
                }
            }
        }
        #endregion 公共属性

        #region 私有方法
        /// <summary>
        /// Deduplicates the list from ToListByLine with the default, case-sensitive string
        /// equality, then drops null and empty entries. For example, the lines "a", "b", "a", ""
        /// and "B" count as 3. A line made only of spaces is not empty, so it is counted.
        /// </summary>
        private int GetNegativeKeywordsCount(string text)
        {
            var negativeKeywords = text.ToListByLine();
            if (negativeKeywords != null)
            {
                var distinctNegativeKeywords = negativeKeywords.Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
                return distinctNegativeKeywords.Count;
            }
            else
            {
                // A null list from ToListByLine counts as 0.
                return 0;
            }
        }
        #endregion 私有方法
    }
}
