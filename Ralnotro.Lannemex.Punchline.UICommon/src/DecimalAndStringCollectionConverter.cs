/*
 * Exposes a CollectionProperty<decimal> to an editor as a CollectionProperty<string> and back. The
 * IsSame flag is kept, and edited amounts are rounded to two decimals.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DecimalAndStringCollectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<decimal> data = value as CollectionProperty<decimal>;
            if (data == null)
            {
                return null;
            }

            // The value is turned into text even when IsSame is false, which gives the decimal
            // default "0". ToString uses the current culture.
            return new CollectionProperty<string> { IsSame = data.IsSame, Value = data.Value.ToString() };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<string> data = value as CollectionProperty<string>;
            if (data == null)
            {
                return null;
            }

            if (data.IsSame)
            {
                // Convert.ToDecimal returns 0 for a null string and throws on non-numeric text.
                // Math.Round uses banker's rounding by default, so "3.14159" gives 3.14 and
                // "2.345" gives 2.34.
                decimal @decimal = System.Convert.ToDecimal(data.Value);
                @decimal = Math.Round(@decimal, 2);
                return new CollectionProperty<decimal> { IsSame = data.IsSame, Value = @decimal };
            }

            return new CollectionProperty<decimal> { IsSame = false };
        }
    }

}
