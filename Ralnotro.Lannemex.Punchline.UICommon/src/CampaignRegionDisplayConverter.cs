using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// Builds a short region summary: a single region name in brackets, or counts of provinces and
    /// cities.
    /// </summary>
    public class CampaignRegionDisplayConverter : IValueConverter
    {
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
            var regions = value as List<int>;
            
            if (regions != null && regions.Any())
            {
                // If the all-region ID appears anywhere in the list, the all-region label wins
                // whatever other IDs are present.
                var allRegion = Regions.GetAllRegion();
                if (regions.Any(p => p == allRegion.ID))
                {
                    return "全地域";
                }

                int regionsCount = regions.Count;
                if (regionsCount == 1)
                {
                    // A single ID not found in Regions.All fails the assert in debug builds. It
                    // then falls through to the counting below and shows as "1个城市".
                    var finds = Regions.All.FirstOrDefault(p => p.ID == regions[0]);
                    Debug.Assert(finds != null);

                    if (finds != null)
                    {
                        return string.Format("[{0}]", finds.Name);
                    }
                }

                // Provinces are counted only among known IDs. Everything else in the list,
                // including unknown IDs and repeated entries, counts as a city. For example, 2
                // provinces and 1 city give "2个省份+1个城市".
                var matchedRegions = Regions.All.Where(p => regions.Contains(p.ID)).ToList();
                int provinceRegionCount = matchedRegions.Count(p => p.RegionType == RegionType.Province);
                int cityRegionCount = regions.Count - provinceRegionCount;

                if (provinceRegionCount > 0 && cityRegionCount > 0)
                {
                    return string.Format("{0}个省份+{1}个城市", provinceRegionCount, cityRegionCount);
                }
                else if (provinceRegionCount > 0 && cityRegionCount <= 0)
                {
                    return string.Format("{0}个省份", provinceRegionCount);
                }
                else if (provinceRegionCount <= 0 && cityRegionCount > 0)
                {
                    return string.Format("{0}个城市", cityRegionCount);
                }
                else
                {
                    return "全地域";
                }
            }
            // A null value, a value of another type and an empty list all give the all-region
            // label.
            return "全地域";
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
    /// Produces every region name for copying to the clipboard, keeping the input order.
    /// </summary>
    public class CampaignRegionsClipboardConverter : IValueConverter
    {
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
            var regions = value as List<int>;

            if (regions != null)
            {
                List<string> regionNames = new List<string>();

                foreach (var regionId in regions)
                {
                    // An unknown ID gets a placeholder name, so the output keeps one entry for
                    // every input ID.
                    var find = Regions.All.FirstOrDefault(p => p.ID == regionId);
                    
                    if (find != null)
                    {
                        regionNames.Add(find.Name);
                    }
                    else
                    {
                        regionNames.Add("未知地域");
                    }
                }

                return regionNames.CommaBracketJoin();
            }
            else
            {
                // Only a null value or a value of another type gives an empty string. An empty
                // list still goes through the join.
                return string.Empty;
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
        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
