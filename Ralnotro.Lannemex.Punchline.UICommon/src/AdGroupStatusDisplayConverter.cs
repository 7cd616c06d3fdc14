using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows a AdGroupStatus as its display name (the names of AllAdGroupStatus); other values pass through.
    /// </summary>
    public class AdGroupStatusDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AdGroupStatus)
            {
                return EntityDisplayNameProvider.GetAdGroupStatusDisplayName((AdGroupStatus)value);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
