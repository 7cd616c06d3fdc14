/*
 * Code-behind for a user control that moves between two named visual states, one for choosing a
 * range and one for showing download progress. Callers reach it through the ViewSwitcher property,
 * which lazily creates one nested switcher bound to this view. The switcher's GoToState checks the
 * name in debug builds, then asks VisualStateManager to change state. VisualStateFrameworkElement
 * exposes LayoutRoot as the element that carries the states.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AccountInfoDownloadView : UserControl, IViewSwitchProvider
    {
        public class AccountInfoDownloadViewSwitcher : IViewSwitcher
        {
            public AccountInfoDownloadViewSwitcher(AccountInfoDownloadView view)
            {
                // The switcher keeps this view for its whole lifetime, and debug builds stop here
                // when it is null.
                Debug.Assert(view != null);
                this._view = view;
            }

            public void Close(bool? result)
            {
                throw new NotImplementedException();
            }

            public void GoBack()
            {
                throw new NotImplementedException();
            }

            public void GoForward()
            {
                throw new NotImplementedException();
            }

            public void Navigate(string url)
            {
                throw new NotImplementedException();
            }

            public void GoToState(string state)
            {
                // In debug builds the assertion fails when ViewSwitcherHelper.CheckState rejects
                // the name for this view; release builds drop the check and pass any name straight
                // on.
                Debug.Assert(
                    ViewSwitcherHelper.CheckState(this, this._view, state),
                    "状态{0}不存在",
                    state
                    );

                // Passing true plays the defined transitions into the state instead of jumping
                // straight to it.
                VisualStateManager.GoToState(this._view, state, true);
            }

            public void GoToRangeSelectionVisualState()
            {
                GoToState(AccountInfoDownloadView.RangeSelectionVisualStateName);
            }

            public void GoToDownloadProgressVisualState()
            {
                GoToState(AccountInfoDownloadView.DownloadProgressVisualStateName);
            }

            private AccountInfoDownloadView _view;
        }

        public IViewSwitcher ViewSwitcher
        {
            get 
            {
                // Created on first access and reused afterwards, so every caller gets the same
                // switcher for this view.
                if (this._switcher == null)
                {
                    this._switcher = new AccountInfoDownloadViewSwitcher(this);
                }

                return this._switcher;
            }
        }

        public FrameworkElement VisualStateFrameworkElement
        {
            get { return this.LayoutRoot; }
        }

        public event EventHandler<ViewSwitcherEventArgs> ViewSwitcherChanged;

        public AccountInfoDownloadView()
        {
            InitializeComponent();
        }

        private static readonly string RangeSelectionVisualStateName = "RangeSelectionVisualState";
        private static readonly string DownloadProgressVisualStateName = "DownloadProgressVisualState";

        private AccountInfoDownloadViewSwitcher _switcher;
    }
}
