/*
 * A combo box with a command for choosing again: running ReSelectCommand opens the drop-down and
 * raises ReSelected with the current SelectedValue, so handlers are notified even when the
 * selection itself does not change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class ReSelectableComboBox : ComboBox
    {
        static ReSelectableComboBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ReSelectableComboBox), new FrameworkPropertyMetadata(typeof(ReSelectableComboBox)));
        }

        /// <summary>
        /// Created lazily on first read with OnReSelect as its action. Assigning null makes the
        /// next read create a fresh default, and any other assigned command replaces the
        /// open-and-notify behavior.
        /// </summary>
        private VisualCommand _reSelectCommand;
        public VisualCommand ReSelectCommand
        {
            get
            {
                if (_reSelectCommand == null)
                {
                    _reSelectCommand = new VisualCommand(OnReSelect);
                }
                return _reSelectCommand;
            }
            set
            {
                _reSelectCommand = value;
            }
        }
        private void OnReSelect()
        {
            IsDropDownOpen = true;
            RaiseReSelectedEvent(base.SelectedValue);
        }

        public event EventHandler<ReSelectEventArgs> ReSelected;
        private void RaiseReSelectedEvent(object selectedValue)
        {
            if (ReSelected != null)
            {
                ReSelected(this, new ReSelectEventArgs() { SelectedValue = selectedValue });
            }
        }

        /// <summary>
        /// Stored only for the template; this class never reads it.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(ReSelectableComboBox),
                new PropertyMetadata(new CornerRadius()));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
