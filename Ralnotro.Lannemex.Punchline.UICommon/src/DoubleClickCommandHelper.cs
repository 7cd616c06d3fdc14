/*
 * Attached properties that let XAML bind a command and a parameter to a control's double-click.
 * Setting DoubleClickCommand hooks the control's MouseDoubleClick event to one shared static
 * handler. At click time, that handler reads both attached values from the clicked control and
 * executes the command. The parameter property has no change callback, so it can change without
 * rehooking anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class DoubleClickCommandHelper
    {
        #region DoubleClickCommand依赖属性

        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.RegisterAttached("DoubleClickCommand", typeof (ICommand), typeof (DoubleClickCommandHelper)
                                                , new PropertyMetadata(null, OnDoubleClickCommandChanged));

        #region Getter、Setter
        public static ICommand GetDoubleClickCommand(DependencyObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            return (ICommand)obj.GetValue(DoubleClickCommandProperty);
        }

        public static void SetDoubleClickCommand(DependencyObject obj, ICommand command)
        {
            if (obj != null)
            {
                obj.SetValue(DoubleClickCommandProperty, command);
            }
        }
        #endregion

        /// <summary>
        /// Runs on every change, including setting the command back to null; the handler then stays
        /// attached and simply finds no command. A non-Control target trips the debug assert, and
        /// in release builds RegisterEventHandler ignores the resulting null.
        /// </summary>
        private static void OnDoubleClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as Control;
            System.Diagnostics.Debug.Assert(control != null, "被附加的实体应该是Control的实例!");
            RegisterEventHandler(control);
        }
        #endregion

        #region DoubleClickCommandParameter依赖属性

        public static readonly DependencyProperty DoubleClickCommandParameterProperty =
            DependencyProperty.RegisterAttached("DoubleClickCommandParameter", typeof(object), typeof(DoubleClickCommandHelper)
                                                , new PropertyMetadata(null));
        #region Getter、Setter

        public static object GetDoubleClickCommandParameter(DependencyObject obj)
        {
            if (obj == null)
            {
                return null;
            }
            return (obj.GetValue(DoubleClickCommandParameterProperty));
        }

        public static void SetDoubleClickCommandParameter(DependencyObject obj, object value)
        {
            if (obj != null)
            {
                obj.SetValue(DoubleClickCommandParameterProperty, value);
            }
        }
        #endregion


        #endregion

        #region MouseDoubleClick事件处理器

        /// <summary>
        /// Removing the handler before adding it keeps a control from receiving duplicate handlers
        /// when the command is set more than once; removing a handler that was never added has no
        /// effect.
        /// </summary>
        private static void RegisterEventHandler(Control control)
        {
            if (control != null)
            {
                UnRegisterEventHandler(control);
                control.MouseDoubleClick += ControlMouseDoubleClick;    
            }
        }

        /// <summary>
        /// The command's CanExecute is not consulted; Execute is called whenever a command is set.
        /// </summary>
        static void ControlMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var control = sender as Control;
            ICommand command = GetDoubleClickCommand(control);
            object parameter = GetDoubleClickCommandParameter(control);
            if (command != null)
            {
                command.Execute(parameter);
            }
        }

        private static void UnRegisterEventHandler(Control control)
        {
            if (control != null)
            {
                control.MouseDoubleClick -= ControlMouseDoubleClick;
            }
        }
        #endregion
    }
}
