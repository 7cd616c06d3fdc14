/*
 * Creates a new input control for a comparison. GetCompareInputItem decides between a one-value
 * and a two-value editor, and GetOneInputItem or GetTwoInputItem then pick the control class from
 * the value type. Any pairing not listed throws InvalidOperationException, so callers must offer
 * only supported combinations.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using ValueType = Ralnotro.Lannemex.Punchline.UICommon.ValueType;


namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public static class CompareInputItemFactory
    {

        /// <summary>
        /// Every listed comparison except Between gets a single editor, including the null and
        /// empty tests; any CompareType not listed reaches default and throws.
        /// </summary>
        public static CompareInputItem GetCompareInputItem(CompareType compareType, ValueType valueType)
        {
            switch (compareType)
            {
                case CompareType.Equal:
                case CompareType.GreaterThan:
                case CompareType.GreaterThanOrEqual:
                case CompareType.IsEmpty:
                case CompareType.IsNotEmpty:
                case CompareType.IsNotNull:
                case CompareType.Contains:
                case CompareType.NotEqual:
                case CompareType.IsNull:
                case CompareType.LessThan:
                case CompareType.LessThanOrEqual:
                case CompareType.NotContains:
                case CompareType.In:
                case CompareType.NotIn:
                case CompareType.StartsWith:
                case CompareType.NotStartsWith:
                case CompareType.EndsWith:
                case CompareType.NotEndsWith:
                case CompareType.IsNullString:
                case CompareType.IsNotNullString:
                    return GetOneInputItem(valueType);
                case CompareType.Between:
                    // Between is the only comparison that yields a two-value range input.
                    return GetTwoInputItem(valueType);
                default:
                    throw new InvalidOperationException("未处理的类型!");
            }
        }

        public static CompareInputItem GetOneInputItem(ValueType valueType)
        {
            // Dates get a date editor, the enum-like and list types get a combo box, and the
            // numeric, text, Complex and All types get a free-text editor; for example, Percentage
            // yields a TextCompareInputItem.
            switch (valueType)
            {
                case ValueType.DateTime:
                    return new DateTimeCompareInputItem();
                case ValueType.Int:
                case ValueType.Long:
                case ValueType.String:
                case ValueType.Complex:
                    return new TextCompareInputItem();
                case ValueType.Enum:
                    return new ComboBoxCompareInputItem();
                case ValueType.Single:
                case ValueType.Double:
                case ValueType.Float:
                case ValueType.Percentage:
                case ValueType.All:
                    return new TextCompareInputItem();
                case ValueType.List:
                case ValueType.GroupEnums:
                case ValueType.AdvancedGroupEnums:
                case ValueType.HasConvertEnum:
                    return new ComboBoxCompareInputItem();
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }
        }

        public static CompareInputItem GetTwoInputItem(ValueType valueType)
        {
            // The two-value set is narrower than the one-value set. Enum is edited as two text
            // boxes here, while Percentage, Complex, List and the group-enum types all throw, so
            // Between with Percentage fails where Equal with Percentage works.
            switch (valueType)
            {
                case ValueType.DateTime:
                    return new DateTimeCompareDoubleInputItem();
                case ValueType.Int:
                case ValueType.Long:
                case ValueType.String:
                    return new TextCompareDoubleInputItem();
                case ValueType.Enum:
                case ValueType.Single:
                case ValueType.Double:
                case ValueType.Float:
                case ValueType.All:
                    return new TextCompareDoubleInputItem();
                case ValueType.List:
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }
        }
    }
}
