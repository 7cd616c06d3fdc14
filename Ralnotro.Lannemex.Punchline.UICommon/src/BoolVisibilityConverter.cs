using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Maps a bool to Visible or Collapsed, never Hidden. Reverse flips the result, and
    /// IsNullAllowed decides whether null is accepted.
    /// </summary>
    public class BoolVisibilityConverter : IValueConverter
    {
        #region Constants and Fields

        private bool _isNullAllowed;

        private bool _reverse;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether [reverse].
        /// </summary>
        /// <value><c>true</c> if [reverse]; otherwise, <c>false</c>.</value>
        public bool Reverse
        {
            get { return _reverse; }
            set { _reverse = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BoolVisibilityConverter"/> is null allowed.
        /// </summary>
        /// <value><c>true</c> if null allowed; otherwise, <c>false</c>.</value>
        public bool IsNullAllowed
        {
            get { return _isNullAllowed; }
            set { _isNullAllowed = value; }
        }

        #endregion

        #region Public Methods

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
            if (value != null)
            {
                // A non-null value that is not a bool throws InvalidCastException here.
                bool visible = (bool)value;

                if (visible)
                {
                    return Reverse ? Visibility.Collapsed : Visibility.Visible;
                }
                else
                {
                    return Reverse ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            else
            {
                // When null is allowed it is treated the same as false, giving Collapsed, or
                // Visible when Reverse is set.
                if (_isNullAllowed)
                {
                    return Reverse ? Visibility.Visible : Visibility.Collapsed;
                }


                // When IsNullAllowed is false, a null value throws.
                throw new NullReferenceException();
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
            Visibility result;

            // A null value throws on ToString. A string that fails to parse leaves result at its
            // default, Visible, so it maps back to true, or false when Reverse is set.
            Enum.TryParse(value.ToString(), out result);

            return !Reverse ? result == Visibility.Visible : result != Visibility.Visible;
        }

        #endregion
    }
}
