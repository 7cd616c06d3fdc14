/*
 * Compares string lists, or multi-line strings split into lines, as multisets: order is ignored,
 * but each repeated item must appear equally often in both.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.Common
{
	public static class ComplexPropertyComparer
	{
		public static bool IsSameList(IEnumerable<string> listOne, IEnumerable<string> listTwo)
		{
			// The same reference, including two nulls, returns true at once.
			if (listOne == listTwo)
			{
				return true;
			}
			if (listOne.Count() != listTwo.Count())
			{
				return false;
			}
			List<string> ordered1 = listOne.OrderBy(p => p).ToList();
			List<string> ordered2 = listTwo.OrderBy(p => p).ToList();
			int length = ordered1.Count();
			for (int i = 0; i < length; i++)
			{
				// Once both are sorted, equal multisets line up position by position, so one
				// mismatch is enough to return false.
				if (ordered1[i] != ordered2[i])
				{
					return false;
				}
			}
			return true;
		}
		public static bool IsSameComplexProperty(string propertyOne, string propertyTwo)
		{
			// Each line is one item, so "a" + NewLine + "b" matches "b" + NewLine + "a".
			return IsSameList(propertyOne.ToListByLine(), propertyTwo.ToListByLine());
		}
	}
}
