/*
 * Edits one bool shared by several items at once, where a CollectionProperty<bool> holds either a
 * common Value (IsSame true) or a "values differ" state (IsSame false). IsChecked is the committed
 * value, and each change to it loads a clone into InstantValue, the working value. User edits come
 * in through InstantIsChecked, a nullable bool in which null stands for the differing state, and
 * are wrapped back into a CollectionProperty. OnInstantValueChanged maps the working value the
 * other way and compares it with IsChecked to set HasChanges. ConfirmChange commits the working
 * value to IsChecked, and OnCancel reloads it from IsChecked.
 */
using System.Windows;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class WaterMarkCheckBoxEditItem : BaseMultipleEditItem
    {

        /// <summary>
        /// Committed value; its change callback replaces the working copy in InstantValue.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(CollectionProperty<bool>), typeof(WaterMarkCheckBoxEditItem), new PropertyMetadata(null, OnIsCheckedChanged));

        public static readonly DependencyProperty IsThreeStateProperty =
            DependencyProperty.Register("IsThreeState", typeof(bool), typeof(WaterMarkCheckBoxEditItem), new PropertyMetadata(false));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(WaterMarkCheckBoxEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty WaterMarkProperty =
            DependencyProperty.Register("WaterMark", typeof(string), typeof(WaterMarkCheckBoxEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty EmptyInputWaterMarkProperty =
            DependencyProperty.Register("EmptyInputWaterMark", typeof(string), typeof(WaterMarkCheckBoxEditItem), new PropertyMetadata(null));

        /// <summary>
        /// Unlike the other two watermark properties, this one has a non-null default string.
        /// </summary>
        public static readonly DependencyProperty DifferentWaterMarkProperty =
            DependencyProperty.Register("DifferentWaterMark", typeof(string), typeof(WaterMarkCheckBoxEditItem), new PropertyMetadata("<不同>"));


        /// <summary>
        /// Makes the control look up the default style keyed by its own type instead of the base
        /// type's.
        /// </summary>
        static WaterMarkCheckBoxEditItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaterMarkCheckBoxEditItem),
              new FrameworkPropertyMetadata(typeof(WaterMarkCheckBoxEditItem)));
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WaterMarkCheckBoxEditItem item = d as WaterMarkCheckBoxEditItem;
            if (item != null)
            {
                // A null IsChecked gives a null InstantValue, which OnInstantValueChanged treats
                // as a change.
                item.InstantValue = item.IsChecked != null ? item.IsChecked.Clone() : null;
            }
        }

        public CollectionProperty<bool> IsChecked
        {
            get { return (CollectionProperty<bool>)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsThreeState
        {
            get { return (bool)GetValue(IsThreeStateProperty); }
            set { SetValue(IsThreeStateProperty, value); }
        }

        public object Content
        {
            get { return (object)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }

        public string EmptyInputWaterMark
        {
            get { return (string)GetValue(EmptyInputWaterMarkProperty); }
            set { SetValue(EmptyInputWaterMarkProperty, value); }
        }

        public string DifferentWaterMark
        {
            get { return (string)GetValue(DifferentWaterMarkProperty); }
            set { SetValue(DifferentWaterMarkProperty, value); }
        }

        private bool? _instantIsChecked;
        /// <summary>
        /// Raised while OnInstantValueChanged writes InstantIsChecked, so that the write does not
        /// rebuild InstantValue through OnInstantIsCheckedChanged.
        /// </summary>
        private bool _isInnerSetInstantIsChecked=false;
        public bool? InstantIsChecked
        {
            get
            {
                return _instantIsChecked;
            }
            set
            {
                // Lifted bool? comparison, so setting null when already null, or true when already
                // true, raises nothing.
                if (_instantIsChecked != value)
                {
                    _instantIsChecked = value;
                    OnPropertyChanged("InstantIsChecked");
                    OnInstantIsCheckedChanged();
                }
            }
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // Discards the working edits by cloning the committed value again.
            this.InstantValue = this.IsChecked != null ? this.IsChecked.Clone() : null;
        }

        public override void ConfirmChange()
        {
            if (this.HasChanges)
            {
                // The as-cast yields null if InstantValue holds another type; the assignment fires
                // OnIsCheckedChanged, which reloads InstantValue with a clone of what was just
                // committed.
                this.IsChecked = this.InstantValue as CollectionProperty<bool>;
            }
            // Cleared even when nothing was committed.
            this.HasChanges = false;

        }

        private void OnInstantIsCheckedChanged()
        {
            if (!_isInnerSetInstantIsChecked)
            {
                if (this.InstantIsChecked != null)
                {
                    // A definite true or false makes every item share that value.
                    this.InstantValue = new CollectionProperty<bool>() { IsSame = true, Value = this.InstantIsChecked.Value };
                }
                else
                {
                    // Null maps to the differing state; Value is left at its default.
                    this.InstantValue = new CollectionProperty<bool>() { IsSame = false };
                }
            }
        }



        protected override void OnInstantValueChanged()
        {
            base.OnInstantValueChanged();
            CollectionProperty<bool> instantBool = this.InstantBoolValue;
            if (instantBool != null)
            {
                this._isInnerSetInstantIsChecked = true;
                // Differing state is shown as an indeterminate (null) InstantIsChecked.
                if (instantBool.IsSame) 
                {
                    this.InstantIsChecked = instantBool.Value;
                }
                else
                {
                    var nullable = new bool?();
                    this.InstantIsChecked = nullable;
                }
               
                this._isInnerSetInstantIsChecked = false;

                // With no committed value, HasChanges is left as it was.
                if (this.IsChecked != null)
                {
                    // Example: working {IsSame true, Value true} against committed {IsSame true,
                    // Value false} gives true; both IsSame false gives false whatever their Values
                    // hold.
                    this.HasChanges = instantBool.IsSame != this.IsChecked.IsSame ||
                                      instantBool.IsSame && this.IsChecked.IsSame && instantBool.Value != this.IsChecked.Value;
                }
            }
            else
            {
                // A null working value, or one of the wrong type, always counts as a change.
                this.HasChanges = true;
            }


        }

        private CollectionProperty<bool> InstantBoolValue
        {
            get
            {
                return this.InstantValue as  CollectionProperty<bool>;
            }
        }
    }
}
