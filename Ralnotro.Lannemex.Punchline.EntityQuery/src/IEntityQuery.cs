/*
 * Holds all inputs of an entity query: date range, entity keys, source and target types, returned
 * fields, perspective, filter group, ordering, paging and statistic names. Every member is
 * settable, so a caller can fill one object step by step before passing it to
 * IEntityQueryProvider.Query.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public interface IEntityQuery
    {
        DateTime BeginDate { get; set; } //begin date

        DateTime EndDate { get; set; } //end date

        List<int> EntityKeys { get; set; }

        EntityType SourceType { get; set; }

        EntityType TargetType { get; set; }

        List<string> ReturnFieldNames { get; set; }

        PerspectiveType PerspectiveType { get; set; }

        FilterGroup Filter { get; set; } //filter

        List<IOrderBy> OrderBys { get; set; }

        PageInfo PageInfo { get; set; }

        List<string> StatisticNames { get; set; }
    }
}
