/*
 * Edits one nullable date shared by several items at once: the DateTime property holds the
 * committed CollectionProperty<DateTime?>, and InstantValue holds the working copy. A change to
 * DateTime loads a clone into InstantValue. OnInstantValueChanged maps it to the bindable
 * InstantDateTime and sets HasChanges. User edits to InstantDateTime are wrapped back into
 * InstantValue. ConfirmChange commits the working value, and OnCancel reloads it from DateTime.
 */
using System;
using System.Windows;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class WaterMarkDateTimeEditItem : BaseMultipleEditItem
    {
        public static readonly DependencyProperty EmptyInputWaterMarkProperty =
         DependencyProperty.Register("EmptyInputWaterMark", typeof(string), typeof(WaterMarkDateTimeEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty DifferentWaterMarkProperty =
            DependencyProperty.Register("DifferentWaterMark", typeof(string), typeof(WaterMarkDateTimeEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty WaterMarkProperty =
            DependencyProperty.Register("WaterMark", typeof(string), typeof(WaterMarkDateTimeEditItem), new PropertyMetadata(null));

        public static readonly DependencyProperty DateTimeProperty =
            DependencyProperty.Register("DateTime", typeof(CollectionProperty<DateTime?>), typeof(WaterMarkDateTimeEditItem), new PropertyMetadata(null,OnDateTimeChanged));


        /// <summary>
        /// Makes the control look up the default style keyed by its own type instead of the base
        /// type's.
        /// </summary>
        static WaterMarkDateTimeEditItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WaterMarkDateTimeEditItem),
              new FrameworkPropertyMetadata(typeof(WaterMarkDateTimeEditItem)));
        }

        public override void ConfirmChange()
        {
            if (this.HasChanges)
            {
                // A null working value commits null. A non-null value of another type also ends up
                // null through the as-cast. Either assignment fires OnDateTimeChanged.
                if(this.InstantValue != null)
                {
                    this.DateTime = this.InstantValue as CollectionProperty<DateTime?>;
                }
                else
                {
                    this.DateTime = null;
                }
            }
            // Cleared even when nothing was committed.
            this.HasChanges = false;
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            // Discards the working edits by cloning the committed value again.
            this.InstantValue = this.DateTime != null ? this.DateTime.Clone() : null;
        }

        protected override void OnInstantValueChanged()
        {
            base.OnInstantValueChanged();
            CollectionProperty<DateTime?> instantDateTime = this.InstantDateTimeVlaue;
            if (instantDateTime != null)
            {
                // Stops the InstantDateTime write below from rebuilding InstantValue through
                // OnInstantDateTimeChanged.
                this._isInnerSetInstantDateTime = true;
                if (instantDateTime.IsSame)
                {
                    this.InstantDateTime =instantDateTime.Value;
                }
                else
                {
                    // The differing state shows as an empty (null) date.
                    this.InstantDateTime = null;
                }
                this._isInnerSetInstantDateTime = false;

                // With no committed value, HasChanges is left as it was.
                if (this.DateTime != null)
                {
                    if (this.InstantValue == null)
                    {
                        this.HasChanges = this.DateTime != null;
                    }
                    else
                    {
                        // Lifted DateTime? comparison: a null Value and a set Value differ, while
                        // two nulls are equal.
                        this.HasChanges = instantDateTime.IsSame != this.DateTime.IsSame ||
                                          instantDateTime.IsSame && this.DateTime.IsSame && instantDateTime.Value != this.DateTime.Value;
                    }
                    
                }

            }
            else
            {
                // A null working value, or one of the wrong type, always counts as a change.
                this.HasChanges = true;
            }
        }


        private void OnInstantDateTimeChanged()
        {
            if (!this._isInnerSetInstantDateTime)
            {
                if (this.InstantDateTime != null)
                {
                    // Any picked date becomes a value shared by every item.
                    this.InstantValue = new CollectionProperty<DateTime?>() { IsSame = true, Value = new DateTime?(this.InstantDateTime.Value)};
                }
                else
                {
                    // A cleared date is stored as the differing state (IsSame false), not as a
                    // shared null Value.
                    this.InstantValue = new CollectionProperty<DateTime?>() { IsSame = false };
                }
            }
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

        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }

        public CollectionProperty<DateTime?> DateTime
        {
            get { return (CollectionProperty<DateTime?>)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        private static void OnDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WaterMarkDateTimeEditItem item = d as WaterMarkDateTimeEditItem;
            if (item != null)
            {
                // A null DateTime gives a null InstantValue.
                item.InstantValue = item.DateTime != null ? item.DateTime.Clone() : null;
            }
        }

        #region Instant Property

        private DateTime? _instantDateTime;
        /// <summary>
        /// True only between the two assignments in OnInstantValueChanged.
        /// </summary>
        private bool _isInnerSetInstantDateTime = false;
        public DateTime? InstantDateTime
        {
            get
            {
                return this._instantDateTime;
            }
            set
            {
                // Lifted DateTime? comparison, so setting the same date or null again raises
                // nothing.
                if (this._instantDateTime != value)
                {
                    this._instantDateTime = value;
                    OnPropertyChanged("InstantDateTime");
                    OnInstantDateTimeChanged();
                }
            }
        }

        /// <summary>
        /// The as-cast gives null when InstantValue holds another type.
        /// </summary>
        private CollectionProperty<DateTime?> InstantDateTimeVlaue
        {
            get
            {
                return this.InstantValue as CollectionProperty<DateTime?>;
            }
        }

        #endregion
    }
    
}
