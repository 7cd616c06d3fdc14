/*
 * Attached property that hands an element to an IViewAquirer: when ViewAquirerSource is set on an
 * element implementing IViewProvider, the element is stored in the aquirer's ViewProvider
 * property.
 */
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class ViewProvider
    {
        public static IViewAquirer GetViewAquirerSource(DependencyObject obj)
        {
            if (obj != null)
            {
                return ((IViewAquirer)obj.GetValue(ViewAquirerSourceProperty));
            }
            return null;
        }

        public static void SetViewAquirerSource(DependencyObject obj, IViewAquirer value)
        {
            if (obj != null)
            {
                obj.SetValue(ViewAquirerSourceProperty, value);
            }
        }

        public static readonly DependencyProperty ViewAquirerSourceProperty =
            DependencyProperty.RegisterAttached("ViewAquirerSource", typeof(IViewAquirer), typeof(ViewProvider), new PropertyMetadata(OnViewAquirerSourceChanged));

        /// <summary>
        /// The change callback reads the new value back from the element. A null value assigns
        /// nothing, and a previously attached aquirer keeps its reference to the element.
        /// </summary>
        private static void OnViewAquirerSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var controller = (IViewProvider)d;
            System.Diagnostics.Debug.Assert(controller != null, "被附加的对象必须是IViewProvider");
            SetViewProvider(controller,GetViewAquirerSource(d as DependencyObject));
        }

        private static void SetViewProvider(IViewProvider iViewProvider,IViewAquirer viewAquirer)
        {
            if (viewAquirer != null)
            {
                viewAquirer.ViewProvider = iViewProvider;
            }
        }

    }
}
