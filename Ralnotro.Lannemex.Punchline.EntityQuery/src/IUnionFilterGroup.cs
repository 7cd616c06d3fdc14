/*
 * Exposes one settable FilterItem, OriginFilter, on each type that implements it.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using System.Diagnostics.CodeAnalysis;

    public interface IUnionFilterGroup
    {
        FilterItem OriginFilter { get; set; }
    }
}
