/*
 * Wraps a plain source value in a new instance of the binding's target type, found by reflection,
 * and unwraps it again on the way back. ConvertBack returns Binding.DoNothing when the text cannot
 * be parsed, or when blank text targets a non-nullable value type, so the source property keeps
 * its old value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Lets the multiple-edit items (whose values are CollectionProperty&lt;T&gt;) edit one entity's
    /// property: the value goes in as { IsSame = true, Value = value } and comes back as its Value,
    /// converted to the property's type (an empty text becomes null).
    /// </summary>
    public class SingleValueCollectionPropertyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // targetType must be a closed generic type with a parameterless constructor and
            // writable IsSame and Value properties.
            var property = Activator.CreateInstance(targetType);
            Type valueType = targetType.GetGenericArguments()[0];
            if (value != null && !valueType.IsInstanceOfType(value))
            {
                // For example, an int 5 bound to a string wrapper becomes "5"; for a decimal?
                // wrapper, the string "3.5" is converted to decimal 3.5.
                value = valueType == typeof(string) ? string.Format(culture, "{0}", value) : System.Convert.ChangeType(value, Nullable.GetUnderlyingType(valueType) ?? valueType, culture);
            }
            targetType.GetProperty("IsSame").SetValue(property, true, null);
            targetType.GetProperty("Value").SetValue(property, value, null);
            return property;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            object propertyValue = value.GetType().GetProperty("Value").GetValue(value, null);
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (propertyValue == null || type.IsInstanceOfType(propertyValue))
            {
                return propertyValue;
            }
            if (propertyValue is string && string.IsNullOrWhiteSpace((string)propertyValue))
            {
                // Blank text bound to an int leaves the source unchanged; bound to an int? or a
                // string, it writes null.
                return targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null ? Binding.DoNothing : null;
            }
            try
            {
                // For example, "12" becomes the int 12, while "abc" throws FormatException and
                // "99999999999" throws OverflowException for an int.
                return System.Convert.ChangeType(propertyValue, type, culture);
            }
            catch (FormatException)
            {
                // 不是有效的数字时不写回
                return Binding.DoNothing;
            }
        }
    }
}
