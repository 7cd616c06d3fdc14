/*
 * Shows a nullable decimal, putting the null text in place of a missing value. While
 * IsZeroMeansNull is true, which is the default, zero also shows as the null text. Any other value
 * is returned unchanged as a decimal.
 */
using System;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NullableDecimalDisplayConverter:NullableObjectDisplayConverter<Decimal>
    {
        private bool _isZeroMeansNull = true;
        public bool IsZeroMeansNull
        {
            get
            {
                return _isZeroMeansNull;
            }
            set
            {
                _isZeroMeansNull = value;
            }
        }
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast accepts only null or a boxed decimal; a boxed int or any other type throws.
            Decimal? typedValue = (Decimal?)value;

            if (!typedValue.HasValue)
            {
                return this.NullValueDisplayName;
            }
            else
            {
                if (this.IsZeroMeansNull)
                {
                    // With the flag on, both 0m and 0.00m compare equal to zero and show the null
                    // text.
                    if (typedValue.Value == 0)
                    {
                        return this.NullValueDisplayName;
                    }
                }
                return typedValue.Value;
            }
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
