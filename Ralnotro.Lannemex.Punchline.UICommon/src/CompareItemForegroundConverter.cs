/*
 * Picks the text brush for a comparison entry from a bool conflict flag: orange for conflicting
 * items, black otherwise.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CompareItemForegroundConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes belong to the instance and can be replaced through the properties, for
        /// example when the converter is declared as a resource. Convert returns whichever brush is
        /// current.
        /// </summary>
        private Brush _normalBrush = new SolidColorBrush(Colors.Black);
        public Brush NormalBrush
        {
            get { return _normalBrush; }
            set { _normalBrush = value; }
        }

        private Brush _conflictBrush = new SolidColorBrush(Color.FromArgb(255, 255, 128, 0)); //橙色
        public Brush ConflictBrush
        {
            get { return _conflictBrush; }
            set { _conflictBrush = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a bool; null or any other type makes the unboxing cast
            // throw.
            bool isConflictItem = (bool)value;
            if (isConflictItem)
            {
                return _conflictBrush;
            }

            return _normalBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
