/*
 * Value converter that turns a ConflictStatusType into the text from
 * DisplayDescriptionProvider.GetConflictStatusTypeDescription. Null and values of other types are
 * returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows a ConflictStatusType as its long description (DisplayDescriptionProvider); other values pass through.
    /// </summary>
    public class ConflictStatusTypeDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ConflictStatusType)
            {
                return DisplayDescriptionProvider.GetConflictStatusTypeDescription((ConflictStatusType)value);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way display bindings can use this converter, since writing a value back
            // throws here.
            throw new NotImplementedException();
        }
    }
}
