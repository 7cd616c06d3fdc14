/*
 * Edits one string shared by several items at once: Text holds the committed
 * CollectionProperty<string>, and InstantValue holds the working copy. A change to Text loads a
 * clone into InstantValue. OnInstantValueChanged maps it to the bindable InstantText and sets
 * HasChanges. Typing into InstantText wraps the text back into InstantValue as a shared value.
 * ConfirmChange commits the working value, and OnCancel reloads it from Text. The remaining
 * dependency properties only carry layout settings and watermark strings.
 */
using System.Windows;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class WaterMarkTextBoxEditItem : BaseMultipleEditItem
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(CollectionProperty<string>), typeof(WaterMarkTextBoxEditItem), new PropertyMetadata(null, OnTextChanged));

        public static readonly DependencyProperty WaterMarkProperty =
            DependencyProperty.Register("WaterMark", typeof(string), typeof(WaterMarkTextBoxEditItem), new PropertyMetadata(null));

        /// <summary>
        /// Both this and EmptyInputWaterMark have non-null default strings.
        /// </summary>
        public static readonly DependencyProperty DifferentWaterMarkProperty =
            DependencyProperty.Register("DifferentWaterMark", typeof(string), typeof(WaterMarkTextBoxEditItem), new PropertyMetadata("<不同>"));

        public static readonly DependencyProperty EmptyInputWaterMarkProperty =
            DependencyProperty.Register("EmptyInputWaterMark", typeof(string), typeof(WaterMarkTextBoxEditItem), new PropertyMetadata("<请输入>"));

        public static readonly DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(WaterMarkTextBoxEditItem), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to WrapWithOverflow rather than no wrapping.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(WaterMarkTextBoxEditItem), new PropertyMetadata(TextWrapping.WrapWithOverflow));

        /// <summary>
        /// Defaults to double.NaN, not 0.
        /// </summary>
        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(double), typeof(WaterMarkTextBoxEditItem), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty HeaderVerticalAlignmentProperty =
            DependencyProperty.Register("HeaderVerticalAlignment", typeof(VerticalAlignment), typeof(WaterMarkTextBoxEditItem),
                                        new PropertyMetadata(VerticalAlignment.Top));


        /// <summary>
        /// Makes the control look up the default style keyed by its own type instead of the base
        /// type's.
        /// </summary>
        static WaterMarkTextBoxEditItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaterMarkTextBoxEditItem),
                new FrameworkPropertyMetadata(typeof(WaterMarkTextBoxEditItem)));
        }

        public CollectionProperty<string> Text
        {
            get { return (CollectionProperty<string>)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }

        public string DifferentWaterMark
        {
            get { return (string)GetValue(DifferentWaterMarkProperty); }
            set { SetValue(DifferentWaterMarkProperty, value); }
        }

        public string EmptyInputWaterMark
        {
            get { return (string)GetValue(EmptyInputWaterMarkProperty); }
            set { SetValue(EmptyInputWaterMarkProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WaterMarkTextBoxEditItem item = d as WaterMarkTextBoxEditItem;
            if (item != null)
            {
                // A null Text gives a null InstantValue, which OnInstantValueChanged counts as a
                // change.
                item.InstantValue = item.Text != null ? item.Text.Clone() : null;
            }
        }

        public bool AcceptsReturn
        {
            get { return (bool)GetValue(AcceptsReturnProperty); }
            set { SetValue(AcceptsReturnProperty, value); }
        }

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        public double TextBoxHeight
        {
            get { return (double)GetValue(TextBoxHeightProperty); }
            set { SetValue(TextBoxHeightProperty, value); }
        }

        public VerticalAlignment HeaderVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(HeaderVerticalAlignmentProperty); }
            set { SetValue(HeaderVerticalAlignmentProperty, value); }
        }

        private string _instantText;
        /// <summary>
        /// Raised while OnInstantValueChanged writes InstantText, so that write does not wrap the
        /// text back into InstantValue.
        /// </summary>
        private bool _isInnerSetInstantText = false;
        public string InstantText
        {
            get
            {
                return _instantText;
            }
            set
            {
                // String != compares contents, so assigning equal text raises nothing.
                if (_instantText != value)
                {
                    _instantText = value;
                    OnPropertyChanged("InstantText");
                    OnInstantTextChanged();
                }
            }
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // Discards the working edits by cloning the committed value again.
            this.InstantValue = this.Text != null ? this.Text.Clone() : null;
        }

        public override void ConfirmChange()
        {
            if (this.HasChanges)
            {
                // A null working value commits null. A non-null value of another type also ends up
                // null through the as-cast. Either assignment fires OnTextChanged.
                if (this.InstantValue != null)
                {
                    this.Text = this.InstantValue as CollectionProperty<string>;
                }
                else
                {
                    this.Text = null;
                }
            }
            // Cleared even when nothing was committed.
            this.HasChanges = false;
        }

        protected override void OnInstantValueChanged()
        {
            base.OnInstantValueChanged();
            CollectionProperty<string> instantText = this.InstantTextValue;
            if (instantText != null)
            {
                this._isInnerSetInstantText = true;
                // The differing state is shown as an empty string, so the box starts blank rather
                // than showing one item's text.
                this.InstantText = instantText.IsSame?instantText.Value:string.Empty;
                this._isInnerSetInstantText= false;

                // With no committed value, HasChanges is left as it was.
                if (this.Text != null)
                {
                    // Null, empty and whitespace-only text all count as empty, and this only
                    // affects the case where both sides are shared values.
                    var isEmptyBoth = string.IsNullOrWhiteSpace(instantText.Value) && string.IsNullOrWhiteSpace(this.Text.Value);
                    // Example: working {IsSame true, Value "  "} against committed {IsSame true,
                    // Value null} gives false because both are empty. Working {IsSame true, Value
                    // ""} against committed {IsSame false} gives true.
                    this.HasChanges = instantText.IsSame != this.Text.IsSame ||
                                      instantText.IsSame && this.Text.IsSame && instantText.Value != this.Text.Value && !isEmptyBoth;
                }
            }
            else
            {
                // A null working value, or one of the wrong type, always counts as a change.
                this.HasChanges = true;
            }
        }

        protected void OnInstantTextChanged()
        {
            if (!_isInnerSetInstantText)
            {
                // Any typed text makes every item share it. Typing "x" and deleting it back to ""
                // in a differing field leaves a shared empty string, which OnInstantValueChanged
                // reports as a change.
                this.InstantValue = new CollectionProperty<string>() { IsSame = true, Value = this.InstantText };
            }
        }

        private CollectionProperty<string> InstantTextValue
        {
            get
            {
                // The as-cast gives null when InstantValue holds another type.
                return this.InstantValue as CollectionProperty<string>;
            }
        }

    }
}
