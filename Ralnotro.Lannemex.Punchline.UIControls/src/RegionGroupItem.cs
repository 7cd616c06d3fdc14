/*
 * A WPF items control that adds a string group name, stored as a dependency property that defaults
 * to null. Its default style is looked up under its own type, so a theme template keyed to this
 * class can show the name beside the items.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class RegionGroupItem : ItemsControl
    {
        static RegionGroupItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RegionGroupItem), new FrameworkPropertyMetadata(typeof(RegionGroupItem)));
        }

        public static readonly DependencyProperty RegionGroupNameProperty =
            DependencyProperty.Register("RegionGroupName", typeof(string), typeof(RegionGroupItem), new PropertyMetadata(null));

        public string RegionGroupName
        {
            get { return (string)GetValue(RegionGroupNameProperty); }
            set { SetValue(RegionGroupNameProperty, value); }
        }
    }
}
