using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows a KeywordMatchType as its display name (the names of AllKeywordMatchTypes); other values pass through.
    /// </summary>
    public class KeywordMatchTypeDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is KeywordMatchType)
            {
                return EntityDisplayNameProvider.GetKeywordMatchTypeDisplayName((KeywordMatchType)value);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
