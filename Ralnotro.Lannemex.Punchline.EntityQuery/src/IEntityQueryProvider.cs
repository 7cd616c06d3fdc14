/*
 * Takes an IEntityQuery and an optional cancellation token, and returns an IEntityResultSet.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Threading;

    public interface IEntityQueryProvider
    {
        IEntityResultSet Query(IEntityQuery query, CancellationToken cancelToken = default(CancellationToken));
    }
}
