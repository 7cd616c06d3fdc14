/*
 * Adds two boolean switches, WithRelativeEntityName and GetTotalCount, to the base query.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public interface IEntityDistributeQuery : IEntityQuery
    {
        bool WithRelativeEntityName { get; set; }

        bool GetTotalCount { get; set; }
    }
}
