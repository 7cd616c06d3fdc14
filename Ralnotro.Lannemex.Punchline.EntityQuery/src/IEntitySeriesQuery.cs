/*
 * Adds a settable DateTimeSeriesType to the base entity query.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public interface IEntitySeriesQuery : IEntityQuery
    {
        DateTimeSeriesType DateTimeSeriesType { get; set; }
    }
}
