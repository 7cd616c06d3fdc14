using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows the shared decimal value, or null when the items differ; an edited value is shared by all.
    /// </summary>
    public class CollectionDemicalPropertyDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var property = value as CollectionProperty<decimal>;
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
                return new CollectionProperty<decimal> { IsSame = false };
            }
            return new CollectionProperty<decimal> { IsSame = true, Value = (decimal)System.Convert.ChangeType(value, typeof(decimal), culture) };
        }
    }
}
