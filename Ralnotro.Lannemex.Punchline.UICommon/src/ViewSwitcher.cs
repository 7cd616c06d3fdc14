/*
 * Defines an attached property that links an IViewSwitchProvider element to an IViewSwitchable
 * source and keeps the source's ViewSwitcher equal to the provider's. Setting the property copies
 * the provider's current switcher into the source and subscribes to ViewSwitcherChanged. Later
 * switcher changes are then copied into whatever source is attached at that moment.
 */
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class ViewSwitcher
    {
        public static readonly DependencyProperty ViewSwitchableSourceProperty =
            DependencyProperty.RegisterAttached("ViewSwitchableSource", typeof (IViewSwitchable), typeof (ViewSwitcher),
                                                new PropertyMetadata(OnViewSwitchableSourceChanged));

        public static IViewSwitchable GetViewSwitchableSource(DependencyObject obj)
        {
            if (obj != null)
            {
                return (IViewSwitchable) obj.GetValue(ViewSwitchableSourceProperty);
            }
            return null;
        }

        public static void SetViewSwitchableSource(DependencyObject obj, IViewSwitchable value)
        {
            if (obj != null)
            {
                obj.SetValue(ViewSwitchableSourceProperty, value);
            }
        }

        private static void OnViewSwitchableSourceChanged(DependencyObject d,
                                                          DependencyPropertyChangedEventArgs e)
        {
            // The element carrying the property must implement IViewSwitchProvider; any other type
            // makes this cast throw.
            IViewSwitchProvider viewSwitchProvider = (IViewSwitchProvider) d;
            System.Diagnostics.Debug.Assert(viewSwitchProvider != null, "被附加的对象必须是IViewSwitchProvider");

            SetViewSwitcher(viewSwitchProvider.ViewSwitcher, GetViewSwitchableSource(viewSwitchProvider as DependencyObject));
            // Each change of the property adds another subscription, so after three changes a
            // single switcher change runs the handler three times, assigning the same value each
            // time.
            viewSwitchProvider.ViewSwitcherChanged +=
                ViewSwitchProviderViewSwitcherChanged;
        }

        private static void ViewSwitchProviderViewSwitcherChanged(object sender, ViewSwitcherEventArgs e)
        {
            DependencyObject depObj = sender as DependencyObject;
            if (depObj != null)
            {
                SetViewSwitcher(e.ViewSwitcher, GetViewSwitchableSource(depObj));
            }
        }

        /// <summary>
        /// A null source, as when the property is cleared, is ignored.
        /// </summary>
        private static void SetViewSwitcher(IViewSwitcher iViewSwitcher, IViewSwitchable viewSwitchable)
        {
            if (viewSwitchable != null)
            {
                viewSwitchable.ViewSwitcher = iViewSwitcher;
            }
        }
    }
}
