/*
 * Lets a view model handle copy, cut and paste on a DataGrid. OnAttached adds CommandBindings for
 * the three ApplicationCommands, and each binding forwards Execute and CanExecute to the ICommand
 * set on the matching dependency property, always with a null parameter. When no command is set,
 * the routed command reports that it cannot execute, and Execute leaves the event unhandled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Ralnotro.Lannemex.Punchline.Common;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    //http://stackoverflow.com/questions/5576402/hook-ctrl-c-ctrl-x-ctrl-v-on-datagrid-row-selection
    public class ClipboardBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// Registered with a null default, so each command stays unbound until a binding or a
        /// setter supplies one.
        /// </summary>
        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof (ICommand), typeof (ClipboardBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof (ICommand), typeof (ClipboardBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty CopyCommandProperty =
            DependencyProperty.Register("CopyCommand", typeof (ICommand), typeof (ClipboardBehavior), new PropertyMetadata(null));

 
        public ICommand PasteCommand
        {
            get { return (ICommand) GetValue(PasteCommandProperty); }
            set { SetValue(PasteCommandProperty, value); }
        }

        public ICommand CutCommand
        {
            get { return (ICommand) GetValue(CutCommandProperty); }
            set { SetValue(CutCommandProperty, value); }
        }

        public ICommand CopyCommand
        {
            get { return (ICommand) GetValue(CopyCommandProperty); }
            set { SetValue(CopyCommandProperty, value); }
        }

        /// <summary>
        /// The bindings go into the grid's own CommandBindings, so they apply whenever one of these
        /// routed commands reaches the grid, for example through the standard Ctrl+C, Ctrl+X and
        /// Ctrl+V gestures of ApplicationCommands.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            var copyBinding = new CommandBinding(ApplicationCommands.Copy, CopyCommandExecuted, CopyCommandCanExecute);
            AssociatedObject.CommandBindings.Add(copyBinding);

            var cutBinding = new CommandBinding(ApplicationCommands.Cut, CutCommandExecuted, CutCommandCanExecute);
            AssociatedObject.CommandBindings.Add(cutBinding);

            var pasteBinding = new CommandBinding(ApplicationCommands.Paste, PasteCommandExecuted, PasteCommandCanExecute);
            AssociatedObject.CommandBindings.Add(pasteBinding);
        }

        private void CopyCommandExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Handled is set only after the bound command has run; with no command bound, the
            // routed command keeps travelling up the element tree to other handlers.
            if (CopyCommand != null)
            {
                CopyCommand.Execute(null);
                e.Handled = true;
            }
        }

        private void CopyCommandCanExecute(object target, CanExecuteRoutedEventArgs e)
        {
            // Enablement comes from the bound command's CanExecute; with nothing bound, copy is
            // reported as disabled.
            if (CopyCommand != null)
            {
                e.CanExecute = CopyCommand.CanExecute(null);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void CutCommandExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Same pattern as copy: the event is marked handled only when a bound cut command
            // actually ran.
            if (CutCommand != null)
            {
                CutCommand.Execute(null);
                e.Handled = true;
            }
        }

        private void CutCommandCanExecute(object target, CanExecuteRoutedEventArgs e)
        {
            if (CutCommand != null)
            {
                e.CanExecute = CutCommand.CanExecute(null);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void PasteCommandExecuted(object target, ExecutedRoutedEventArgs e)
        {
            // Same pattern as copy: the event is marked handled only when a bound paste command
            // actually ran.
            if (PasteCommand != null)
            {
                PasteCommand.Execute(null);
                e.Handled = true;
            }
        }

        private void PasteCommandCanExecute(object target, CanExecuteRoutedEventArgs e)
        {
            // Enablement comes from the bound paste command; with nothing bound, paste is reported
            // as disabled.
            if (PasteCommand != null)
            {
                e.CanExecute = PasteCommand.CanExecute(null);
            }
            else
            {
                e.CanExecute = false;
            }
        }
    }
}
