/*
 * Decides whether the breadcrumb segment for the level set in CrumbPathItemEntityType is shown for
 * the bound entity. The segment is visible when that level equals the entity's type or when
 * EntityUtility.HigherThan reports it as above it. It collapses otherwise, and also when the value
 * is not a BaseEntityObject. ConvertBack throws.
 */
using System;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CrumbPathEntityVisibilityConverter:IValueConverter
    {
        private EntityType _crumbPathItemEntityType = EntityType.Account;

        public EntityType CrumbPathItemEntityType
        {
            get { return _crumbPathItemEntityType; }
            set { _crumbPathItemEntityType = value; }
        }

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BaseEntityObject entity=value as BaseEntityObject;

            if(entity==null)
            {
                return Visibility.Collapsed;
            }

            // Argument order matters: the configured level is passed first and the entity's type
            // second.
            return EntityUtility.HigherThan(this.CrumbPathItemEntityType, entity.EntityType) ||
                this.CrumbPathItemEntityType==entity.EntityType ?
                Visibility.Visible : Visibility.Collapsed;
           
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
