using System;

namespace Ralnotro.Lannemex.Punchline.Common
{
	/// <summary>
	/// define helper funtions for math
	/// </summary>
    public class MathHelper
	{
		/// <summary>
		/// caclucate the total batch count of a transaction
		/// </summary>
		/// <param name="total">the number of elements in this transaction</param>
		/// <param name="batchSize">the size of a batch</param>
		/// <returns>the total batch count</returns>
		/// <remarks>
		/// this method use  math format to calculate
		/// if total=500, batchSize=1000,then batch count =1
		/// if total=2500, batchSize=1000, then batch count=3
		/// </remarks>
		public static int BatchCount(int total, int batchSize)
		{
			// Floating division rounded up: total 2500, batchSize 1000 gives 3; total 0 gives 0.
			return (int)Math.Ceiling(total * 1.0 / batchSize);

		}
    }
}
