/*
 * Negates a boolean in both directions by parsing the value's text, so one converter serves both
 * source-to-target and target-to-source.
 */
using System;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ReverseConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool realValue;
            // The TryParse result is not checked. Text other than "True" or "False", in any letter
            // case, leaves realValue false and so converts to true. A null value throws on
            // ToString.
            bool.TryParse(value.ToString(), out realValue);

            return !realValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool realValue;
            bool.TryParse(value.ToString(), out realValue);

            return !realValue;
        }

        #endregion
    }
}
