using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// account exclude ips display Converter
    /// </summary>
    public class AccountExcludeIPsDisplayConverter : IValueConverter
    {
        #region Constants and Fields

        /// <summary>
        /// The _unit
        /// </summary>
        private string _unit = "个";

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public string Unit
        {
            get { return _unit; }
            // Can be set from XAML to replace the default unit text that follows the count.
            set { _unit = value; }
        }

        #endregion

        #region IValueConverter Members

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Only a List<string> is accepted, and any other collection type falls through to the
            // not-set label.
            List<string> excludeIPList = value as List<string>;

            if (excludeIPList != null && excludeIPList.Any())
            {
                var excludeIpsCount = excludeIPList.Count;
                // A single address is shown by itself in brackets. Two or more are shown as a
                // count, e.g. 3 addresses give "3 个" with the default Unit.
                if (excludeIpsCount == 1)
                {
                    return string.Format("[{0}]", excludeIPList[0]);
                }
                else
                {
                    return string.Format("{0} {1}", excludeIPList.Count, Unit);
                }
            }
            // A null value, a value of another type and an empty list all give this same fixed
            // label.
            return "未设置";
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so ConvertBack always throws.
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
