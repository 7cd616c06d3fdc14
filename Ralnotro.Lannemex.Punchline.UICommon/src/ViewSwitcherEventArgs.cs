/*
 * Carries the switcher a provider now uses when it raises ViewSwitcherChanged; ViewSwitcher reads
 * it and copies it into the attached source.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ViewSwitcherEventArgs:EventArgs
    {
        private readonly IViewSwitcher _viewSwitcher;

        public ViewSwitcherEventArgs(IViewSwitcher viewSwitcher)
        {
            _viewSwitcher = viewSwitcher;
        }

        public IViewSwitcher ViewSwitcher
        {
            get { return _viewSwitcher; }
        }
    }
}
