/*
 * Defines the serializable query types: distribute queries add flags for parent names and total
 * count, series queries add a DateTimeSeriesType, and summary variants only add the
 * IEntitySummaryQuery marker to the class they extend.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>
    /// Implements both IEntityDistributeQuery and IEntitySeriesQuery, so EntityQueryProvider sends
    /// it to the distribute provider, which does not read DateTimeSeriesType.
    /// </summary>
    [Serializable]
    public class EntitySeriesDistributeQuery : EntityQuery, IEntityDistributeQuery, IEntitySeriesQuery
    {
        /// <summary>
        /// 是否需要查找出父级实体名称， 一般不在Fronted上设置该属性
        /// </summary>
        public bool WithRelativeEntityName { get; set; }

        /// <summary>
        /// 是否需要获取Entity的总数， 一般不在Fronted上设置该属性
        /// </summary>
        public bool GetTotalCount { get; set; }

        public DateTimeSeriesType DateTimeSeriesType { get; set; }
    }

    [Serializable]
    public class EntityDistributeQuery : EntityQuery, IEntityDistributeQuery
    {
        /// <summary>
        /// 是否需要查找出父级实体名称， 一般不在Fronted上设置该属性
        /// </summary>
        public bool WithRelativeEntityName{get;set;}

        /// <summary>
        /// 是否需要获取Entity的总数， 一般不在Fronted上设置该属性
        /// </summary>
        public bool GetTotalCount { get; set; }
    }

    [Serializable]
    public class EntityDistributeSummaryQuery : EntityDistributeQuery, IEntitySummaryQuery
    {

    }

    [Serializable]
    public class EntitySeriesDistributeSummaryQuery : EntitySeriesDistributeQuery, IEntitySummaryQuery
    {

    }
    /// <summary>
    /// This class and its summary subclass are not distribute queries, so EntityQueryProvider
    /// rejects them with NotSupportedException.
    /// </summary>
    [Serializable]
    public class EntitySeriesQuery : EntityQuery, IEntitySeriesQuery
    {
        public DateTimeSeriesType DateTimeSeriesType { get; set; }

    }
    [Serializable]
    public class EntitySeriesSummayQuery : EntitySeriesQuery, IEntitySummaryQuery
    {
    }
}
