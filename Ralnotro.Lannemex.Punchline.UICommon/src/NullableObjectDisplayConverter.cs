/*
 * Base for one-way display of nullable value types. Convert returns the value itself, or
 * NullValueDisplayName when the value is null. That name is a dash unless a subclass or setter
 * changes it. Both methods are virtual so subclasses can add cases, as the decimal converter does
 * for zero.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NullableObjectDisplayConverter<T>:IValueConverter where T:struct
    {
        private string _nullValueDisplayName = "-";

        public string NullValueDisplayName
        {
            get { return _nullValueDisplayName; }
            set { _nullValueDisplayName = value; }
        }

        #region IValueConverter 成员

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast accepts only null or a boxed T; any other type throws.
            T? typedValue = (T?)value;

            if (!typedValue.HasValue)
            {
                return this.NullValueDisplayName;
            }
            else
            {
                return typedValue.Value;
            }
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
