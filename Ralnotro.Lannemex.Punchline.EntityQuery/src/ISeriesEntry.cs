/*
 * Series data for one entity key: arrays of int-keyed float maps, for statistics and for KPI
 * statistics.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public interface ISeriesEntry : IEntry
    {
        int EntityKey { get; }

        Dictionary<int, float>[] StatisticsSeries { get; }

        Dictionary<int, float>[] KpiStatisticsSeries { get; }
    }
}
