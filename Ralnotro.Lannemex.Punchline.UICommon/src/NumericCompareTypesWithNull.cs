/*
 * Extends the numeric operator set with IsNull and IsNotNull for values that may be absent. The
 * nine entries go as one static list to BaseCompareTypes, with a lazily created shared Instance.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NumericCompareTypesWithNull : BaseCompareTypes
    {
        /// <summary>
        /// This relies on the static initializer setting _compareTypes before the first
        /// construction. An initializer on _instance placed above _compareTypes would run this
        /// constructor early and pass null instead.
        /// </summary>
        public NumericCompareTypesWithNull()
            : base(_compareTypes)
        {
        }

        private static NumericCompareTypesWithNull _instance;

        public static NumericCompareTypesWithNull Instance
        {
            get
            {
                // Only the first read constructs the object.
                if (_instance == null)
                {
                    _instance = new NumericCompareTypesWithNull();
                }
                return _instance;
            }
        }


        /// <summary>
        /// The first seven entries match NumericCompareTypes in the same order. The null tests are
        /// appended so they come last.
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
                                            CompareType.IsNull,
                                            CompareType.IsNotNull,
                                                                             };
    }
}
