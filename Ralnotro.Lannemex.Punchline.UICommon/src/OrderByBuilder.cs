/*
 * Turns the first sort description of a grid into a query ordering by finding the column whose
 * field matches it.
 */
using Ralnotro.Lannemex.Punchline.EntityQuery;

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class OrderByBuilder
    {
        public static List<IOrderBy> BuildOrderBys(ColumnInfoMuster columnInfoMuster, SortDescriptionCollection sortDescriptionCollection)
        {
            List<IOrderBy> orderBys = new List<IOrderBy>();
            // Only the first description counts; an empty collection yields
            // default(SortDescription) and an empty list. A null collection makes FirstOrDefault
            // throw ArgumentNullException.
            SortDescription sortDescription = sortDescriptionCollection.FirstOrDefault();
            if (sortDescription != default(SortDescription))
            {
                foreach (ColumnInfoCollection columnInfoCollection in columnInfoMuster)
                {
                    foreach (ColumnInfo columnInfo in columnInfoCollection)
                    {
                        // Matches on PropertyInfo.Field but emits PropertyInfo.PropertyName, so
                        // the grid's field name is translated into the query's field name.
                        if (columnInfo.PropertyInfo.Field == sortDescription.PropertyName)
                        {
                            var orderBy = new OrderBy
                            {
                                FieldName = columnInfo.PropertyInfo.PropertyName,
                                IsAscendingBy = (sortDescription.Direction == ListSortDirection.Ascending),
                                OrderIndex = 0
                            };
                            orderBys.Add(orderBy);
                            // The break leaves only the inner loop, so each column collection with
                            // a match adds one OrderBy, all with OrderIndex 0.
                            break;
                        }
                    }
                }
            }
            return orderBys;
        }
    }
}
