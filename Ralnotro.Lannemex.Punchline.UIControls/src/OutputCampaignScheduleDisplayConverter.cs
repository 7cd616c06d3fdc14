/*
 * Turns a CompareItem for a campaign schedule condition into an IFilter. The condition's value is
 * either all intervals or not all, and not all is expressed by flipping Contains and NotContains.
 * Both cases therefore compare against FullSchedule when the factory gives a value filter. The
 * converter parameter, as a string, goes to UIFilterFactory.Get together with the chosen
 * direction. Only this one direction of conversion is supported.
 */
namespace Ralnotro.Lannemex.Punchline.UIControls
{
    using System;
    using System.Windows.Data;
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.EntityQuery;
    using Ralnotro.Lannemex.Punchline.UICommon;

    /// <summary>
    /// 定期计划（推广时段）的值转换
    /// </summary>
    public class OutputCampaignScheduleDisplayConverter : IValueConverter
    {
        #region Constants

        private const string FullSchedule = "[0]";

        #endregion

        #region Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CompareItem compareItem = value as CompareItem;
            // A null parameter becomes an empty string before it reaches the factory.
            string schedule = parameter != null ? parameter.ToString() : string.Empty;

            if (compareItem != null)
            {
                // A local copy, so flipping it leaves the CompareItem's own CompareType unchanged.
                CompareType cType = compareItem.CompareType;
                // CompareValue must hold a CampaignTimeIntervalsType; any other value throws
                // rather than producing a filter.
                switch ((CampaignTimeIntervalsType)compareItem.CompareValue)
                {
                    // All intervals keeps the direction as entered, whatever it is. For example,
                    // all with Contains gives Contains full, while not all with Contains gives
                    // NotContains full.
                    case CampaignTimeIntervalsType.IsAllCampaignTimeIntervals:
                        //不需要处理，检查用户输入为包含还是不包含
                        break;
                    case CampaignTimeIntervalsType.IsNotAllCampaignTimeIntervals:
                        //选中则改变比较方向
                        switch (cType)
                        {
                            // A "not all" choice reverses the user's direction, so Contains becomes
                            // NotContains and the reverse.
                            case CompareType.Contains:
                                cType = CompareType.NotContains;
                                break;
                            case CompareType.NotContains:
                                cType = CompareType.Contains;
                                break;
                            default:
                                throw new InvalidOperationException("不支持的比较类型!");
                        }
                        break;
                    default:
                        throw new InvalidOperationException("不支持的过滤值!");
                }
                // The factory fills this through out; the returned item is only used to reach a
                // value filter.
                IFilter filter = null;
                FilterItem filterItem = UIFilterFactory.Get(cType, schedule, out filter);
                ValueFilter valueFilter = filterItem as ValueFilter;

                // When the factory's item is not a ValueFilter, the filter is still returned, but
                // without FullSchedule set.
                if (valueFilter != null)
                {
                    valueFilter.Value = FullSchedule; //contain full
                }

                return filter;
            }
            else
            {
                // A null value, or a value of any other type, throws instead of returning no
                // filter.
                throw new InvalidOperationException("传入参数错误!");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
