/*
 * One cell of a schedule grid whose IEditableObject support covers IsChecked alone. BeginEdit
 * snapshots IsChecked once per edit, CancelEdit restores the snapshot and EndEdit keeps the
 * current state. IsSelected is separate and untouched by editing. Coordinate exposes one instance
 * per cell.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 时段选择中的一个格子：IsChecked 为选中状态，IsSelected 表示处于拖选区域内；
    /// BeginEdit 记下选中状态，CancelEdit 恢复，EndEdit 保留。
    /// </summary>
    public class ToggleItem : Control, IEditableObject
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(ToggleItem), new PropertyMetadata(false));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ToggleItem), new PropertyMetadata(false));

        /// <summary>
        /// Read-only and behind a getter-only property, so the same instance serves the cell for
        /// its whole life.
        /// </summary>
        private readonly Coordinate _coordinate = new Coordinate();
        private bool _isEditing;
        private bool _originalIsChecked;

        static ToggleItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleItem), new FrameworkPropertyMetadata(typeof(ToggleItem)));
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// X 为小时，Y 为星期
        /// </summary>
        public Coordinate Coordinate
        {
            get { return _coordinate; }
        }

        public void BeginEdit()
        {
            // Checked, BeginEdit, unchecked, BeginEdit again, then CancelEdit gives checked,
            // because the second call keeps the first snapshot.
            if (!_isEditing)
            {
                _originalIsChecked = IsChecked;
                _isEditing = true;
            }
        }

        public void EndEdit()
        {
            // Ends the edit even when none began, so a CancelEdit after it changes nothing.
            _isEditing = false;
        }

        public void CancelEdit()
        {
            if (_isEditing)
            {
                IsChecked = _originalIsChecked;
                _isEditing = false;
            }
        }
    }
}
