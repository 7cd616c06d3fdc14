/*
 * Base for editor controls that confirm or cancel an edit of one complex value. Confirm runs the
 * derived Validate, and only when it passes runs BeforeConfirm and then raises Confirmed. Cancel
 * raises Canceled without any check. Derived classes decide the confirm command's state in
 * RefreshConfirmCommandStatus, which runs when the control loads and whenever IsReadonly changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 复杂属性编辑器的基类：ConfirmCommand 在 Validate 通过后调用 BeforeConfirm 并发出 Confirmed，
    /// CancelCommand 发出 Canceled；派生类通过 RefreshConfirmCommandStatus 刷新确认按钮的可用状态。
    /// </summary>
    public abstract class BaseComplexPropertyEditor : Control
    {
        public static readonly DependencyProperty IsReadonlyProperty =
            DependencyProperty.Register("IsReadonly", typeof(bool), typeof(BaseComplexPropertyEditor), new PropertyMetadata(false, OnIsReadonlyChanged));

        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(BaseComplexPropertyEditor), new PropertyMetadata(string.Empty));

        private readonly VisualCommand _confirmCommand;
        private readonly VisualCommand _cancelCommand;

        protected BaseComplexPropertyEditor()
        {
            _confirmCommand = new VisualCommand(OnConfirm, false);
            _cancelCommand = new VisualCommand(OnCancel);
            // Gives the derived class its first chance to set the confirm command once the control
            // is loaded. It is not called from this constructor, where the derived class's own
            // constructor has not yet run.
            Loaded += (sender, e) => RefreshConfirmCommandStatus();
        }

        public bool IsReadonly
        {
            get { return (bool)GetValue(IsReadonlyProperty); }
            set { SetValue(IsReadonlyProperty, value); }
        }

        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set { SetValue(ErrorMessageProperty, value); }
        }

        public VisualCommand ConfirmCommand
        {
            get { return _confirmCommand; }
        }

        public VisualCommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public event EventHandler Confirmed;

        public event EventHandler Canceled;

        /// <summary>
        /// Static callback from the property metadata; it reaches the instance through d, so each
        /// editor refreshes only its own command.
        /// </summary>
        private static void OnIsReadonlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as BaseComplexPropertyEditor;
            if (editor != null)
            {
                editor.RefreshConfirmCommandStatus();
            }
        }

        protected abstract void RefreshConfirmCommandStatus();

        protected abstract bool Validate();

        protected abstract void BeforeConfirm();

        private void OnConfirm()
        {
            // A failed Validate raises nothing, and this class never sets ErrorMessage itself.
            if (Validate())
            {
                // Runs before Confirmed, so whatever it commits is in place by the time Confirmed
                // handlers run.
                BeforeConfirm();
                EventHandler handler = Confirmed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void OnCancel()
        {
            EventHandler handler = Canceled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
