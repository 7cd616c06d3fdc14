/*
 * Maps a KeywordMatchType shared across several selected items to and from an editor value. When
 * every item agrees, the common value is shown; otherwise nothing is. Edits come back wrapped
 * again as a CollectionProperty.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CollectionKeywordMatchTypePropertyDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var property = value as CollectionProperty<KeywordMatchType>;
            if (property.IsSame)
            {
                return property.Value;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Clearing the editor marks the value as not shared. Any text that Enum.TryParse
            // accepts, either a member name or its number, marks it shared with that value.
            if (value == null)
            {
                return new CollectionProperty<KeywordMatchType> { IsSame = false };
            }

            KeywordMatchType enumValue;
            if (Enum.TryParse<KeywordMatchType>(value.ToString(), out enumValue))
            {
                return new CollectionProperty<KeywordMatchType> { IsSame = true, Value = enumValue };
            }
            return new CollectionProperty<KeywordMatchType> { IsSame = false };
        }
    }
}
