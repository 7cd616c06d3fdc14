/*
 * Compares two sequences as sets: order and repeated items are ignored, so [1, 1, 2] and [2, 1]
 * count as equal. Two nulls are equal, and one null against a non-null is not.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.Common
{
	public static class CollectionExtension
	{
		public static bool DetailsEqual<T>(this IEnumerable<T> collection, IEnumerable<T> compareCollection)
		{
			if (collection == null || compareCollection == null)
			{
				return collection == null && compareCollection == null; 
			}

			// Distinct uses the default equality comparer of T, so reference types without an
			// overridden Equals are compared by reference.
			var distinctCollection = collection.Distinct().ToList();
			var distinctCompareCollection = compareCollection.Distinct().ToList();

			if (distinctCollection.Count != distinctCompareCollection.Count)
			{
				return false;
			}

			if (distinctCollection.Any(t => !distinctCompareCollection.Contains(t)))
			{
				return false;
			}

			if (distinctCompareCollection.Any(t => !distinctCollection.Contains(t)))
			{
				return false;
			}

			return true;
		}
	}
}
