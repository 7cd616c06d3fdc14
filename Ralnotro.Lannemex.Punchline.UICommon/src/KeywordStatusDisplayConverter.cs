using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows a KeywordStatus as its display name (the names of AllKeywordStatus); other values pass through.
    /// </summary>
    public class KeywordStatusDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is KeywordStatus)
            {
                return EntityDisplayNameProvider.GetKeywordStatusDisplayName((KeywordStatus)value);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
