/*
 * Edits a list of negative keywords as multiline text, adding a per-keyword length limit and a
 * sort command to the pattern of the IP exclusion editor. Assigning NegativeKeywords renders the
 * list into Text and revalidates. Each Text change re-runs Validate through
 * RefreshConfirmCommandStatus to enable or disable the confirm command. BeforeConfirm writes the
 * de-duplicated, non-empty lines back into NegativeKeywords. Changing either limit triggers a
 * fresh Validate so ErrorMessage follows the new bounds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class NegativeKeywordsEditor : TextPropertyEditor
    {
        public static readonly DependencyProperty NegativeKeywordsProperty = DependencyProperty.Register(
            "NegativeKeywords",
            typeof(List<string>),
            typeof(NegativeKeywordsEditor),
            new PropertyMetadata(null, OnNegativeKeywordsChanged));

        private static void OnNegativeKeywordsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as NegativeKeywordsEditor;
            if (p != null)
            {
                // Validate is called explicitly because the Text change callback runs only when
                // the rendered text actually differs from the current Text.
                p.Text = p.NegativeKeywords.ToLines();
                p.Validate();
            }
        }

        /// <summary>
        /// Defaults to 0, so until it is set any non-empty line exceeds the count limit.
        /// </summary>
        public static readonly DependencyProperty NegativeKeywordsMaxCountProperty = DependencyProperty.Register(
            "NegativeKeywordsMaxCount",
            typeof(int),
            typeof(NegativeKeywordsEditor),
            new PropertyMetadata(0, OnNegativeKeywordsMaxCountChanged));

        private static void OnNegativeKeywordsMaxCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as NegativeKeywordsEditor;
            if (p != null)
            {
                p.Validate();
            }
        }

        /// <summary>
        /// Defaults to 0, so until it is set every non-empty keyword is too long, though the count
        /// check runs first.
        /// </summary>
        public static readonly DependencyProperty NegativeKeywordMaxLengthProperty = DependencyProperty.Register(
    "NegativeKeywordMaxLength",
    typeof(int),
    typeof(NegativeKeywordsEditor),
    new PropertyMetadata(0, OnNegativeKeywordMaxLengthChanged));

        private static void OnNegativeKeywordMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as NegativeKeywordsEditor;
            if (p != null)
            {
                p.Validate();
            }
        }

        /// <summary>
        /// 否定关键词
        /// </summary>
        public List<string> NegativeKeywords
        {
            get
            {
                return (List<string>)this.GetValue(NegativeKeywordsProperty);
            }
            set
            {
                this.SetValue(NegativeKeywordsProperty, value);
            }
        }

        /// <summary>
        /// 否定关键词最大数量
        /// </summary>
        public int NegativeKeywordsMaxCount
        {
            get
            {
                return (int)this.GetValue(NegativeKeywordsMaxCountProperty);
            }
            set
            {
                this.SetValue(NegativeKeywordsMaxCountProperty, value);
            }
        }

        /// <summary>
        /// 否定关键词最大长度
        /// </summary>
        public int NegativeKeywordMaxLength
        {
            get
            {
                return (int)this.GetValue(NegativeKeywordMaxLengthProperty);
            }
            set
            {
                this.SetValue(NegativeKeywordMaxLengthProperty, value);
            }
        }

        /// <summary>
        /// Set by Validate to the number of distinct non-empty lines, even when that number is over
        /// the limit.
        /// </summary>
        public static readonly DependencyProperty CurrentLineCountProperty = DependencyProperty.Register(
            "CurrentLineCount",
            typeof(int),
            typeof(NegativeKeywordsEditor),
            new PropertyMetadata(0));

        public int CurrentLineCount
        {
            get
            {
                return (int)this.GetValue(CurrentLineCountProperty);
            }
            set
            {
                this.SetValue(CurrentLineCountProperty, value);
            }
        }

        static NegativeKeywordsEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NegativeKeywordsEditor), new FrameworkPropertyMetadata(typeof(NegativeKeywordsEditor)));
        }

        protected override void OnTextChanged()
        {
            base.OnTextChanged();
            this.RefreshConfirmCommandStatus();
        }

        protected override void RefreshConfirmCommandStatus()
        {
            this.ConfirmCommand.RaiseCanExecute(!this.IsReadonly && this.Validate());
        }

        protected override bool Validate()
        {
            var list = Text.ToListByLine();
            if (list != null)
            {
                // Duplicates are removed with exact string comparison before blank lines are
                // dropped; whitespace-only lines are kept and counted.
                var listFiltered = list.Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
                CurrentLineCount = listFiltered.Count;
                if (listFiltered.Count > NegativeKeywordsMaxCount)
                {
                    this.ErrorMessage = string.Format("否定关键词数量最多不能超过:{0}", NegativeKeywordsMaxCount);
                    return false;
                }
                // Length is measured in characters per keyword, and the first failing keyword
                // stops the loop. Example: with NegativeKeywordMaxLength 5, "cheap" (5) passes and
                // "discount" (8) fails.
                foreach (var x in listFiltered)
                {
                    if (x.Length > NegativeKeywordMaxLength)
                    {
                        this.ErrorMessage = string.Format("否定关键词最长不能超过:{0}", NegativeKeywordMaxLength);
                        return false;
                    }
                }
            }
            else
            {
                CurrentLineCount = 0;
            }
            // Reached both when every check passes and when the text yields no list, so an empty
            // editor counts as valid.
            this.ErrorMessage = string.Empty;
            return true;
        }

        protected override void BeforeConfirm()
        {
            // Uses the same filtering as Validate so the saved list matches CurrentLineCount; null
            // text yields an empty list rather than null.
            this.NegativeKeywords = (Text.ToListByLine() ?? new List<string>()).Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
        }

        private VisualCommand _sortCommand;

        /// <summary>
        /// Created on first access and reused afterwards, so every binding gets the same command
        /// instance.
        /// </summary>
        public VisualCommand SortCommand
        {
            get
            {
                if (_sortCommand==null)
                {
                    _sortCommand = new VisualCommand(OnSort);
                }
                return _sortCommand;
            }
        }

        private void OnSort()
        {
            // Besides ordering, sorting removes duplicates and empty lines; OrderBy on strings
            // uses the default comparer, which is culture-sensitive.
            var sortedList = (Text.ToListByLine() ?? new List<string>()).Distinct().Where(p => !string.IsNullOrEmpty(p)).OrderBy(p=>p).ToList();
            // Assigning Text fires OnTextChanged, so the sorted text is revalidated and the
            // confirm command state is refreshed.
            Text = sortedList.ToLines();
        }
    }
}
