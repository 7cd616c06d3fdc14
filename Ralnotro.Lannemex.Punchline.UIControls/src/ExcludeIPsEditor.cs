/*
 * Edits a list of excluded IP addresses as multiline text. Assigning ExcludeIPs renders the list
 * into Text. Each Text change re-runs Validate through RefreshConfirmCommandStatus to enable or
 * disable the confirm command. BeforeConfirm writes the filtered lines back into ExcludeIPs.
 * Validate drops duplicate and empty lines and publishes their count in CurrentLineCount. It
 * rejects the input when that count exceeds ExcludeIPsMaxCount or any line fails
 * IPFormatChecker.CheckIP, setting ErrorMessage to match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.UICommon.Utility;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class ExcludeIPsEditor : TextPropertyEditor
    {
        public static readonly DependencyProperty ExcludeIPsProperty = DependencyProperty.Register(
            "ExcludeIPs",
            typeof(List<string>),
            typeof(ExcludeIPsEditor),
            new PropertyMetadata(null, OnExcludeIPsChanged));

        /// <summary>
        /// Defaults to 0, so until a limit is assigned any non-empty line makes Validate fail the
        /// count check.
        /// </summary>
        public static readonly DependencyProperty ExcludeIPsMaxCountProperty = DependencyProperty.Register(
            "ExcludeIPsMaxCount",
            typeof(int),
            typeof(ExcludeIPsEditor),
            new PropertyMetadata(0, OnExcludeIPsMaxCountChanged));

        /// <summary>
        /// Written only by Validate, which sets it to the filtered count even when validation
        /// fails, so a bound view can show the count next to the error.
        /// </summary>
        public static readonly DependencyProperty CurrentLineCountProperty = DependencyProperty.Register(
            "CurrentLineCount",
            typeof(int),
            typeof(ExcludeIPsEditor),
            new PropertyMetadata(0));

        /// <summary>
        /// 排除IPS
        /// </summary>
        public List<string> ExcludeIPs
        {
            get
            {
                return (List<string>)this.GetValue(ExcludeIPsProperty);
            }
            set
            {
                this.SetValue(ExcludeIPsProperty, value);
            }
        }

        /// <summary>
        /// 排除IP最大数量
        /// </summary>
        public int ExcludeIPsMaxCount
        {
            get
            {
                return (int)this.GetValue(ExcludeIPsMaxCountProperty);
            }
            set
            {
                this.SetValue(ExcludeIPsMaxCountProperty, value);
            }
        }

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

        static ExcludeIPsEditor()
        {
            // Points WPF's default style lookup at this type so its own template is used instead
            // of the base editor's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExcludeIPsEditor), new FrameworkPropertyMetadata(typeof(ExcludeIPsEditor)));
        }

        private static void OnExcludeIPsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p=d as ExcludeIPsEditor;
            if (p!=null)
            {
                // Setting Text revalidates through OnTextChanged only when the rendered text
                // differs from the current value, so the Validate call below keeps ErrorMessage
                // and CurrentLineCount current when it does not.
                p.Text = p.ExcludeIPs.ToLines();
                p.Validate();
            }
        }

        private static void OnExcludeIPsMaxCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = d as ExcludeIPsEditor;
            if (p != null)
            {
                p.Validate();
            }
        }

        protected override void OnTextChanged()
        {
            base.OnTextChanged();
            this.RefreshConfirmCommandStatus();
        }

        protected override void RefreshConfirmCommandStatus()
        {
            // Confirm is enabled only for an editable control whose text passes Validate; calling
            // Validate here also updates ErrorMessage and CurrentLineCount.
            this.ConfirmCommand.RaiseCanExecute(!this.IsReadonly && this.Validate());
        }

        protected override bool Validate()
        {
            var list = Text.ToListByLine();
            if (list!=null)
            {
                var listFiltered = list.Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
                CurrentLineCount = listFiltered.Count;
                // The count check runs before the format check, so too many lines report the count
                // message even if some lines are malformed.
                if (listFiltered.Count > ExcludeIPsMaxCount)
                {
                    this.ErrorMessage = string.Format("排除IP数量最多不能超过:{0}", ExcludeIPsMaxCount);
                    return false;
                }
                foreach (var x in listFiltered)
                {
                    if (!IPFormatChecker.CheckIP(x))
                    {
                        this.ErrorMessage = "输入格式有误!";
                        return false;
                    }
                }
            }
            else
            {
                // When the text yields no list, the count resets to zero and the input is
                // accepted.
                CurrentLineCount = 0;   
            }
            this.ErrorMessage = string.Empty;
            return true;
        }

        protected override void BeforeConfirm()
        {
            // Applies the same de-duplication and empty-line filter as Validate, so the stored
            // list matches what was counted; text that yields no list becomes an empty list rather
            // than null. Assigning ExcludeIPs then re-renders Text through OnExcludeIPsChanged.
            this.ExcludeIPs = (Text.ToListByLine() ?? new List<string>()).Distinct().Where(p => !string.IsNullOrEmpty(p)).ToList();
        }
    }
}
