/*
 * Routes error contexts to whichever displayer is currently active, through one shared instance
 * created on first access. Displayers are stacked: a caller pushes one while it should receive
 * errors and pops it afterwards, and the most recently pushed one wins. With an empty stack, the
 * application's main window is used if it implements IErrorDisplayer, and otherwise errors are
 * dropped.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ErrorManager
    {
        private IErrorDisplayer _errorDisplayer;

        private readonly Stack<IErrorDisplayer> _errorDisplayers = new Stack<IErrorDisplayer>();

        private static ErrorManager _instance;
        public static ErrorManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ErrorManager();
                }
                return _instance;
            }
        }

        public void PushErrorDisplayer(IErrorDisplayer errorDisplayer)
        {
            this._errorDisplayers.Push(errorDisplayer);
        }

        /// <summary>
        /// Pop on an empty Stack&lt;T&gt; throws InvalidOperationException, so each pop must match
        /// an earlier push.
        /// </summary>
        public void PopErrorDisplayer()
        {
            this._errorDisplayers.Pop();
        }

        public IErrorDisplayer ErrorDisplayer
        {
            get
            {
                // The field is reset on every read, so it never carries over a displayer from an
                // earlier call.
                this._errorDisplayer = null;
                if (_errorDisplayers != null && _errorDisplayers.Count > 0)
                {
                    this._errorDisplayer = this._errorDisplayers.Peek();
                }

                if (this._errorDisplayer == null)
                {
                    // The as cast yields null when the main window does not implement
                    // IErrorDisplayer.
                    this._errorDisplayer = Application.Current.MainWindow as IErrorDisplayer;
                }
                return this._errorDisplayer;
            }
        }

        public void ShowError(ErrorContext errorContext)
        {
            // The property is read twice, and both reads give the same displayer unless the stack
            // changes between them.
            if (this.ErrorDisplayer != null)
            {
                this.ErrorDisplayer.ShowError(errorContext);
            }
        }
    }
}
