/*
 * Exposes an IViewSwitcher and a visual-state FrameworkElement, plus an event carrying
 * ViewSwitcherEventArgs when the switcher changes.
 */
using System;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IViewSwitchProvider
    {
        event EventHandler<ViewSwitcherEventArgs> ViewSwitcherChanged;
        IViewSwitcher ViewSwitcher { get; }
        FrameworkElement VisualStateFrameworkElement { get; }
    }
}
