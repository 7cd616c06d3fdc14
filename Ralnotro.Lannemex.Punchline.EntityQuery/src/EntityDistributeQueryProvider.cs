/*
 * Answers a distribute query by turning it into column, source, filter and ordering text and
 * fetching one page of rows through the data-access object for the target type. It then wraps each
 * row as an entity plus its named statistic values. Query checks its input and calls the four
 * Calculate helpers, which only read the query, so their order does not matter. The column list
 * from CalculateReturnFieldNames goes to GetData and is then mapped to field metadata for filling
 * entities. Statistic names are added to that list and read back per row, so both sides use the
 * same de-duplicated set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    internal class EntityDistributeQueryProvider : EntityQueryProviderBase, IEntityQueryProvider
    {
        public IEntityResultSet Query(IEntityQuery query, CancellationToken cancelToken)
        {
            if (query == null)
            {
                throw new ArgumentNullException("Arguments CANNOT be null in DistributeQueryProvider.Query");
            }
            if (!(query is IEntityDistributeQuery))
            {
                throw new ArgumentException("DistributeQueryProvider.Query parameter query must be a IEntityDistributeQuery");
            }

            // Cancellation is checked once here, then only through the token passed to GetData;
            // the row loop below does not check it.
            cancelToken.ThrowIfCancellationRequested();

            var distributeQuery = query as IEntityDistributeQuery;

            if (distributeQuery.EntityKeys == null || distributeQuery.EntityKeys.Count == 0)
            {
                throw new ArgumentException("Query.EntityKeys must be specific");
            }
            if (distributeQuery.PageInfo == null)
            {
                throw new ArgumentException("Query.PageInfo CANNOT be null when querying Distribute data");
            }

            int totalCount = 0;
            var returnColns = CalculateReturnFieldNames(distributeQuery);
            var perspective = CalculatePerspective(distributeQuery);
            var whereClause = CalculateWhereClause(distributeQuery);
            var orderByClause = CalculateOrderByClause(distributeQuery);

            IEntityDataAccess entityDataAccess = DataAccessFactory.GetEntityDataAccess(distributeQuery.TargetType);
            // PageInfo.Start and PageInfo.Count select the page, and GetTotalCount is passed
            // alongside; totalCount keeps whatever value GetData writes to it.
            DataTable dt = entityDataAccess.GetData(returnColns, whereClause, perspective, orderByClause, distributeQuery.PageInfo.Start, distributeQuery.PageInfo.Count, out totalCount, distributeQuery.GetTotalCount, cancelToken);
            DistributeResultSet result = new DistributeResultSet()
            {
                QueryInfo = distributeQuery,
                TotalCount = totalCount,
                Entries = new List<IDistributeEntry>()
            };

            // Every name in the list must be a key of FieldMetadata.FieldInfos, including the
            // parent-name and statistic columns appended by CalculateReturnFieldNames.
            FieldInfo[] fieldsInfo = returnColns.Select(p => FieldMetadata.FieldInfos[p]).ToArray();
            foreach (DataRow dr in dt.Rows)
            {
                DistributeEntry entry = new DistributeEntry();
                entry.Entity = base.SetEntityValueWithParent(dr, distributeQuery, fieldsInfo);

                entry.EntityStatisticMetrics = new Dictionary<string, double>();
                
                if (distributeQuery.StatisticNames != null && distributeQuery.StatisticNames.Count > 0)
                {
                    // 调用方可能追加已在默认指标中的名称（账户标签页的各级数量），每个指标只取一次
                    foreach (var stat in distributeQuery.StatisticNames.Distinct())
                    {
                        // The row column is looked up by FieldInfos[stat].Name rather than by the
                        // statistic name, so that Name must be a column of the returned table.
                        entry.EntityStatisticMetrics.Add(stat, Convert.ToDouble(dr[FieldMetadata.FieldInfos[stat].Name]));
                    }
                }
                result.Entries.Add(entry);
            }
            return result;
        }


        private string CalculateOrderByClause(IEntityDistributeQuery distributeQuery)
        {
            string orderByClause = string.Empty;
            // With no order-bys, rows are sorted by the Key column with case-insensitive
            // collation.
            if (distributeQuery.OrderBys == null || distributeQuery.OrderBys.Count == 0)
            {
                orderByClause = "Key COLLATE NOCASE";
            }
            else
            {
                // Order-bys are sorted by OrderIndex before joining, so their list position does
                // not matter: indexes 2 and 1 emit the script of index 1, a comma, then index 2.
                orderByClause = string.Join(",", distributeQuery.OrderBys.OrderBy(p => p.OrderIndex).Select(p => p.GetScript()));
            }
            return orderByClause;
        }


        private string CalculateWhereClause(IEntityDistributeQuery distributeQuery)
        {
            // The result always starts with "AND " and the key filter comes first; keys 5 and 7
            // give "AND <column> IN (5,7)", a single key 5 gives "AND <column> = 5".
            string whereClause = "AND " + base.GetEntityKeysFielter(distributeQuery.EntityKeys, distributeQuery.SourceType, distributeQuery.TargetType);

            // A Filter whose Filters list is empty adds nothing.
            if (distributeQuery.Filter != null && distributeQuery.Filter.Filters != null && distributeQuery.Filter.Filters.Count > 0)
            {
                whereClause += " AND " + distributeQuery.Filter.ToScript();
            }
            return whereClause;
        }


        private static string CalculatePerspective(IEntityDistributeQuery distributeQuery)
        {
            string preserpctiveStr = string.Empty;
            // Backup and Conflict use the entity type name plus a suffix, so a type named X gives
            // X_Backup; Entity and any other value use the primary field's QueryPerspective.
            switch (distributeQuery.PerspectiveType)
            {
                case PerspectiveType.Backup:
                    preserpctiveStr = EntityDataAccessCache.EntityTypeNames[distributeQuery.TargetType] + "_Backup";
                    break;
                case PerspectiveType.Conflict:
                    preserpctiveStr = EntityDataAccessCache.EntityTypeNames[distributeQuery.TargetType] + "_Conflict";
                    break;
                case PerspectiveType.Entity:
                default:
                    preserpctiveStr = EntityDataAccessCache.PrimaryFields[distributeQuery.TargetType].QueryPerspective;
                    break;

            }
            return preserpctiveStr;
        }

        private static List<string> CalculateReturnFieldNames(IEntityDistributeQuery distributeQuery)
        {
            // The names are copied into a new list, so the AddRange calls below leave the query's
            // own ReturnFieldNames unchanged.
            string[] array = new string[distributeQuery.ReturnFieldNames.Count];
            distributeQuery.ReturnFieldNames.CopyTo(array);
            List<string> returnColns = new List<string>(array);
            //加上父节点名称
            if (distributeQuery.WithRelativeEntityName)
            {
                // Parent-name columns are added only under WithRelativeEntityName, the same flag
                // under which SetEntityValueWithParent reads them.
                string entityTypeName = EntityDataAccessCache.EntityTypeNames[distributeQuery.TargetType];
                returnColns.AddRange(FieldMetadata.ParentFieldNames[entityTypeName]);
            }
            //添加指标数据字段
            if (distributeQuery.StatisticNames != null && distributeQuery.StatisticNames.Count > 0)
            {
                // Distinct applies only among statistic names; a name also present in
                // ReturnFieldNames appears twice in the list.
                returnColns.AddRange(distributeQuery.StatisticNames.Distinct());
            }
            return returnColns;
        }
    }
}
