/*
 * Lets a text target edit a wrapped nullable decimal by converting it to a wrapped string and
 * back. A missing value becomes an empty string. Text coming back is parsed and rounded to two
 * places, and empty text restores null. IsSame is carried across, and a wrapper with IsSame false
 * goes back without a value.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NullableDecimalAndStringCollectionConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<decimal?> collection = value as CollectionProperty<decimal?>;
            if(collection==null)
            {
                return null;
            }
            return new CollectionProperty<string>()
            {
                IsSame = collection.IsSame,
                Value = collection.Value.HasValue ? collection.Value.ToString() : string.Empty
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CollectionProperty<string> collection = value as CollectionProperty<string>;
            if(collection==null)
            {
                return null;
            }
            else if(collection.IsSame)
            {
                if (string.IsNullOrEmpty(collection.Value))
                {
                    return new CollectionProperty<decimal?>()
                    {
                        IsSame = collection.IsSame,
                        Value = null
                    };
                }
                else
                {
                    // Convert.ToDecimal parses with the current culture and throws FormatException
                    // on text that is not a number.
                    decimal val=System.Convert.ToDecimal(collection.Value);
                    // Math.Round on a decimal defaults to rounding halves to even, so 2.345
                    // becomes 2.34 and 2.355 becomes 2.36.
                    val = Math.Round(val, 2);
                    return new CollectionProperty<decimal?>()
                    {
                        IsSame = collection.IsSame,
                        Value= val
                    };
                }
                
            }
            else
            {
                return new CollectionProperty<decimal?>()
                {
                    IsSame =false
                };
            }
        }

        #endregion
    }
}
