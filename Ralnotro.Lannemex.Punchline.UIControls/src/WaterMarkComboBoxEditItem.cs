/*
 * Edits one selected value shared by several items at once, with the same committed/working split
 * as the other edit items: SelectedValue is committed, InstantValue is the working
 * CollectionProperty<object>. A change to SelectedValue loads a clone into InstantValue.
 * OnInstantValueChanged exposes the working value as InstantSelectedValue for binding and sets
 * HasChanges. A selection made through InstantSelectedValue is wrapped back into InstantValue as a
 * shared value. ConfirmChange commits the working value, and OnCancel reloads it from
 * SelectedValue.
 */
using System.Collections;
using System.Windows;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class WaterMarkComboBoxEditItem : BaseMultipleEditItem
    {
        /// <summary>
        /// Items offered for selection, with SelectedValuePath and DisplayMemberPath passed along
        /// as plain strings.
        /// </summary>
        public static readonly DependencyProperty AvailableItemsSourceProperty =
            DependencyProperty.Register("AvailableItemsSource", typeof(IEnumerable), typeof(WaterMarkComboBoxEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedValuePathProperty =
            DependencyProperty.Register("SelectedValuePath", typeof(string), typeof(WaterMarkComboBoxEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(WaterMarkComboBoxEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(CollectionProperty<object>), typeof(WaterMarkComboBoxEditItem), new PropertyMetadata(null, OnSelectedValueChanged));

        public static readonly DependencyProperty WaterMarkProperty =
            DependencyProperty.Register("WaterMark", typeof(string), typeof(WaterMarkComboBoxEditItem), new PropertyMetadata(null));

        /// <summary>
        /// Has a non-null default string, as does DifferentWaterMark.
        /// </summary>
        public static readonly DependencyProperty EmptyInputWaterMarkProperty =
            DependencyProperty.Register("EmptyInputWaterMark", typeof(string), typeof(WaterMarkComboBoxEditItem), new PropertyMetadata("请选择..."));

        public static readonly DependencyProperty DifferentWaterMarkProperty =
            DependencyProperty.Register("DifferentWaterMark", typeof(string), typeof(WaterMarkComboBoxEditItem), new PropertyMetadata("<不同>"));

        /// <summary>
        /// Makes the control look up the default style keyed by its own type instead of the base
        /// type's.
        /// </summary>
        static WaterMarkComboBoxEditItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaterMarkComboBoxEditItem),
                new FrameworkPropertyMetadata(typeof(WaterMarkComboBoxEditItem)));
        }

        public IEnumerable AvailableItemsSource
        {
            get { return (IEnumerable)GetValue(AvailableItemsSourceProperty); }
            set { SetValue(AvailableItemsSourceProperty, value); }
        }

        public string SelectedValuePath
        {
            get { return (string)GetValue(SelectedValuePathProperty); }
            set { SetValue(SelectedValuePathProperty, value); }
        }

        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public CollectionProperty<object> SelectedValue
        {
            get { return (CollectionProperty<object>)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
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

        private static void OnSelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WaterMarkComboBoxEditItem item = d as WaterMarkComboBoxEditItem;
            if (item != null)
            {
                // A null SelectedValue gives a null InstantValue, which OnInstantValueChanged
                // counts as a change.
                item.InstantValue = item.SelectedValue != null ? item.SelectedValue.Clone() : null;
            }
        }

        private object _instantSelectedValue;
        /// <summary>
        /// Raised while OnInstantValueChanged writes InstantSelectedValue, so that write does not
        /// wrap a new CollectionProperty back into InstantValue.
        /// </summary>
        private bool _isInnerSetInstantObject=false;
        public object InstantSelectedValue
        {
            get
            {
                return _instantSelectedValue;
            }
            set
            {
                // Object != compares references, so a different boxed copy of an equal value, such
                // as a second boxed 5, still counts as a change and is re-raised.
                if (_instantSelectedValue != value)
                {
                    _instantSelectedValue = value;
                    OnPropertyChanged("InstantSelectedValue");
                    OnInstantSelectedValueChanged();
                }
            }
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // Discards the working edits by cloning the committed value again.
            this.InstantValue = this.SelectedValue != null ? this.SelectedValue.Clone() : null;
        }

        public override void ConfirmChange()
        {
            if (this.HasChanges)
            {
                // The as-cast yields null if InstantValue holds another type; the assignment fires
                // OnSelectedValueChanged, which reloads InstantValue from the new committed value.
                this.SelectedValue = this.InstantValue as CollectionProperty<object>;
            }
            // Cleared even when nothing was committed.
            this.HasChanges = false;

        }

        private void OnInstantSelectedValueChanged()
        {
             if (!_isInnerSetInstantObject)
             {
                 // Any selection from the user, null included, is stored as a shared value (IsSame
                 // true), so a null selection is not the differing state.
                 this.InstantValue = new CollectionProperty<object>() { IsSame = true, Value = InstantSelectedValue };
             }
            
        }

        protected override void OnInstantValueChanged()
        {
            base.OnInstantValueChanged();
            var instantObject = this.InstantObjectValue;
            if (instantObject != null)
            {
                this._isInnerSetInstantObject = true;
                // Both the differing state and a shared null show up as a null
                // InstantSelectedValue.
                this.InstantSelectedValue = instantObject.IsSame ? instantObject.Value:null;
                this._isInnerSetInstantObject = false;

                // With no committed value, HasChanges is left as it was.
                if (this.SelectedValue != null)
                {
                    // object.Equals handles nulls and uses the value's own Equals. Example:
                    // working {IsSame true, Value 3} against committed {IsSame true, Value 3}
                    // gives false even when the two boxed 3s are different objects.
                    this.HasChanges = instantObject.IsSame != this.SelectedValue.IsSame ||
                                      instantObject.IsSame && this.SelectedValue.IsSame && !Equals(instantObject.Value, this.SelectedValue.Value);

                }

            }
            else
            {
                // A null working value, or one of the wrong type, always counts as a change.
                this.HasChanges = true;
            }
        }

        private CollectionProperty<object> InstantObjectValue
        {
            get
            {
                return this.InstantValue as CollectionProperty<object>;
            }
        }
    }
}
