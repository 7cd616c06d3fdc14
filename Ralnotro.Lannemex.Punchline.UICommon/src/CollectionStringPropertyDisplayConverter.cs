using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows the shared string value, or null when the items differ; an edited value is shared by all.
    /// </summary>
    public class CollectionStringPropertyDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var property = value as CollectionProperty<string>;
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
                return new CollectionProperty<string> { IsSame = false };
            }
            return new CollectionProperty<string> { IsSame = true, Value = (string)System.Convert.ChangeType(value, typeof(string), culture) };
        }
    }
}
