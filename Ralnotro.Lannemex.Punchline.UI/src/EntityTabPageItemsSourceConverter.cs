/*
 * Multi-binding converter that picks the items source for an entity tab grid from a selection flag
 * and a DataGridItemsSourceViewModel.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// 该类的主要用途是从table页面转换到树节点。
    /// </summary>
    public class EntityTabPageItemsSourceConverter : IMultiValueConverter
    {
        #region Methods
        /// <summary>
        /// 将表格的行转换为源数据
        /// </summary>
        /// <param name="values">参数数组</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域性信息</param>
        /// <returns>返回表格转换后的源数据</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be a boxed bool or the cast throws, while a values[1] of any other
            // type yields null.
            bool isTreeSelected = (bool)values[0];
            DataGridItemsSourceViewModel source = values[1] as DataGridItemsSourceViewModel;

            if (source == null) return null;
            // Either value of the flag returns the same PagedCollectionView.
            return isTreeSelected ? source.PagedCollectionView : source.PagedCollectionView;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only, and any write-back through the binding throws.
            throw new NotImplementedException();
        }
        #endregion
    }
}
