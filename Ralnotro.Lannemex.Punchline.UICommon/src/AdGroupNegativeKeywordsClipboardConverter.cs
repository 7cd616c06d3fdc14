using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Copies an ad group's negative keywords one per line.
    /// </summary>
    public class AdGroupNegativeKeywordsClipboardConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var keywords = value as List<string>;
            return keywords == null ? string.Empty : string.Join(Environment.NewLine, keywords);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Copies an ad group's exact negative keywords one per line.
    /// </summary>
    public class AdGroupExactNegativeKeywordsClipBoardConverter : AdGroupNegativeKeywordsClipboardConverter
    { }
}
