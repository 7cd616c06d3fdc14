/*
 * Keeps Value and InstantValue in step. Any change of Value is copied into InstantValue,
 * ConfirmChange copies a differing InstantValue back into Value, and OnCancel restores
 * InstantValue from Value.
 */
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 由自定义编辑器编辑的多记录编辑项：Value 为已提交的值，InstantValue 为待确认的值。
    /// </summary>
    public class CustomEditItem : BaseMultipleEditItem
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(CustomEditItem), new PropertyMetadata(null, OnValueChanged));

        static CustomEditItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomEditItem), new FrameworkPropertyMetadata(typeof(CustomEditItem)));
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as CustomEditItem;
            if (item != null)
            {
                item.InstantValue = item.Value;
            }
        }

        protected override void OnCancel()
        {
            base.OnCancel();
            this.InstantValue = this.Value;
        }

        public override void ConfirmChange()
        {
            if (this.HasChanges)
            {
                // Setting Value re-runs OnValueChanged, which writes the same value back into
                // InstantValue and recomputes HasChanges as false.
                this.Value = this.InstantValue;
            }
            this.HasChanges = false;
        }

        protected override void OnInstantValueChanged()
        {
            base.OnInstantValueChanged();
            // Uses static object.Equals: two nulls are equal and boxed int 1 equals int 1, but int
            // 1 and long 1 differ and count as a change.
            this.HasChanges = !Equals(this.InstantValue, this.Value);
        }
    }
}
