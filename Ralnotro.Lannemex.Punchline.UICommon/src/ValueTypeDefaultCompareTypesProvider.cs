/*
 * Maps a ValueType and a nullability flag to a default list of comparison choices, returning
 * shared Instance objects rather than new lists. Float and Percentage share the numeric lists. For
 * numeric, String and DateTime values the flag picks the variant with null comparisons. The
 * enum-like kinds and Complex ignore the flag, and any other value, None included, throws.
 */
using System;
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
	public static class ValueTypeDefaultCompareTypesProvider
	{
		public static IEnumerable<DisplayCompareType> GetDefaultCompareTypes(ValueType valueType, bool isNullAllowed)
		{
			switch (valueType)
			{
				case ValueType.Float:
				case ValueType.Percentage:
					if (isNullAllowed)
					{
						return NumericCompareTypesWithNull.Instance;
					}
					else
					{
						return NumericCompareTypes.Instance;
					}
				case ValueType.String:
					if (isNullAllowed)
					{
						return StringCompareTypesWithNull.Instance;
					}
					else
					{
						return StringCompareTypes.Instance;
					}
				case ValueType.DateTime:
					if (isNullAllowed)
					{
						return DateTimeCompareTypesWithNull.Instance;
					}
					else
					{
						return DateTimeCompareTypes.Instance;

					}
				case ValueType.Enum:
					return EnumCompareTypes.Instance;
				case ValueType.Complex:
					return ComplexCompareTypes.Instance;
				// GroupEnums and AdvancedGroupEnums get the same list.
				case ValueType.GroupEnums:
					return GroupEnumsCompareTypes.Instance;
				case ValueType.AdvancedGroupEnums:
					return GroupEnumsCompareTypes.Instance;
				// HasConvertEnum is compared like a plain Enum.
				case ValueType.HasConvertEnum:
					return EnumCompareTypes.Instance;
				default:
					throw new InvalidOperationException("不支持的类型!");
			}
		}



	}
}
