/*
 * Builds the text shown for a filter template from a two-value binding: the template, and a flag
 * saying whether it fits the current page. General templates (All or Filter) show only their name.
 * Templates aimed at one entity kind show their description, followed by a note saying whether
 * they can be used here. The conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CanBeAppliedDisplayConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// 获取过滤模板可以应用时的显示内容
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Either input still missing yields no text rather than an exception. Null is tested
            // before UnsetValue, the placeholder WPF passes while a binding has not resolved.
            if (values[0] == null || values[1] == null)
            {
                return null;
            }
            else if(values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return null;
            }

            FilterTempalteExtension template = (FilterTempalteExtension)values[0];
            bool isSuitful = (bool)values[1];
            if (template == null)
            {
                return null;
            }

            switch (template.TargetEntityType)
            {
                case EntityType.All:
                case EntityType.Filter:
                    return template.Name; //过滤模板是默认可以使用在过滤菜单的, 显示内容为过滤模板名称
                case EntityType.Task:
                case EntityType.Report:
                case EntityType.Site:
                case EntityType.LogJob:
                case EntityType.Log:
                    // A null description still works: it skips the newline, and string
                    // concatenation treats null as empty, so only the note is left. Example:
                    // description "Errors only" with the flag true gives "Errors only", a newline,
                    // then the can-be-used note.
                    string content = template.Description;
                    if (!string.IsNullOrEmpty(content))
                    {
                        content += "\n";
                    }
                    content += isSuitful ? "(此过滤模板可以在当前页面使用)" : "(此过滤模板不可以在当前页面使用)";
                    return content; //过滤模板是否可以使用依赖于当前所选定的菜单类型 
                default:
                    // Any EntityType not listed above throws, so a new member of that enum needs a
                    // case here and in CanBeAppliedVisibilityConverter.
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
