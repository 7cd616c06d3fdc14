/*
 * Shows an element only when the bound ConflictStatusType is in a configurable list, and collapses
 * it otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ConflictStatusTypeVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The list starts empty, so every status collapses until entries are added or the list is
        /// replaced. Each converter instance keeps its own list.
        /// </summary>
        private List<ConflictStatusType> _visibleConflictStatusTypes = new List<ConflictStatusType>();
        public List<ConflictStatusType> VisibleConflictStatusTypes
        {
            get { return _visibleConflictStatusTypes; }
            set { _visibleConflictStatusTypes = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is unboxed directly, so it must be a ConflictStatusType, and the
            // lookup is a linear Contains. Example: with the list holding one status, only items
            // in that status are Visible.
            ConflictStatusType conflictStatusType = (ConflictStatusType)value;
            return VisibleConflictStatusTypes.Contains(conflictStatusType) ? (object)Visibility.Visible : (object)Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
