/*
 * Shows a nullable decimal common to a multi-item selection, blank when the items differ, and
 * turns edited text back into a shared value.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CollectionNullableDemicalPropertyDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var property = value as CollectionProperty<decimal?>;
            if (property.IsSame)
            {
                return property.Value;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every edit counts as shared, even a blank one, which stores null. The text goes
            // through Convert.ToDecimal with the current thread culture, not the culture argument.
            // So "12.5" yields 12.5 where the period is the decimal separator, and non-numeric
            // text throws.
            var txtValue = value == null || string.IsNullOrEmpty(value.ToString()) ? (decimal?)null : System.Convert.ToDecimal(value.ToString());
            return new CollectionProperty<decimal?> { IsSame = true, Value = txtValue };
        }
    }
}
