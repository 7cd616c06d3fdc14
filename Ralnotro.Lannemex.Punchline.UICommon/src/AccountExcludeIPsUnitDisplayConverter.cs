using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// account exclude ips unit display Converter
    /// </summary>
    public class AccountExcludeIPsUnitDisplayConverter : IValueConverter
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
            // Can be set from XAML to replace the default unit text.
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
            // Any value other than a List<string> gives an empty string.
            List<string> excludeIPList = value as List<string>;

            if (excludeIPList != null && excludeIPList.Any())
            {
                var excludeIpsCount = excludeIPList.Count;
                // This returns Unit only when two or more addresses are present. For one address,
                // which is shown by itself, it returns empty. For example, 5 addresses give Unit
                // and 1 gives "".
                if (excludeIpsCount == 1)
                {
                    return string.Empty;
                }
                else
                {
                    return Unit;
                }
            }
            // A null value, a value of another type and an empty list all give an empty string.
            return string.Empty;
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
