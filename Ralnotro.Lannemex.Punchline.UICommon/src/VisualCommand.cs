/*
 * Wraps either a parameterless or a one-argument delegate as an ICommand that also carries a
 * bindable display name and comment. Whether it can run comes from a cached flag that
 * RaiseCanExecute updates, unless the command was built as always executable, in which case the
 * flag is ignored. CanExecuteChanged fires only when that cached flag actually changes. A shared
 * static instance serves as a command that can never run.
 */
using System;
using System.Windows.Input;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class VisualCommand : BaseModel, ICommand
    {
        #region Private Members

        /// <summary>
        /// Created on the first read of CannotExecuteCommand and reused on later reads.
        /// </summary>
        private static VisualCommand _cannotExecuteCommand;

        private readonly Action _action;
        private readonly bool _alwaysExecutable;
        private readonly Action<object> _objectAction;

        /// <summary>
        /// Starts true, so a command built with alwaysExecutable false can still run until
        /// RaiseCanExecute(false) is called.
        /// </summary>
        private bool _canExecuteCache = true;

        private string _comment;
        private string _displayName;

        #endregion

        #region Ctor

        /// <summary>
        /// Protected constructors leave both delegates null, so CanExecute returns false and
        /// Execute does nothing unless a subclass overrides them.
        /// </summary>
        protected VisualCommand() { }

        protected VisualCommand(bool alwaysExecutable)
        {
            _alwaysExecutable = alwaysExecutable;
        }

        /// <summary>
        /// The single-argument constructors make the command always executable.
        /// </summary>
        public VisualCommand(Action action)
            : this(action, true)
        {
        }

        public VisualCommand(Action<object> objectAction)
            : this(objectAction, true)
        {
        }

        public VisualCommand(Action action, bool alwaysExecutable)
        {
            _action = action;
            _alwaysExecutable = alwaysExecutable;
        }


        public VisualCommand(Action<object> objectAction, bool alwaysExecutable)
        {
            _objectAction = objectAction;
            _alwaysExecutable = alwaysExecutable;
        }

        #endregion

        #region Interper Public

        public static VisualCommand CannotExecuteCommand
        {
            get
            {
                if (_cannotExecuteCommand == null)
                {
                    // Passing false for alwaysExecutable makes CanExecute depend only on the
                    // cached flag.
                    _cannotExecuteCommand = new VisualCommand(DoNothing, false);
                }
                // Runs on every read: the first read changes the cache from true to false, and
                // later reads find it already false and raise no event.
                _cannotExecuteCommand.RaiseCanExecute(false);
                return _cannotExecuteCommand;
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                // Skipping equal values avoids change notifications when nothing changed.
                if (_displayName != value)
                {
                    _displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    OnPropertyChanged("Comment");
                }
            }
        }

        protected bool AlwaysExecutable
        {
            get { return _alwaysExecutable; }
        }

        protected bool CanExecuteCache
        {
            get { return _canExecuteCache; }
        }

        public virtual bool CanExecute(object parameter)
        {
            if (_action != null)
            {
                return AlwaysExecutable || _canExecuteCache;
            }
            if (_objectAction != null)
            {
                // A null parameter makes an object-action command non-executable, even when it is
                // always executable.
                return parameter == null ? false : AlwaysExecutable || _canExecuteCache;
            }
            return false;
        }

        /// <summary>
        /// Does not check CanExecute, so a direct call runs the delegate whatever the cached flag
        /// holds.
        /// </summary>
        public virtual void Execute(object parameter)
        {
            if (_action != null)
            {
                _action();
            }
            else if (_objectAction != null)
            {
                _objectAction(parameter);
            }
        }

        #endregion

        #region ICommand

        public event EventHandler CanExecuteChanged;

        #endregion

        #region Private Mod Function

        static void DoNothing()
        {

        }

        /// <summary>
        /// Passing the current cached value does nothing and raises no event.
        /// </summary>
        public void RaiseCanExecute(bool canExecute)
        {
            if (canExecute != _canExecuteCache)
            {
                _canExecuteCache = canExecute;
                if (CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
