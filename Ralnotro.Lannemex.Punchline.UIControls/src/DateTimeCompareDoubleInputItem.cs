/*
 * Edits a date range as two nullable dates held in dependency properties. Value packs both dates
 * into one multi-line string through the Common line helpers and unpacks it the same way, so the
 * range passes through the base Value contract as a single object. ValidateInput requires both
 * dates in non-decreasing order, and the edit methods back up and restore both dates together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class DateTimeCompareDoubleInputItem : CompareInputItem
    {
        public static readonly DependencyProperty SelectedDate1Property =
    DependencyProperty.Register(
      "SelectedDate1",
      typeof(DateTime?),
      typeof(DateTimeCompareDoubleInputItem),
      new PropertyMetadata(default(DateTime?)));

        public static readonly DependencyProperty SelectedDate2Property =
DependencyProperty.Register(
  "SelectedDate2",
  typeof(DateTime?),
  typeof(DateTimeCompareDoubleInputItem),
  new PropertyMetadata(default(DateTime?)));

        /// <summary>
        /// Points the default style key at this class, so its own theme style supplies the
        /// template.
        /// </summary>
        static DateTimeCompareDoubleInputItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DateTimeCompareDoubleInputItem), new FrameworkPropertyMetadata(typeof(DateTimeCompareDoubleInputItem)));
        }

        public DateTime? SelectedDate1
        {
            get { return (DateTime?)GetValue(SelectedDate1Property); }
            set { SetValue(SelectedDate1Property, value); }
        }

        public DateTime? SelectedDate2
        {
            get { return (DateTime?)GetValue(SelectedDate2Property); }
            set { SetValue(SelectedDate2Property, value); }
        }

        public override object Value
        {
            get
            {
                // An unset date becomes an empty string, so the list always holds two entries and
                // the end date keeps its second position; each date is written with
                // DateTime.ToString under the current culture.
                List<string> valueList = new List<string>();
                string str1 = SelectedDate1 == null ? string.Empty : SelectedDate1.Value.ToString();
                string str2 = SelectedDate2 == null ? string.Empty : SelectedDate2.Value.ToString();
                valueList.Add(str1);
                valueList.Add(str2);

                return valueList.ToLines();
            }
            set
            {
                // Null clears both dates. Otherwise the value is read as text split into lines,
                // and DateTime.Parse throws FormatException on a non-empty line that is not a
                // date.
                if (value != null)
                {
                    List<string> valueList = value.ToString().ToListByLine();
                    // An empty line stands for a missing date, so a value with only one date
                    // can be read back through this setter.
                    SelectedDate1 = valueList.Count < 1 || string.IsNullOrWhiteSpace(valueList[0]) ? (DateTime?)null : DateTime.Parse(valueList[0]);
                    SelectedDate2 = valueList.Count < 2 || string.IsNullOrWhiteSpace(valueList[1]) ? (DateTime?)null : DateTime.Parse(valueList[1]);
                }
                else
                {
                    SelectedDate1 = null;
                    SelectedDate2 = null;
                }
            }
        }

        public override bool ValidateInput(out string errorMessage)
        {
            // Both dates must be set. Equal dates pass, so a range from the 5th to the 5th of the
            // same month is valid, while an end date before the start date fails.
            if (SelectedDate1 != null && SelectedDate2 != null)
            {
                // Despite its name, this flag is true when the order is valid.
                var error = SelectedDate1 <= SelectedDate2;
                if (!error)
                {
                    errorMessage = "起始日期不能晚于结束日期!";
                    return false;
                }
                else
                {
                    errorMessage = String.Empty;
                }
            }
            else
            {
                errorMessage = "请选择日期!";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Snapshot taken by BeginEdit and restored by CancelEdit; EndEdit clears it.
        /// </summary>
        private DateTime? _backupSelectedDate1;
        private DateTime? _backupSelectedDate2;
        public override void BeginEdit()
        {
            // The guard keeps a second BeginEdit from overwriting the first snapshot with dates
            // that were already edited.
            if (!IsEditing)
            {
                IsEditing = true;
                _backupSelectedDate1 = SelectedDate1;
                _backupSelectedDate2 = SelectedDate2;
            }
        }

        public override void EndEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                _backupSelectedDate1 = null;
                _backupSelectedDate2 = null;
            }
        }

        public override void CancelEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                SelectedDate1 = _backupSelectedDate1;
                SelectedDate2 = _backupSelectedDate2;
            }
        }
    }
}
