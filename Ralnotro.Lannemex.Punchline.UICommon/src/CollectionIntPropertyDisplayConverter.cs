using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows the shared int value, or null when the items differ; an edited value is shared by all.
    /// </summary>
    public class CollectionIntPropertyDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var property = value as CollectionProperty<int>;
            if (property != null && property.IsSame)
            {
                return property.Value;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return new CollectionProperty<int> { IsSame = false };
            }
            return new CollectionProperty<int> { IsSame = true, Value = (int)System.Convert.ChangeType(value, typeof(int), culture) };
        }
    }
}
