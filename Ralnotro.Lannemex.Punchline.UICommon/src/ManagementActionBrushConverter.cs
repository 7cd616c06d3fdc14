/*
 * Maps a ManagementAction to a fixed accent brush: green for New, amber for Edit, red for Delete,
 * purple for ResolveConflict, and transparent for anything else.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows;
using System.Windows.Media;


namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ManagementActionBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// These brushes are public static fields shared by every instance, so assigning a new
        /// brush to one changes the color for all later conversions.
        /// </summary>
        public static Brush NewBrush = new SolidColorBrush(Color.FromArgb(255, 0, 134, 65));
        public static Brush EditBrush = new SolidColorBrush(Color.FromArgb(255, 160, 80, 0));
        public static Brush DeleteBrush = new SolidColorBrush(Color.FromArgb(255, 229, 20, 0));
        public static Brush ConflictResolveBrush = new SolidColorBrush(Color.FromArgb(255, 89, 56, 179));
        public static Brush DefaultBrush = new SolidColorBrush(Colors.Transparent);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is unboxed, so null or a different type throws.
            ManagementAction act = (ManagementAction)value;
            switch (act)
            {
                case ManagementAction.New:
                    return NewBrush;
                case ManagementAction.Edit:
                    return EditBrush;
                case ManagementAction.Delete:
                    return DeleteBrush;
                case ManagementAction.ResolveConflict:
                    return ConflictResolveBrush;
                // Any other action, including members with no case here, gets the transparent
                // brush instead of an exception, unlike the EntityType converters.
                default:
                    return DefaultBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
