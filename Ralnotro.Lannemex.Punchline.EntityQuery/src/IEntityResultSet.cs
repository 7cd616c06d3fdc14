/*
 * Base of the distribute, series and summary result sets, exposing only QueryInfo.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Diagnostics.CodeAnalysis;

    public interface IEntityResultSet
    {
        IEntityQuery QueryInfo { get; }
    }
}
