/*
 * Abstract user control that hosts a batch operation screen. On construction it asks the subclass
 * for its header control and places it in HeaderContainer. Through IViewSwitchProvider it exposes
 * a lazily created switcher that moves the control between its input and result visual states. The
 * switcher's navigation members throw NotSupportedException.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract partial class BatchOperationView : UserControl, IViewSwitchProvider
    {
        /// <summary>
        /// Created on the first read of ViewSwitcher and reused afterwards.
        /// </summary>
        private BatchOperationViewSwitcher _batchOperationViewSwitcher;

        private static string InputVisualStateName = "InputVisualState";
        private static string ResultVisualStateName = "ResultVisualState";

        public BatchOperationView()
        {
            InitializeComponent();

            // Runs inside the base constructor, before any subclass constructor body, so
            // GetBatchHeader sees only what subclass field initializers have set. The subclasses
            // shown create their header in a field initializer, so it is already available here.
            InitBatchHeader();
        }

        private void InitBatchHeader()
        {
            BatchHeader header = GetBatchHeader();

            // The container is cleared first so only this one header remains. A null header leaves
            // the container's existing content untouched.
            if (null != header)
            {
                HeaderContainer.Children.Clear();

                HeaderContainer.Children.Add(header);
            }
        }

        protected abstract BatchHeader GetBatchHeader();

        #region IViewSwitchProvider Members

        public IViewSwitcher ViewSwitcher
        {
            get
            {
                if (null == _batchOperationViewSwitcher)
                {
                    _batchOperationViewSwitcher = new BatchOperationViewSwitcher(this);
                }

                return _batchOperationViewSwitcher;
            }
        }

        /// <summary>
        /// view switcher需要visual state manager状态改变 该属性为该状态改变都element(通常是控件最外层的framework element)
        /// </summary>
        public FrameworkElement VisualStateFrameworkElement
        {
            get { return LayoutRoot; }
        }

        public event EventHandler<ViewSwitcherEventArgs> ViewSwitcherChanged;

        #endregion

        #region BatchOperationViewSwitcher
        public class BatchOperationViewSwitcher : IViewSwitcher
        {
            private BatchOperationView _view;

            public BatchOperationViewSwitcher(BatchOperationView view)
            {
                Debug.Assert(null != view, "必须传入一个BatchOperationView类的实例!");

                _view = view;
            }

            #region IViewSwitcher Members

            /// <summary>
            /// Close, GoBack, GoForward and Navigate all throw NotSupportedException; this switcher
            /// only changes visual states.
            /// </summary>
            public void Close(bool? result)
            {
                throw new NotSupportedException();
            }

            public void GoBack()
            {
                throw new NotSupportedException();
            }

            public void GoForward()
            {
                throw new NotSupportedException();
            }

            public void Navigate(string url)
            {
                throw new NotSupportedException();
            }

            public void GoToState(string state)
            {
                // The assertion is evaluated only in debug builds. In release builds an unknown
                // state name goes straight to VisualStateManager, which returns false, and that
                // result is discarded here.
                Debug.Assert(ViewSwitcherHelper.CheckState(this, _view, state), "状态{0}不存在", state);

                // The final true asks VisualStateManager to play the state's transitions.
                VisualStateManager.GoToState(_view, state, true);
            }

            /// <summary>
            /// Wrappers that pass the two fixed state names declared on the outer view.
            /// </summary>
            public void GoToResultVisualState()
            {
                GoToState(ResultVisualStateName);
            }

            public void GoToInputVisualState()
            {
                GoToState(InputVisualStateName);
            }

            #endregion
        }
        #endregion
    }
}
