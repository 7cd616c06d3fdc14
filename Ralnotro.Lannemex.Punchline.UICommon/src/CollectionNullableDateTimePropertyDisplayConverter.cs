/*
 * Round-trips a wrapped nullable date between a binding source and target. Convert yields the
 * wrapped date only when IsSame is set, and null otherwise. ConvertBack parses the target's text
 * into a new wrapper marked IsSame.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CollectionNullableDateTimePropertyDisplayConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<DateTime?> collectionProperty = value as CollectionProperty<DateTime?>;

            if (collectionProperty.IsSame)
            {
                return collectionProperty.Value;
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null target value is turned to text and parsed by Convert.ToDateTime with
            // the current culture, not the culture argument, and text that is not a date throws
            // FormatException. A null target gives a null date that is still marked IsSame.
            DateTime? dateTime =value==null?null: (DateTime?)System.Convert.ToDateTime(value.ToString());
            return new CollectionProperty<DateTime?>()
                {
                    IsSame = true,
                    Value = dateTime
                };
        }

        #endregion

    }
}
