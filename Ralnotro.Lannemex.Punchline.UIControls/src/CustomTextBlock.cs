/*
 * Shows WildcardText as a series of Runs in a TextBlock part named "TextBlock" taken from the
 * control's template. Text between WildcardLeft and WildcardRight ('{' and '}' by default) gets
 * WildcardForeground, and the rest gets Foreground. A delimiter directly preceded by Escape (':'
 * by default) does not open or close a segment, and the escape is stripped when the run is built.
 * OnApplyTemplate finds the TextBlock and renders once. After that, the WildcardText change
 * callback clears the Runs and renders again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class CustomTextBlock : Control
    {
        /// <summary>
        /// Escape placed right before WildcardLeft or WildcardRight keeps that character from
        /// opening or closing a highlighted segment.
        /// </summary>
        public static readonly DependencyProperty EscapeProperty;

        public static readonly DependencyProperty TextDecorationsProperty;

        public static readonly DependencyProperty TextWrappingProperty;

        public static readonly DependencyProperty WildcardBackgroundProperty;

        public static readonly DependencyProperty WildcardForegroundProperty;

        public static readonly DependencyProperty WildcardLeftProperty;

        public static readonly DependencyProperty WildcardRightProperty;

        public static readonly DependencyProperty WildcardTextProperty;

        /// <summary>
        /// Found by name in OnApplyTemplate. It stays null before that, or when the template has no
        /// TextBlock part of that name, and the WildcardText callback skips rendering while it is
        /// null.
        /// </summary>
        private TextBlock _textBlock;

        public char Escape
        {
            get
            {
                return (char)base.GetValue(CustomTextBlock.EscapeProperty);
            }
            set
            {
                base.SetValue(CustomTextBlock.EscapeProperty, value);
            }
        }

        /// <summary>
        /// Escape followed by WildcardLeft, for example ":{" with the defaults. SubText turns each
        /// such pair back into the bare delimiter.
        /// </summary>
        private string EscapeLeft
        {
            get
            {
                char escape = this.Escape;
                char wildcardLeft = this.WildcardLeft;
                StringBuilder stringBuilder = new StringBuilder();
                string str = stringBuilder.Append(new char[] { escape, wildcardLeft }).ToString();
                return str;
            }
        }

        private string EscapeRight
        {
            get
            {
                char escape = this.Escape;
                char wildcardRight = this.WildcardRight;
                StringBuilder stringBuilder = new StringBuilder();
                string str = stringBuilder.Append(new char[] { escape, wildcardRight }).ToString();
                return str;
            }
        }

        public TextDecorationCollection TextDecorations
        {
            get
            {
                return (TextDecorationCollection)base.GetValue(CustomTextBlock.TextDecorationsProperty);
            }
            set
            {
                base.SetValue(CustomTextBlock.TextDecorationsProperty, value);
            }
        }

        public TextWrapping TextWrapping
        {
            get
            {
                return (TextWrapping)base.GetValue(CustomTextBlock.TextWrappingProperty);
            }
            set
            {
                base.SetValue(CustomTextBlock.TextWrappingProperty, value);
            }
        }

        public Brush WildcardBackground
        {
            get
            {
                return (Brush)base.GetValue(CustomTextBlock.WildcardBackgroundProperty);
            }
            set
            {
                base.SetValue(CustomTextBlock.WildcardBackgroundProperty, value);
            }
        }

        public Brush WildcardForeground
        {
            get
            {
                return (Brush)base.GetValue(CustomTextBlock.WildcardForegroundProperty);
            }
            set
            {
                base.SetValue(CustomTextBlock.WildcardForegroundProperty, value);
            }
        }

        public char WildcardLeft
        {
            get
            {
                return (char)base.GetValue(CustomTextBlock.WildcardLeftProperty);
            }
            set
            {
                base.SetValue(CustomTextBlock.WildcardLeftProperty, value);
            }
        }

        public char WildcardRight
        {
            get
            {
                return (char)base.GetValue(CustomTextBlock.WildcardRightProperty);
            }
            set
            {
                base.SetValue(CustomTextBlock.WildcardRightProperty, value);
            }
        }

        /// <summary>
        /// Returns ToString of the stored value, or null when the stored value is null.
        /// </summary>
        public string WildcardText
        {
            get
            {
                object value = base.GetValue(CustomTextBlock.WildcardTextProperty);
                if (value != null)
                {
                    return value.ToString();
                }
                return null;
            }
            set
            {
                base.SetValue(CustomTextBlock.WildcardTextProperty, value);
            }
        }

        static CustomTextBlock()
        {
            CustomTextBlock.EscapeProperty = DependencyProperty.Register("Escape", typeof(char), typeof(CustomTextBlock), new PropertyMetadata(':'));
            CustomTextBlock.TextDecorationsProperty = DependencyProperty.Register("TextDecorations", typeof(TextDecorationCollection), typeof(CustomTextBlock), new PropertyMetadata(null));
            CustomTextBlock.TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(CustomTextBlock), new PropertyMetadata(TextWrapping.WrapWithOverflow));
            // Each brush default is a single instance shared by every CustomTextBlock that leaves
            // the property unset.
            CustomTextBlock.WildcardBackgroundProperty = DependencyProperty.Register("WildcardBackground", typeof(Brush), typeof(CustomTextBlock), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Yellow)));
            CustomTextBlock.WildcardForegroundProperty = DependencyProperty.Register("WildcardForeground", typeof(Brush), typeof(CustomTextBlock), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Red)));
            CustomTextBlock.WildcardLeftProperty = DependencyProperty.Register("WildcardLeft", typeof(char), typeof(CustomTextBlock), new PropertyMetadata('{'));
            CustomTextBlock.WildcardRightProperty = DependencyProperty.Register("WildcardRight", typeof(char), typeof(CustomTextBlock), new PropertyMetadata('}'));
            // Only WildcardText re-renders when it changes. New values for Escape, the delimiters
            // or WildcardForeground show only after WildcardText changes or the template is
            // applied again.
            CustomTextBlock.WildcardTextProperty = DependencyProperty.Register("WildcardText", typeof(string), typeof(CustomTextBlock), new PropertyMetadata(string.Empty, new PropertyChangedCallback(CustomTextBlock.WildcardTexProtertyChangedCallback)));
            // Ties the default style to this type, so the look, including the TextBlock part,
            // comes from the theme style keyed by CustomTextBlock.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTextBlock), new FrameworkPropertyMetadata(typeof(CustomTextBlock)));
        }

        public CustomTextBlock()
        {
        }

        /// <summary>
        /// Clears the existing Runs before rendering the new value, because SetText only appends.
        /// Before the template supplies _textBlock it does nothing, and OnApplyTemplate renders
        /// later.
        /// </summary>
        public static void WildcardTexProtertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TextBlock mTextBlock;
            CustomTextBlock customTextBlock = obj as CustomTextBlock;
            if (customTextBlock != null && (mTextBlock = customTextBlock._textBlock) != null)
            {
                mTextBlock.Inlines.Clear();
                customTextBlock.SetText(e.NewValue == null ? null : e.NewValue.ToString());
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this._textBlock = this.GetTemplateChild("TextBlock") as TextBlock;
            TextBlock textBlock = this._textBlock;
            if (textBlock != null)
            {
                textBlock.Inlines.Clear();
            }
            this.SetText(this.WildcardText);
        }

        private void SetNormalText(string text)
        {
            this.SubText(text, this.Foreground, this.Background);
        }

        /// <summary>
        /// Returns the position of the first c at or after start whose preceding character is not
        /// Escape, or -1 if there is none. With the defaults and "a:{b{c}", a search for '{' skips
        /// index 2 because index 1 is ':' and returns 4. Only one preceding character is checked,
        /// and a match at index 0 is always taken.
        /// </summary>
        private int IndexOfUnescaped(string text, char c, int start)
        {
            int i = text.IndexOf(c, start);
            while (i > 0 && text[i - 1] == this.Escape)
            {
                i = text.IndexOf(c, i + 1);
            }
            return i;
        }

        private void SetText(string text)
        {
            if (text != null)
            {
                // Each pass emits the text before the first unescaped WildcardLeft, then the text
                // up to and including the next unescaped WildcardRight, and recurses on the rest.
                // Recursion depth equals the number of segments. Null adds nothing, and text with
                // no match becomes a single plain run.
                int index = this.IndexOfUnescaped(text, this.WildcardLeft, 0);
                // The closing delimiter is searched for from just after the opening one. If there
                // is no opening, or an opening with no unescaped closing, end is -1.
                int end = index < 0 ? -1 : this.IndexOfUnescaped(text, this.WildcardRight, index + 1);
                // Example with the defaults, text "ab{cd}ef": index is 2 and end is 5. "ab"
                // becomes a plain run, and "{cd}" (length 5 - 2 + 1 = 4) goes to SetWildcardText.
                // "ef" is handled by the recursive call.
                if (end >= 0)
                {
                    // An empty prefix, as with text that starts with "{", still adds an empty
                    // plain Run.
                    string str = text.Substring(0, index);
                    this.SetNormalText(str);
                    text = text.Substring(index);
                    index = end - index + 1;
                    str = text.Substring(0, index);
                    this.SetWildcardText(str);
                    text = text.Substring(index);
                    this.SetText(text);
                    return;
                }
                // Also reached for the tail after the last segment. "ab{cd}ef" therefore ends with
                // a plain "ef" run, and "ab{cd}" ends with an empty one.
                this.SetNormalText(text);
            }
        }

        private void SetWildcardText(string text)
        {

            // TrimStart and TrimEnd remove every leading left delimiter and every trailing right
            // delimiter, not just one. The segment "{{x}" is therefore shown as "x".
            text = text.TrimStart(new char[] { this.WildcardLeft }).TrimEnd(new char[] { this.WildcardRight });
            this.SubText(text, this.WildcardForeground, this.WildcardBackground);
        }

        private void SubText(string text, Brush foreground, Brush background)
        {

            // Unescaping happens after segmentation, so "a:{b" is shown as "a{b". An Escape before
            // any other character stays visible.
            text = text.Replace(this.EscapeLeft, this.WildcardLeft.ToString());
            text = text.Replace(this.EscapeRight, this.WildcardRight.ToString());
            Run run = new Run()
            {
                Text = text,
                Foreground = foreground
            };
            // Runs are appended in call order, and the recursion in SetText keeps that order left
            // to right.
            this._textBlock.Inlines.Add(run);

        }

    }

}
