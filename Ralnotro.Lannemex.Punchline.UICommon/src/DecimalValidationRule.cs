/*
 * WPF binding validation rule that accepts a value only when its text parses as a decimal, with an
 * opt-in exemption for null or empty input.
 */
using System;
using System.Windows.Controls;
using System.Globalization;


namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DecimalValidationRule : ValidationRule
    {
        private bool _IsNullAllowed = false;
        public bool IsNullAllowed
        {
            get { return _IsNullAllowed; }
            set { _IsNullAllowed = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                // Null becomes the empty string, so with IsNullAllowed false it fails parsing and
                // reports the format error.
                var valStr = value == null ? string.Empty : value.ToString();
                if (IsNullAllowed && string.IsNullOrEmpty(valStr))
                {
                    return new ValidationResult(true, null);
                }
                // Parsed with the current culture and the result discarded; for example, thirty
                // nines exceeds decimal's range and yields the overflow message.
                var val = decimal.Parse(valStr);
                return new ValidationResult(true, null);
            }
            catch (ArgumentNullException ex)
            {
                return new ValidationResult(false, "输入不能为空!");
            }
            catch (FormatException fe)
            {
                return new ValidationResult(false, "输入格式错误!");
            }
            catch (OverflowException oe)
            {
                return new ValidationResult(false, "输入超出允许的最大或者最小值!");
            }
            catch (Exception)
            {
                return new ValidationResult(false, "输入有误!");
            }
        }
    }
}
