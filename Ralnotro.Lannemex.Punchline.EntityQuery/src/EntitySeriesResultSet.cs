/*
 * Read-only holders for series query output: a result set with the originating query and a list of
 * entries, per-entity entries identified by EntityKey, and a summary entry without a key. Each
 * entry exposes two arrays of int-to-float dictionaries, one for base statistics and one for KPI
 * statistics. Setters are internal, so only code in this assembly fills them.
 */
using System.Collections.Generic;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public class SeriesEntry : ISeriesEntry
    {
        private int _entityKey;
        public int EntityKey
        {
            get { return _entityKey; }
            internal set { _entityKey = value; }
        }

        private Dictionary<int, float>[] _statisticsSeries;
        /// <summary>
        /// Key是Timestamp; Value是基次数据
        /// </summary>
        public Dictionary<int, float>[] StatisticsSeries
        {
            get { return _statisticsSeries; }
            internal set { _statisticsSeries = value; }
        }

        
        /// <summary>
        /// Has the same shape as StatisticsSeries but is kept in its own field, declared below the
        /// property.
        /// </summary>
        public Dictionary<int, float>[] KpiStatisticsSeries {
            get { return _kpiStatisticsSeries;}
            internal set { _kpiStatisticsSeries = value;}
        }
        private Dictionary<int, float>[] _kpiStatisticsSeries;
    }

    /// <summary>
    /// Mirrors SeriesEntry's two series but holds no EntityKey.
    /// </summary>
    public class SeriesSummaryEntry : ISeriesSummaryEntry
    {
        private Dictionary<int, float>[] _statisticsSeries;
        /// <summary>
        /// Key是Timestamp; Value是基次数据
        /// </summary>
        public Dictionary<int, float>[] StatisticsSeries
        {
            get { return _statisticsSeries; }
            internal set { _statisticsSeries = value; }
        }

        private Dictionary<int, float>[] _kpiStatisticsSeries;
        public Dictionary<int, float>[] KpiStatisticsSeries
        {
            get { return _kpiStatisticsSeries; }
            internal set { _kpiStatisticsSeries = value; }
        }
    }

    public class SeriesResultSet : ISeriesResultSet
    {
        /// <summary>
        /// Entries are held through the ISeriesEntry interface, so the list can hold any
        /// implementation, not only SeriesEntry.
        /// </summary>
        private List<ISeriesEntry> _seriesEntries;
        public List<ISeriesEntry> SeriesEntries
        {
            get { return _seriesEntries; }
            internal set { _seriesEntries = value; }
        }
        private IEntityQuery _queryInfo;
        public IEntityQuery QueryInfo
        {
            get { return _queryInfo; }
            internal set { _queryInfo = value; }
        }
    }
}
