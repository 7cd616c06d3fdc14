/*
 * Logical connectives None, And and Or, with None as the zero default.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
	public enum LogicalType
	{
		None,
		And,
		Or
	}
}
