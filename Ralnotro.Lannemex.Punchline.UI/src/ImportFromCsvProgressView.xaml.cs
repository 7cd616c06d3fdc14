/*
 * Code-behind for the import progress view. It hands out one switcher, created on first use, whose
 * only working operations move the view between visual states. Close, GoBack, GoForward and
 * Navigate all throw NotSupportedException. VisualStateFrameworkElement points state lookup at the
 * LayoutRoot element.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     导入进度视图，DataContext 为 ImportFromCsvProgressViewModel；导入完成后切换到结果状态
    /// </summary>
    public partial class ImportFromCsvProgressView : UserControl, IViewSwitchProvider
    {
        /// <summary>
        ///     只支持切换状态，导航类操作抛出 NotSupportedException
        /// </summary>
        public class ImportFromCsvProgressViewSwitcher : IViewSwitcher
        {
            private ImportFromCsvProgressView _view;

            public ImportFromCsvProgressViewSwitcher(ImportFromCsvProgressView view)
            {
                _view = view;
            }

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
                // CheckState is an extension on the switcher that checks the state exists.
                // Debug.Assert runs only in DEBUG builds, so in other builds an unknown name
                // simply goes to VisualStateManager; the change is animated because the last
                // argument is true.
                Debug.Assert(this.CheckState(_view, state), "状态{0}不存在", state);
                VisualStateManager.GoToState(_view, state, true);
            }

            /// <summary>
            ///     显示导入结果
            /// </summary>
            public void GoToResultState()
            {
                // Goes through GoToState, so the same state check and animated change apply.
                this.GoToState(ResultVisualStateName);
            }
        }

        private ImportFromCsvProgressViewSwitcher _viewSwitcher;

        public event EventHandler<ViewSwitcherEventArgs> ViewSwitcherChanged;

        public ImportFromCsvProgressView()
        {
            InitializeComponent();
        }

        #region IViewSwitchProvider Members

        public IViewSwitcher ViewSwitcher
        {
            get
            {
                // Created on first access and then reused, so every caller gets the same switcher.
                if (_viewSwitcher == null)
                {
                    _viewSwitcher = new ImportFromCsvProgressViewSwitcher(this);
                }
                return _viewSwitcher;
            }
        }

        public FrameworkElement VisualStateFrameworkElement
        {
            get { return this.LayoutRoot; }
        }

        #endregion

        /// <summary>
        /// This name must match a visual state defined in the view's XAML, or GoToResultState fails
        /// the debug check.
        /// </summary>
        private static readonly string ResultVisualStateName = "ResultVisualState";
    }
}
