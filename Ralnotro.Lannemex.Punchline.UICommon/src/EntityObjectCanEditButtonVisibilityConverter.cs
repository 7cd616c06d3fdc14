using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// A row's edit button shows for an entity object that can be edited: not the blank row and
    /// not deleted locally.
    /// </summary>
    public class EntityObjectCanEditButtonVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var entityObject = value as BaseEntityObject;
            if (entityObject == null || entityObject is BlankObject || entityObject.Entity == null
                || entityObject.Entity.SyncStatus == SyncStatusType.LocalDeleted)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
