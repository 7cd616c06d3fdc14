using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// A fixed, read-only pick list of compare operators, each wrapped for display; the derived
    /// classes give the operators of one value type.
    /// </summary>
    public class BaseCompareTypes : ReadOnlyCollection<DisplayCompareType>
    {
        public BaseCompareTypes(IEnumerable<CompareType> compareTypes)
            : base(compareTypes.Select(p => new DisplayCompareType(p)).ToList())
        {
        }
    }
}
