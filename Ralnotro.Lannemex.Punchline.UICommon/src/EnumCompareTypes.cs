/*
 * Limits enum values to the membership tests In and NotIn, passed as a static list to
 * BaseCompareTypes. Instance lazily creates one shared object.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon {
    public class EnumCompareTypes : BaseCompareTypes {
        public EnumCompareTypes()
            : base(_compareTypes) {
        }

        private static EnumCompareTypes _instance;

        public static EnumCompareTypes Instance 
        {
            get {
                if (_instance == null) {
                    _instance = new EnumCompareTypes();
                }
                return _instance;
            }
        }

        /// <summary>
        /// There are only two entries, so no equality or ordering operators are offered for enums.
        /// </summary>
        private static readonly IEnumerable<CompareType> _compareTypes = new List<CompareType>
        {
            CompareType.In,
            CompareType.NotIn
        };
    }
}
