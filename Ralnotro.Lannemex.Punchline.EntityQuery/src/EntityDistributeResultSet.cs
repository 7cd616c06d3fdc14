/*
 * Holds the output of a distribute query: a result set carrying the originating query, a total
 * count and a list of entries, each pairing one entity with statistic values keyed by name or by
 * integer. Every setter is internal, so code outside this assembly can only read what the provider
 * filled in. EntityDistributeQueryProvider sets QueryInfo, TotalCount and Entries on the set, and
 * Entity and EntityStatisticMetrics on each entry.
 */
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public class DistributeResultSet : IDistributeResultSet
    {
        private int _totalCount;
        /// <summary>  返回的查询结果的总数，如果没有指定，那么就是0
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            // The provider copies this from GetData's out value; the property itself adds no logic
            // beyond the int default of 0.
            internal set { this._totalCount = value; }
        }

        private List<IDistributeEntry> _entries;
        /// <summary>  所有返回的结果集
        /// </summary>
        public List<IDistributeEntry> Entries
        {
            get { return _entries; }
            // The provider adds one entry per fetched row, in the row order of the returned page.
            internal set { this._entries = value; }
        }

        private IEntityQuery _queryInfo;
        /// <summary>  当前结果集对应的查询信息
        /// </summary>
        public IEntityQuery QueryInfo
        {
            get { return _queryInfo;}
            internal set { this._queryInfo = value; }
        }
    }

    public class DistributeEntry : IDistributeEntry
    {
        private Entities.IEntity _entity;
        /// <summary>  特定实体信息
        /// </summary>
        public Entities.IEntity Entity
        {
            get { return _entity; }
            // The provider builds this through SetEntityValueWithParent, so its runtime type
            // follows the query's TargetType.
            internal set { this._entity = value; }
        }

        private Dictionary<string, double> _entityStatisticMetrics;
        /// <summary>  根据传入的_statNames来显示, 与StatisticMetricName完全对应
        /// </summary>
        public Dictionary<string, double> EntityStatisticMetrics
        {
            get { return _entityStatisticMetrics; }
            internal set { this._entityStatisticMetrics = value; }
        }

        private Dictionary<int, double> _entityCostStatisticMetrics;
        /// <summary>
        /// Key是StatisticMetric
        /// </summary>
        public Dictionary<int, double> EntityCostStatisticMetrics
        {
            get { return _entityCostStatisticMetrics; }
            // Unlike EntityStatisticMetrics, this and the two dictionaries below are keyed by an
            // integer instead of a name.
            internal set { this._entityCostStatisticMetrics = value; }
        }

        private Dictionary<int, double> _entityConvertionStatisticMetrics;
        /// <summary>
        /// Key是StatisticMetric
        /// </summary>
        public Dictionary<int, double> EntityConvertionStatisticMetrics
        {
            get { return _entityConvertionStatisticMetrics; }
            internal set { this._entityConvertionStatisticMetrics = value; }
        }
        private Dictionary<int, double> _entityKPIStatisticMetrics;
        /// <summary>
        /// Key是StatisticMetric
        /// </summary>
        public Dictionary<int, double> EntityKPIStatisticMetrics
        {
            get { return _entityKPIStatisticMetrics; }
            internal set { this._entityKPIStatisticMetrics = value; }
        }
    }

    public class DistributeSummaryEntry : IDistributeSummaryEntry
    {
    }
}
