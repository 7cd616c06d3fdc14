/*
 * Drives the view that shows metadata-upload progress, one part of a composite, as a WPF user
 * control behind IViewSwitchProvider. The ViewSwitcher property builds a single nested switcher
 * bound to this control on first read. That switcher flips the control between its check and
 * upload visual states through VisualStateManager, using the private state-name constants declared
 * on the view. Only GoToState and its two helpers do work; the other navigation members throw
 * NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// A view for displaying the metadata uploading process.
    /// This view is part of a composite.
    /// </summary>
    public partial class UploadProcessView : UserControl, IViewSwitchProvider
    {
        public class UploadProcessViewSwitcher : IViewSwitcher
        {
            private UploadProcessView _view;

            public UploadProcessViewSwitcher(UploadProcessView view)
            {
                // Debug builds reject a null view here at construction; release builds store
                // whatever is passed.
                Debug.Assert(view != null);
                _view = view;
            }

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
                // The check runs only in debug builds; in release builds an unrecognised name
                // reaches VisualStateManager, and its false result is discarded.
                Debug.Assert(this.CheckState(_view, state), "状态{0}不存在", state);
                VisualStateManager.GoToState(_view, state, true);
            }

            public void GoToUploadVisualState()
            {
                // The nested class can read the view's private constants because a nested type
                // shares its enclosing type's private access.
                this.GoToState(UploadProcessView.UploadVisualStateName);
            }


            public void GoToCheckVisualState()
            {
                this.GoToState(UploadProcessView.CheckVisualStateName);
            }
        }

        #region Instance State

        private UploadProcessViewSwitcher _viewSwitcher;

        #endregion

        /// <summary>
        /// The name of the check visual state.
        /// </summary>
        private static readonly string CheckVisualStateName = "CheckVisualState";

        /// <summary>
        /// The name of the upload visual state.
        /// </summary>
        private static readonly string UploadVisualStateName = "UploadVisualState";

        #region ViewSwitcherChanged

        public event EventHandler<ViewSwitcherEventArgs> ViewSwitcherChanged;

        #endregion

        /// <summary>
        /// InitializeComponent loads the companion XAML and wires its named elements, such as
        /// LayoutRoot.
        /// </summary>
        public UploadProcessView()
        {
            InitializeComponent();
        }

        #region IViewSwitchProvider Members

        public IViewSwitcher ViewSwitcher
        {
            get
            {
                if (_viewSwitcher == null)
                {
                    // Built lazily and cached, so repeated reads return one switcher tied to this
                    // view.
                    _viewSwitcher = new UploadProcessViewSwitcher(this);
                }
                return _viewSwitcher;
            }
        }

        public System.Windows.FrameworkElement VisualStateFrameworkElement
        {
            // The named root element from this control's XAML.
            get { return this.LayoutRoot; }
        }

        #endregion
    }
}
