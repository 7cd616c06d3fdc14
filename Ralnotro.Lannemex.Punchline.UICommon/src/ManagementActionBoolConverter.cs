/*
 * Turns a ManagementAction into a bool that is true only when it equals the configured
 * TrueMappingAction. ConvertBack throws, so the binding is one-way.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ManagementActionBoolConverter : IValueConverter
    {
        #region IValueConverter 成员

        /// <summary>
        /// Holds the enum's zero value until TrueMappingAction is set.
        /// </summary>
        private ManagementAction _trueMappingAction;

        public ManagementAction TrueMappingAction
        {
            get
            {
                return _trueMappingAction;
            }
            set
            {
                _trueMappingAction = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a direct cast with no as-cast fallback, so a null value or one of another
            // type throws here.
            ManagementAction action = (ManagementAction)value;

            return action == TrueMappingAction;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
