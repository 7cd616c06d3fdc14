/*
 * Colors rows by sync status: items deleted locally get a pale gray foreground, every other status
 * a dark gray.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class LocalDeletedSyncStatusTypeForegroundConverter : IValueConverter
    {
        /// <summary>
        /// These colors are fixed, created per instance and not exposed for change.
        /// </summary>
        private Brush _deletedBrush = new SolidColorBrush(Color.FromArgb(255, 207, 207, 207));
        private Brush _normalBrush = new SolidColorBrush(Color.FromArgb(255, 69, 68, 68));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is an unboxing cast, so the bound value must be a SyncStatusType.
            SyncStatusType syncStatusType = (SyncStatusType)value;
            return syncStatusType == SyncStatusType.LocalDeleted ? _deletedBrush : _normalBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
