/*
 * Converts a wrapped schedule-list property for binding. Convert exposes the wrapped list only
 * when its IsSame flag is set and otherwise hands back a fresh empty list. ConvertBack rewraps a
 * list coming from the target as a property with IsSame true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CollectionListSchedulePropertyDisplayConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            CollectionProperty<List<Schedule>> property = value as CollectionProperty<List<Schedule>>;
            
            // The false branch returns a new empty list, so the target never receives the wrapped
            // Value when IsSame is false.
            if(property.IsSame)
            {
                return property.Value;
            }
            else
            {
                return new List<Schedule>();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<Schedule> schedules = value as List<Schedule>;
            // The as-cast yields null both for a null target value and for one that is not a
            // schedule list. Either way the result carries IsSame false and no Value.
            if(schedules == null)
            {
                return new CollectionProperty<Schedule> {IsSame = false};
            }
            else
            {
                return new CollectionProperty<List<Schedule>>()
                {
                    IsSame = true,
                    Value = schedules
                };
            }
        }
        #endregion
    }
}
