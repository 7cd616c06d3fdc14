namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>
    /// Marks a query that asks for one summary over its entities instead of one entry per entity.
    /// </summary>
    public interface IEntitySummaryQuery : IEntityQuery
    {
    }
}
