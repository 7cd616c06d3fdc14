/*
 * Lets a binding target that works with object values see a wrapped int. IsSame is carried across
 * in both directions. Value is boxed going out and unboxed coming back only when IsSame is set.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class IntAndObjectCollectionConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<int> collection = value as CollectionProperty<int>;
            if (collection == null)
            {
                return null;
            }
            // Value is copied whether or not IsSame is set.
            return new CollectionProperty<object>() { IsSame = collection.IsSame, Value = collection.Value };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or a wrapper of another type gives null, just as in Convert.
            CollectionProperty<object> collection = value as CollectionProperty<object>;
            if (collection == null)
            {
                return null;
            }
            else if (collection.IsSame)
            {
                // Unboxing needs the object to be a boxed int. A boxed long or a string, for
                // example, throws InvalidCastException.
                return new CollectionProperty<int>()
                {
                    IsSame = collection.IsSame,
                    Value =(int)collection.Value
                };
            }
            else
            {
                // A wrapper with IsSame false is rebuilt without copying Value.
                return new CollectionProperty<int>()
                {
                    IsSame = false
                };
            }
        }
        #endregion
    }
}
