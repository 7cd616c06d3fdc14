/*
 * String-list version of the same conversion. A list common to every selected item is displayed as
 * it is, and a mixed selection displays a fresh empty list, so it shows no entries.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CollectionListStringPropertyDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var property = value as CollectionProperty<List<string>>;
            if (property.IsSame)
            {
                return property.Value;
            }
            return new List<string>();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On the way back, a null or wrongly typed value yields IsSame false, and a real list
            // is wrapped by reference with IsSame true.
            var list = value as List<string>;
            if (list == null)
            {
                return new CollectionProperty<List<string>> { IsSame = false };
            }
            return new CollectionProperty<List<string>> { IsSame = true, Value = list };
        }
    }
}
