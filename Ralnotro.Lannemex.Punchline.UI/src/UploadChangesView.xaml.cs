/*
 * Hosts the page for uploading metadata changes as a WPF user control and exposes it through
 * IViewSwitchProvider. Callers read ViewSwitcher, which builds one nested switcher bound to this
 * control on first read and returns it afterwards. The switcher moves the control between its
 * range-selection and upload-progress visual states through VisualStateManager. Window-level
 * navigation is not handled here: those switcher members throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// A page for uploading metadata changes.
    /// </summary>
    public partial class UploadChangesView : UserControl, IViewSwitchProvider
    {
        public class UploadChangesViewSwitcher : IViewSwitcher
        {
            private UploadChangesView _view;

            public UploadChangesViewSwitcher(UploadChangesView view)
            {
                _view = view;
            }

            /// <summary>
            /// Close, GoBack, GoForward and Navigate all throw NotSupportedException, so a caller
            /// holding this as an IViewSwitcher can use it only to change visual states.
            /// </summary>
            public void Close(bool? result)
            {
                throw new System.NotSupportedException();
            }

            public void GoBack()
            {
                throw new System.NotSupportedException();
            }

            public void GoForward()
            {
                throw new System.NotSupportedException();
            }

            public void Navigate(string url)
            {
                throw new System.NotSupportedException();
            }

            public void GoToState(string state)
            {
                // The check runs only in debug builds; in release builds an unknown name goes
                // straight to VisualStateManager, whose false result is ignored here.
                Debug.Assert(this.CheckState(_view, state), "状态{0}不存在", state);
                // Passing true plays any transitions defined between states instead of jumping
                // straight to the target state.
                VisualStateManager.GoToState(_view, state, true);
            }

            /// <summary>
            /// Go to the range selection view.
            /// </summary>
            public void GotoRangeSelectionVisualState()
            {
                this.GoToState(RangeSelectionVisualStateName);
            }

            /// <summary>
            /// Go to the upload progress view.
            /// </summary>
            public void GotoUploadProcessVisualState()
            {
                this.GoToState(UploadProcessVisualStateName);
            }
        }

        #region Instance State

        private UploadChangesViewSwitcher _viewSwitcher;

        #endregion

        #region ViewSwitcherChanged

        public event EventHandler<ViewSwitcherEventArgs> ViewSwitcherChanged;

        #endregion

        public UploadChangesView()
        {
            InitializeComponent();
        }

        #region IViewSwitchProvider Members

        public IViewSwitcher ViewSwitcher
        {
            get
            {
                // Created on first read and cached, so every later read returns the same switcher
                // instance.
                if (_viewSwitcher == null)
                {
                    _viewSwitcher = new UploadChangesViewSwitcher(this);
                }
                return _viewSwitcher;
            }
        }

        public System.Windows.FrameworkElement VisualStateFrameworkElement
        {
            // LayoutRoot is the named root element declared in this control's XAML.
            get { return this.LayoutRoot; }
        }

        #endregion

        /// <summary>
        /// These strings are looked up by name, so they must match the state names declared in the
        /// XAML.
        /// </summary>
        private static readonly string RangeSelectionVisualStateName = "RangeSelectionVisualState";
        private static readonly string UploadProcessVisualStateName = "UploadProcessVisualState";
    }
}
