/*
 * Merges the filters set on each column of a ColumnInfoMuster into one CustomFilterGroup with two
 * And groups, one for converted filters and one for not-converted ones. Each column adds its own
 * sub-group as a single nested filter, and only when that sub-group holds at least one filter. A
 * null muster gives two empty And groups.
 */
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class FilterBuilder
    {
        public static CustomFilterGroup BuildFilters(ColumnInfoMuster columnInfoMuster)
        {
            // The nested initializers without new set members on the groups the CustomFilterGroup
            // constructor already created, so those groups must exist after construction.
            var filterGroup = new CustomFilterGroup
            {
                ConvertedFilterGroup =
                    {
                        FilterType = FilterType.And,
                        Filters = new System.Collections.Generic.List<IFilter>()
                    },
                NotConvertedFilterGroup =
                    {
                        FilterType = FilterType.And,
                        Filters = new System.Collections.Generic.List<IFilter>()
                    }
            };

            if (columnInfoMuster != null)
            {
                foreach (ColumnInfoCollection columnInfoCollection in columnInfoMuster)
                {
                    foreach (ColumnInfo columnInfo in columnInfoCollection)
                    {
                        if (columnInfo.Filter != null)
                        {
                            if (columnInfo.Filter.ConvertedFilterGroup.Filters.Count > 0)
                            {
                                // Example: a column with converted filters x and y adds one entry,
                                // its group (x And y); a column with no converted filters adds
                                // nothing.
                                filterGroup.ConvertedFilterGroup.Filters.Add(columnInfo.Filter.ConvertedFilterGroup);
                            }
                            if (columnInfo.Filter.NotConvertedFilterGroup.Filters.Count > 0)
                            {
                                filterGroup.NotConvertedFilterGroup.Filters.Add(columnInfo.Filter.NotConvertedFilterGroup);
                            }
                        }
                    }
                }
            }
            return filterGroup;
        }
    }
}
