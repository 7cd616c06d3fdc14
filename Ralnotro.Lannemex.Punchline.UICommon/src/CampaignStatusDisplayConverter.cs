using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Shows a CampaignStatus as its display name (the names of AllCampaignStatus); other values pass through.
    /// </summary>
    public class CampaignStatusDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CampaignStatus)
            {
                return EntityDisplayNameProvider.GetCampaignStatusDisplayName((CampaignStatus)value);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
