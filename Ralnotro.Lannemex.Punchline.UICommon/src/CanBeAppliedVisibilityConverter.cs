/*
 * Decides whether the applicability note for a filter template is shown, from the same pair of
 * bound values as CanBeAppliedDisplayConverter: the template and the fits-this-page flag. Missing
 * or blank inputs collapse the element, and so do general templates (All or Filter). Templates
 * tied to one entity kind make it visible, and the flag does not change the result.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CanBeAppliedVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null || values[1] == null)
            {
                return Visibility.Collapsed;
            }
            else if (values[0].ToString() == string.Empty || values[1].ToString() == string.Empty)
            {
                return Visibility.Collapsed;
            }
            else if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            FilterTempalteExtension template = (FilterTempalteExtension)values[0];
            bool isSuitful = (bool)values[1];
            if (template == null)
            {
                return Visibility.Collapsed;
            }

            switch (template.TargetEntityType)
            {
                case EntityType.All:
                case EntityType.Filter:
                    return Visibility.Collapsed; //过滤模板是默认可以使用在过滤菜单的, 不显示
                case EntityType.Task:
                case EntityType.Report:
                case EntityType.Site:
                case EntityType.LogJob:
                case EntityType.Log:
                    return Visibility.Visible; //过滤模板是否可以使用依赖于当前所选定的菜单类型 
                default:
                    // Unknown EntityType values throw instead of collapsing, matching the switch
                    // in the display converter.
                    throw new Exception("未知的EntityType");
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
