/*
 * A summary entry that also carries two arrays of int-keyed float maps, for statistics and for KPI
 * statistics.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public interface ISeriesSummaryEntry : ISummaryEntry, IEntry
    {
        Dictionary<int, float>[] StatisticsSeries { get; }

        Dictionary<int, float>[] KpiStatisticsSeries { get; }
    }
}
