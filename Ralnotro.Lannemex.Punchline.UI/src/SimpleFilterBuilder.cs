/*
 * Rebuilds a SimpleFilter's editable conditions from a query FilterGroup. The filter is cleared
 * first. A top-level And group is expected, and each Or group inside it becomes one condition
 * group. Each item in that group becomes a comparison condition carrying its compare type and, for
 * value filters, its value. Top-level children that are not groups are skipped.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UIControls;

using ValueType = Ralnotro.Lannemex.Punchline.UICommon.ValueType;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class SimpleFilterBuilder
    {
        public static void SetFilters(this SimpleFilter simpleFilter, FilterGroup filterGroup)
        {
            // Clearing first means a null group leaves an empty filter rather than stale
            // conditions.
            simpleFilter.Clear(false);

            if (filterGroup == null)
                return;

            Debug.Assert(filterGroup.FilterType == FilterType.And);
            foreach (var filter in filterGroup.Filters)
            {
                var fg = filter as FilterGroup;
                if (fg != null)
                {
                    Debug.Assert(fg.FilterType == FilterType.Or);
                    var cgi = simpleFilter.AddGroup();
                    // Empties the new group so it holds only the conditions added from this Or
                    // group.
                    cgi.Clear();
                    foreach (var filter2 in fg.Filters)
                    {
                        FilterItem fi = null;
                        if (filter2 is IUnionFilterGroup)
                        {
                            var unionFilterGroup = filter2 as IUnionFilterGroup;
                            // Union groups are shown through their origin filter, so only that
                            // item becomes a condition.
                            fi = unionFilterGroup.OriginFilter;
                        }
                        else
                        {
                            fi = filter2 as FilterItem;
                        }
                        if (fi != null)
                        {
                            var ci = cgi.AddComparisonCondition();
                            ci.CompareType = fi.CompareType;
                            if (fi is ValueFilter)
                            {
                                var vf = fi as ValueFilter;
                                // Enum-typed filters store raw values. For example, a stored 2
                                // becomes the member of ItemsSourceType whose underlying value is
                                // 2, and Enum.ToObject throws if the value is not integral.
                                if ((simpleFilter.ValueType == ValueType.Enum || simpleFilter.ValueType == ValueType.GroupEnums) && simpleFilter.ItemsSourceType != null)
                                {
                                    ci.CompareValue = Enum.ToObject(simpleFilter.ItemsSourceType, vf.Value);
                                }
                                else
                                {
                                    ci.CompareValue = vf.Value;
                                }
                            }
                        }
                    }
                }
            }
            simpleFilter.RefreshFilteringStatus();
        }
    }
}
