/*
 * Gives the date-time comparison operators plus IsNull and IsNotNull, as one static list passed to
 * BaseCompareTypes, with a lazily created shared Instance.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon {
    public class DateTimeCompareTypesWithNull : BaseCompareTypes {
        /// <summary>
        /// Every instance receives the same static list. Its initializer assigns it before this
        /// constructor can run, because _instance has no initializer that would create an object
        /// earlier.
        /// </summary>
        public DateTimeCompareTypesWithNull()
            : base(_compareTypes) {
        }

        private static DateTimeCompareTypesWithNull _instance;

        public static DateTimeCompareTypesWithNull Instance {
            get {
                // Created on the first read of Instance and reused afterwards.
                if (_instance == null) {
                    _instance = new DateTimeCompareTypesWithNull();
                }
                return _instance;
            }
        }


        /// <summary>
        /// These are the same five ordering entries as DateTimeCompareTypes, with the two null
        /// tests appended last.
        /// </summary>
        private static readonly IEnumerable<CompareType> _compareTypes = new List<CompareType> {
                                                                                            CompareType.Equal,
                                                                                            CompareType.LessThanOrEqual,
                                            CompareType.GreaterThanOrEqual,
                                            CompareType.GreaterThan,
                                            CompareType.LessThan,
                                            CompareType.IsNull,
                                            CompareType.IsNotNull,
                                                                                       };
    }
}
