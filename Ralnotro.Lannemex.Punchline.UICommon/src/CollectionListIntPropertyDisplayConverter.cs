/*
 * Converts a shared list of integers for a multi-item editor. When all items hold the same list,
 * that list is shown; otherwise a new empty list is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CollectionListIntPropertyDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var property = value as CollectionProperty<List<int>>;
            if (property.IsSame)
            {
                return property.Value;
            }
            return new List<int>();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a List<int>, including null, becomes a not-shared property.
            // Otherwise the editor's own list instance, not a copy, is stored as the shared value.
            var list = value as List<int>;
            if (list == null)
            {
                return new CollectionProperty<List<int>> { IsSame = false };
            }
            return new CollectionProperty<List<int>> { IsSame = true, Value = list };
        }
    }
}
