/*
 * A WPF control whose static constructor points default style lookup at its own type, so its look
 * comes from a style keyed by EntityTabTemplate. It carries two FrameworkElement slots, ToolBar
 * and Report, as dependency properties that such a style's template can bind and place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class EntityTabTemplate : Control
    {
        static EntityTabTemplate()
        {
            // Without this override the control would keep Control's default style key, and a
            // style keyed by this type would not be applied by default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EntityTabTemplate),
                new FrameworkPropertyMetadata(typeof(EntityTabTemplate)));
        }

        /// <summary>
        /// Both slots default to null, so each stays empty until it is set in XAML or code.
        /// </summary>
        public static readonly DependencyProperty ToolBarProperty =
            DependencyProperty.Register("ToolBar",
                                        typeof(FrameworkElement),
                                        typeof(EntityTabTemplate),
                                        new PropertyMetadata(null));

        public FrameworkElement ToolBar
        {
            get { return (FrameworkElement)GetValue(ToolBarProperty); }
            set { SetValue(ToolBarProperty, value); }
        }

        public static readonly DependencyProperty ReportProperty =
            DependencyProperty.Register("Report",
                                        typeof(FrameworkElement),
                                        typeof(EntityTabTemplate),
                                        new PropertyMetadata(null));

        public FrameworkElement Report
        {
            get { return (FrameworkElement)GetValue(ReportProperty); }
            set { SetValue(ReportProperty, value); }
        }
    }
}
