/*
 * Offers the comparison operators allowed for date-time values: equality and the four ordering
 * comparisons. They are passed as one static list to BaseCompareTypes, and Instance creates a
 * single shared object on first use.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon {
    public class DateTimeCompareTypes : BaseCompareTypes {
        /// <summary>
        /// Static field initializers run before the first instance is built, so _compareTypes is
        /// already set when it reaches the base constructor.
        /// </summary>
        public DateTimeCompareTypes()
            : base(_compareTypes) {
        }

        private static DateTimeCompareTypes _instance;

        public static DateTimeCompareTypes Instance 
        {
            get {
                if (_instance == null) {
                    _instance = new DateTimeCompareTypes();
                }
                return _instance;
            }
        }


        /// <summary>
        /// There are five entries in this order and no null tests. DateTimeCompareTypesWithNull
        /// adds those.
        /// </summary>
        private static readonly IEnumerable<CompareType> _compareTypes = new List<CompareType> {
                                                                                            CompareType.Equal,
                                                                                            CompareType.LessThanOrEqual,
                                            CompareType.GreaterThanOrEqual,
                                            CompareType.GreaterThan,
                                            CompareType.LessThan,
                                                                                       };
    }
}
