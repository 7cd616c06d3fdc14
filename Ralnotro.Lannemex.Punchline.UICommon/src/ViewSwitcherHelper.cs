/*
 * Tells whether a named visual state exists for an element by searching its own visual state
 * groups first, then the content of a UserControl, then a provider's VisualStateFrameworkElement.
 * The switcher argument is only passed along on each recursive call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class ViewSwitcherHelper
    {
        public static bool CheckState(this IViewSwitcher viewSwitcher, FrameworkElement frameworkElement, string stateName)
        {
            IList<VisualStateGroup> visualStateGroupList =
            VisualStateManager.GetVisualStateGroups(frameworkElement) as IList<VisualStateGroup>;
            foreach (var visualStateGroup in visualStateGroupList)
            {
                foreach (VisualState visualState in visualStateGroup.States)
                {
                    // Names are compared with exact, case-sensitive string equality.
                    if (visualState.Name == stateName)
                    {
                        return true;
                    }
                }
            }
            UserControl userControl = frameworkElement as UserControl;
            if (userControl != null)
            {
                // When a UserControl has FrameworkElement content, the answer for that content is
                // returned as it is, so the provider fallback below is never tried for that
                // control.
                if (userControl.Content is FrameworkElement)
                {
                    return CheckState(viewSwitcher, userControl.Content as FrameworkElement, stateName);
                }
            }
            var provider = frameworkElement as IViewSwitchProvider;
            if (provider!=null)
            {
                if (provider.VisualStateFrameworkElement != null)
                {
                    return CheckState(viewSwitcher, provider.VisualStateFrameworkElement, stateName);
                }
            }
            
            return false;
        }
    }
}
