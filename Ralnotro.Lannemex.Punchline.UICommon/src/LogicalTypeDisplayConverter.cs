/*
 * Translates LogicalType values to the short words shown for joining conditions and back again:
 * And to "且", Or to "或", None to empty text. Convert followed by ConvertBack returns the original
 * member.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class LogicalTypeDisplayConverter:IValueConverter
    {
        /// <summary>
        /// Shared instance for use from code. The class keeps its implicit public constructor, so
        /// XAML can still create its own copies.
        /// </summary>
        private static readonly LogicalTypeDisplayConverter _instance = new LogicalTypeDisplayConverter();
        public static LogicalTypeDisplayConverter Instance
        {
            get { return _instance; }
        }

        private static readonly string AndDisplayName = "且";
        private static readonly string OrDisplayName = "或";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((LogicalType)value)
            {
                case LogicalType.And:
                    return AndDisplayName;
                case LogicalType.Or:
                    return OrDisplayName;
                case LogicalType.None:
                    return string.Empty;
                default:
                    // Any other LogicalType value throws rather than displaying something.
                    throw new InvalidOperationException("不支持的类型!");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Matching is exact ordinal string equality. A null value throws at ToString, and any
            // text other than the two words or empty text throws InvalidOperationException.
            string name = value.ToString();
            if (name == AndDisplayName)
            {
                return LogicalType.And;
            }
            if (name == OrDisplayName)
            {
                return LogicalType.Or;
            }
            if (name == string.Empty)
            {
                return LogicalType.None;
            }
            throw new InvalidOperationException("错误的名称!");
        }
    }
}
