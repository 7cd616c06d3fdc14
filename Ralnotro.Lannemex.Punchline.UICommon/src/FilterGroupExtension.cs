/*
 * Adds an extension that finds the field name of a filter group by following its first filter down
 * through any nested groups.
 */
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class FilterGroupExtension
    {
        public static string GetFieldName(this FilterGroup filterGroup)
        {
            // A null group, a null filter list or an empty list all give an empty string.
            if (filterGroup != null && filterGroup.Filters != null && filterGroup.Filters.Count > 0)
            {
                var filter = filterGroup.Filters[0];
                var filterItem = filter as FilterItem;
                if (filterItem != null) return filterItem.FieldName;
                var filterGroupNested = filter as FilterGroup;
                // The first filter is expected to be an item or a group; in release builds any
                // other type falls through to an empty string.
                Debug.Assert(filterGroupNested != null);
                if (filterGroupNested != null) return GetFieldName(filterGroupNested);
                return string.Empty;
            }
            return string.Empty;
        }
    }
}
