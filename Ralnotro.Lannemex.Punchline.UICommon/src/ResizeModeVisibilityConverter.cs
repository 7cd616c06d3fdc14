/*
 * Shows an element only for the resize modes listed in VisibleResizeModes and collapses it for all
 * others. The list starts empty, so nothing is visible until modes are added. A null list also
 * collapses the element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ResizeModeVisibilityConverter:IValueConverter
    {
        private List<ResizeMode> _visibleResizeModes=new List<ResizeMode>();

        public List<ResizeMode> VisibleResizeModes
        {
            get { return _visibleResizeModes; }
            set { _visibleResizeModes = value; }
        }
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a direct cast, so a null value or one that is not a ResizeMode throws before
            // the list is checked.
            ResizeMode resizeMode = (ResizeMode)value;
            if (this.VisibleResizeModes != null)
            {
                return this.VisibleResizeModes.Contains(resizeMode) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
