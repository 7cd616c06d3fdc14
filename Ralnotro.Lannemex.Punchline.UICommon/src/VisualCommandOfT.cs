using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class VisualCommand<T> : VisualCommand
    {
        private readonly Action<T> _tAction;

        public VisualCommand(Action<T> objectAction)
            : this(objectAction, true)
        {

        }

        public VisualCommand(Action<T> tAction, bool alwaysExecutable):base(alwaysExecutable)
        {
            _tAction = tAction;
        }

        public override bool CanExecute(object parameter)
        {
            // When the command is always executable, which is the default, the parameter type is
            // not checked; otherwise the parameter must be a T and RaiseCanExecute must allow it.
            return _tAction != null && (AlwaysExecutable || (parameter is T && CanExecuteCache));
        }

        public override void Execute(object parameter)
        {
            if (_tAction != null)
            {
                // The cast throws unless the parameter is a T, or null when T is a reference type.
                _tAction((T)parameter);
            }
        }
    }
}
