/*
 * Value kinds such as numbers, dates, enums and predicates; inside this namespace the name
 * ValueType refers to this enum, not System.ValueType.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
	public enum ValueType
	{
		None,
		Float,
		DateTime,
		Enum,
		String,
        Percentage,
        GroupEnums,
        Complex,
        AdvancedGroupEnums,
        HasConvertEnum,
        Bool,
        Custom,
        Predicate,
        Int,
        Long,
        Single,
        Double,
        All,
        List
	}
}
