/*
 * A result set holding distribute entries, a total count, and the inherited QueryInfo.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public interface IDistributeResultSet : IEntityResultSet
    {
        int TotalCount { get; }

        List<IDistributeEntry> Entries { get; }
    }
}
