/*
 * Edits one nullable date through the SelectedDate dependency property, which Value reads and
 * writes directly. Validation only requires that a date is set, and the edit methods keep a
 * one-value backup.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class DateTimeCompareInputItem : CompareInputItem
    {
        public static readonly DependencyProperty SelectedDateProperty =
    DependencyProperty.Register(
      "SelectedDate",
      typeof(DateTime?),
      typeof(DateTimeCompareInputItem),
      new PropertyMetadata(default(DateTime?)));


        static DateTimeCompareInputItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimeCompareInputItem), new FrameworkPropertyMetadata(typeof(DateTimeCompareInputItem)));
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public override object Value
        {
            get
            {
                // This override raises no PropertyChanged; changes surface through the dependency
                // property.
                return SelectedDate;
            }
            set
            {
                // Unboxes directly, so the value must be a DateTime or null; a string or any other
                // type throws InvalidCastException rather than being parsed.
                SelectedDate = (DateTime?)value;
            }
        }

        public override bool ValidateInput(out string errorMessage)
        {
            // Any non-null date passes; no range or minimum is checked.
            var success = SelectedDate != null;
            if (!success)
            {
                errorMessage = "请选择日期!";
            }
            else
            {
                errorMessage = string.Empty;
            }
            return success;
        }

        private DateTime? _backupSelectedDate;
        public override void BeginEdit()
        {
            if (!IsEditing)
            {
                IsEditing = true;
                _backupSelectedDate = SelectedDate;
            }
        }

        public override void EndEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                _backupSelectedDate = null;
            }
        }

        /// <summary>
        /// Acts only after BeginEdit; without it, the current date is kept.
        /// </summary>
        public override void CancelEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                SelectedDate = _backupSelectedDate;
            }
        }
    }
}
