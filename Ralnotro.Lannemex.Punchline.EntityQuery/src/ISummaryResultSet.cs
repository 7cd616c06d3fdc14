/*
 * A result set holding one summary entry beside the inherited QueryInfo.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Diagnostics.CodeAnalysis;

    public interface ISummaryResultSet : IEntityResultSet
    {
        ISummaryEntry SummaryEntry { get; }
    }
}
