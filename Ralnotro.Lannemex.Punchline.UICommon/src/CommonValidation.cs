/*
 * Checks input text against a ValueType and returns whether it is acceptable, giving an error
 * message through the out parameter, which is empty on success. Numeric and date kinds must be
 * non-empty and must parse; string kinds only need to be non-empty. None and the enum kinds pass;
 * any other ValueType throws.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class CommonValidation
    {
        public static bool Validate(string inputValue,ValueType valueType, out string errorMessage)
        {
            double v;
            switch (valueType)
            {
                case ValueType.Float:
                case ValueType.Percentage:
                    
                    if (string.IsNullOrEmpty(inputValue))
                    {
                        errorMessage = "输入不能为空!";
                        return false;
                    }
                    else
                    {
                        // Uses the current culture with double's default number styles, so a
                        // percentage must be typed as a plain number: "50" passes and "50%" fails.
                        bool ret = double.TryParse(inputValue, out v);
                        if (!ret)
                        {
                            errorMessage = "输入格式错误!";
                        }
                        else
                        {
                            errorMessage = string.Empty;
                        }
                        return ret;
                    }
                case ValueType.DateTime:
                    if (string.IsNullOrEmpty(inputValue))
                    {
                        errorMessage = "输入不能为空!";
                        return false;
                    }
                    else
                    {
                        DateTime v1;
                       // Parsed with the current culture, so which day and month orders are
                       // accepted depends on the machine's settings.
                       bool ret= DateTime.TryParse(inputValue, out v1);
                       if (!ret)
                       {
                           errorMessage = "输入格式错误!";
                       }
                       else
                       {
                           errorMessage = string.Empty;
                       }
                       return ret;
                    }

                case ValueType.String:
                case ValueType.Complex:
                    if (string.IsNullOrEmpty(inputValue))
                    {
                        errorMessage = "输入不能为空!";
                    }
                    else
                    {                       
                        errorMessage = string.Empty;
                    }
                    // Whitespace-only text counts as non-empty and passes.
                    return !string.IsNullOrEmpty(inputValue);

                case ValueType.None:
                case ValueType.Enum:
                case ValueType.GroupEnums:
                case ValueType.AdvancedGroupEnums:
                    errorMessage = string.Empty;
                    return true;
         
                    
                   
                // Any ValueType member not listed above lands here, so adding a member to that
                // enum requires a case here.
                default:
                    throw new InvalidOperationException("不支持的类型!");

                   
            }
               
        }
    }
}
