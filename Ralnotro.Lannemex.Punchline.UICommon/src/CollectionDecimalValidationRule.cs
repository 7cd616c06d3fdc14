/*
 * Validates a WPF binding value of type CollectionProperty<string> by parsing its shared value as
 * a decimal. Each parse exception maps to a failed ValidationResult with its own message. Values
 * of any other type, and properties whose IsSame is false, pass unchecked.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;


namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 集合的属性的验证规则，目前只支持对decimal来验证。
    /// </summary>
    public class CollectionDecimalValidationRule : ValidationRule
    {
        public bool IsNullAllowed
        {
            get;
            set;
        }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                CollectionProperty<string> property = value as CollectionProperty<string>;


                if (property != null)
                {
                    if (property.IsSame)
                    {
                        string propertyValue = property.Value;
                        //为了支持复杂的集合属性（以相同的格式进行显示）,使用双层if来支持空字符串。
                        if (IsNullAllowed && string.IsNullOrEmpty(propertyValue))
                            return new ValidationResult(true, null);

                        // Parses with the current culture, not cultureInfo. A null value with
                        // IsNullAllowed false throws ArgumentNullException (empty-input message),
                        // an empty string throws FormatException, and a 30-digit integer exceeds
                        // decimal's range and throws OverflowException.
                        decimal p1 = decimal.Parse(propertyValue);
                    }
                }

                return new ValidationResult(true, null);
            }
            catch (ArgumentNullException)
            {
                return new ValidationResult(false, "输入不能为空!");
            }
            catch (FormatException)
            {
                return new ValidationResult(false, "输入格式错误!");
            }
            catch (OverflowException)
            {
                return new ValidationResult(false, "输入超出允许的最大或者最小值!");
            }
            catch (Exception)
            {
                return new ValidationResult(false, "输入格式有误!");
            }
        }
    }
}
