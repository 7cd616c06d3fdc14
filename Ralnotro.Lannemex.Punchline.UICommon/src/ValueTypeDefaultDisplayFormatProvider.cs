/*
 * Gives the default format string for a ValueType. Float and Percentage get composite strings with
 * two decimals, DateTime gets a bare date pattern rather than a "{0:...}" string, other listed
 * kinds get empty, and unlisted values throw.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
	public static class ValueTypeDefaultDisplayFormatProvider
	{
		public static string GetDefaultFormat(ValueType valueType)
		{
			switch (valueType)
			{
				case ValueType.Float:
					return "{0:N2}";
				case ValueType.DateTime:
					return "yyyy-MM-dd";
				case ValueType.Percentage:
					return "{0:P2}";
				case ValueType.None:
				case ValueType.Enum:
				case ValueType.String:
				case ValueType.GroupEnums:
				case ValueType.Complex:
				case ValueType.AdvancedGroupEnums:
				case ValueType.HasConvertEnum:
					return string.Empty;
				default:
					throw new InvalidOperationException("不支持的类型");
			}

		}
	}
}
