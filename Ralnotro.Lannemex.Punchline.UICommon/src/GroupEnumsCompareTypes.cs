/*
 * Provides the In and NotIn membership tests for grouped enum values, passing the same two-entry
 * list as EnumCompareTypes to BaseCompareTypes.
 */
#region
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.EntityQuery;
#endregion
namespace Ralnotro.Lannemex.Punchline.UICommon {
    public class GroupEnumsCompareTypes : BaseCompareTypes {
        public GroupEnumsCompareTypes()
            : base(_compareTypes) {
        }

        private static GroupEnumsCompareTypes _instance;

        public static GroupEnumsCompareTypes Instance 
        {
            get {
                // The first read of Instance creates the object; later reads return it unchanged.
                if (_instance == null) {
                    _instance = new GroupEnumsCompareTypes();
                }
                return _instance;
            }
        }

        private static readonly IEnumerable<CompareType> _compareTypes = new List<CompareType>
        {
            CompareType.In,
            CompareType.NotIn
        };
    }
}
