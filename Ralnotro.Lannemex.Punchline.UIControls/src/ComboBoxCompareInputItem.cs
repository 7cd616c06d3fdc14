/*
 * Lets a comparison value be chosen from ItemsSource. DisplayMemberPath and SelectedValuePath are
 * only stored as dependency properties, and this class reads neither of them. ValidateInput asks
 * for nothing beyond a non-null Value. BeginEdit, EndEdit and CancelEdit give one level of undo:
 * the first BeginEdit snapshots Value, CancelEdit restores it and EndEdit discards it.
 */
using System.Collections;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 从列表中选择比较值的输入项（枚举和列表类型的值）。
    /// </summary>
    public class ComboBoxCompareInputItem : CompareInputItem
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboBoxCompareInputItem), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayMemberPathProperty =
            DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(ComboBoxCompareInputItem), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedValuePathProperty =
            DependencyProperty.Register("SelectedValuePath", typeof(string), typeof(ComboBoxCompareInputItem), new PropertyMetadata(null));

        static ComboBoxCompareInputItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ComboBoxCompareInputItem), new FrameworkPropertyMetadata(typeof(ComboBoxCompareInputItem)));
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public string SelectedValuePath
        {
            get { return (string)GetValue(SelectedValuePathProperty); }
            set { SetValue(SelectedValuePathProperty, value); }
        }

        public override bool ValidateInput(out string errorMessage)
        {
            // Any non-null Value passes, including an empty string or an enum's zero value.
            if (Value == null)
            {
                errorMessage = "请选择!";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }

        private object _backupValue;
        public override void BeginEdit()
        {
            // A nested BeginEdit keeps the first snapshot, so CancelEdit returns to the value held
            // before the outermost BeginEdit.
            if (!IsEditing)
            {
                IsEditing = true;
                _backupValue = Value;
            }
        }

        public override void EndEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                // Drops the reference so the old value is not held after the edit is committed.
                _backupValue = null;
            }
        }

        public override void CancelEdit()
        {
            // Outside an edit CancelEdit does nothing, so Value is not reset to a stale or null
            // backup.
            if (IsEditing)
            {
                IsEditing = false;
                Value = _backupValue;
            }
        }
    }
}
