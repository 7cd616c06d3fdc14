/*
 * Exposes one entity with four metric maps of double values. The maps are keyed by string name in
 * one case and by int in the other three, and IDistributeResultSet carries these entries in a
 * list.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public interface IDistributeEntry : IEntry
    {
        IEntity Entity { get; }

        Dictionary<string, double> EntityStatisticMetrics { get; }

        Dictionary<int, double> EntityCostStatisticMetrics { get; }

        Dictionary<int, double> EntityConvertionStatisticMetrics { get; }

        Dictionary<int, double> EntityKPIStatisticMetrics { get; }
    }
}
