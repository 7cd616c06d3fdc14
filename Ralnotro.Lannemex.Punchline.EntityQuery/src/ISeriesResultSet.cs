/*
 * A result set carrying a list of series entries beside the inherited QueryInfo.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public interface ISeriesResultSet : IEntityResultSet
    {
        List<ISeriesEntry> SeriesEntries { get; }
    }
}
