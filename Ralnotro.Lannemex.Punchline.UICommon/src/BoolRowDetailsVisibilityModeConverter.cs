using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Bool to DataGrid RowDetailsVisibilityMode Converter.
    /// </summary>
    public class BoolRowDetailsVisibilityModeConverter : IValueConverter
    {
        #region Constants and Fields

        /// <summary>
        /// When true, the mapping is inverted, so true gives Collapsed and false gives Visible.
        /// </summary>
        private bool _isReversed;

        #endregion

        #region Public Properties

        public bool IsReversed
        {
            get { return _isReversed; }
            set { _isReversed = value; }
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
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no null handling. A null or non-bool value throws on this cast.
            bool visible = (bool)value;

            if (!IsReversed)
            {
                // Only Visible and Collapsed are produced here, never VisibleWhenSelected.
                return visible ? DataGridRowDetailsVisibilityMode.Visible : DataGridRowDetailsVisibilityMode.Collapsed;
            }
            else
            {
                return visible ? DataGridRowDetailsVisibilityMode.Collapsed : DataGridRowDetailsVisibilityMode.Visible;
            }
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
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only, so ConvertBack always throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
