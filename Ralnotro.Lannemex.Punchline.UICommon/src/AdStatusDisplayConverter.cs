using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows a AdStatus as its display name (the names of AllAdStatus); other values pass through.
    /// </summary>
    public class AdStatusDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AdStatus)
            {
                return EntityDisplayNameProvider.GetAdStatusDisplayName((AdStatus)value);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
