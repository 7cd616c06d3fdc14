/*
 * Lists the seven comparison operators allowed for numeric values, passed as one static list to
 * BaseCompareTypes. Instance creates a single shared object on first read. The public constructor
 * can still create more objects, all sharing the same list.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NumericCompareTypes : BaseCompareTypes
    {
        /// <summary>
        /// The static initializer sets the list before any instance exists, so the base constructor
        /// never receives null.
        /// </summary>
        public NumericCompareTypes() : base(_compareTypes)
        {
        }

        private static NumericCompareTypes _instance;

        public static NumericCompareTypes Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NumericCompareTypes();
                }
                return _instance;
            }
        }


        /// <summary>
        /// This sequence, with In and NotIn interleaved among the ordering tests, is the order
        /// handed to the base class. Null tests are left to NumericCompareTypesWithNull.
        /// </summary>
        private static readonly IEnumerable<CompareType> _compareTypes = new List<CompareType>
                                                                             {
                                                                                 CompareType.Equal,
                                                                                 CompareType.In,
                                                                                 CompareType.GreaterThanOrEqual,
                                                                                 CompareType.NotIn,
                                                                                 CompareType.GreaterThan,
                                                                                 CompareType.LessThan,
                                                                                 CompareType.LessThanOrEqual,
                                                                             };
    }
}
