using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CampaignScheduleDisplayConverter : IValueConverter
    {
        /// <summary>
        /// 24 hours times 7 days gives 168, the count at which every hour of the week is selected.
        /// </summary>
        private static readonly int _hourAmount = 24;

        private static readonly int _dayAmount = 7;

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
            var schedules = value as List<Schedule>;

            if (schedules != null && schedules.Any())
            {
                
                // Counts the true entries in every schedule's Hours. For example, 5 hours on each
                // of 3 days gives 15.
                int hoursCount = schedules.Sum(p => p.Hours.Count(q => q));

                // No selected hours gives the same label as all 168 hours selected.
                if (hoursCount == _hourAmount * _dayAmount || hoursCount == 0)
                {
                    return "全时段";
                }
                // For example, 15 selected hours give "15 个小时".
                return string.Format("{0} 个小时", hoursCount);
            }
            return "全时段";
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
            throw new System.NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Clipboard text is the same summary as the display text.
    /// </summary>
    public class CampaignScheduleClipboardConverter : CampaignScheduleDisplayConverter
    { }
}
