/*
 * Pairs the entity objects built from one query result with that result's total count.
 */
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DistributeQueryResult
    {
        public List<BaseEntityObject> EntityObjects { get; set; }
        public int TotalCount { get; set; }
    }
}
