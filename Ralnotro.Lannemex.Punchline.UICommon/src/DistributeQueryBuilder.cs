/*
 * Builds EntityDistributeQuery objects for a target entity type from one source entity, from
 * several source entities, or from a source type with raw keys. Each overload starts from
 * GetADistributeQuery, which fills the shared defaults and the field and statistic lists. The
 * overload then sets only SourceType and EntityKeys.
 */
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;

using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public static class DistributeQueryBuilder
    {
        /// <summary>
        /// Paging that starts at row 0 and asks for int.MaxValue rows, so every query built here
        /// requests all rows at once.
        /// </summary>
        public static readonly PageInfo AllPage = new PageInfo
        {
            Start = 0,
            Count = int.MaxValue
        };

        /// <summary>
        /// Dates are read from CurrentContext at call time, and the filter, orderings and keys
        /// start empty for the overloads to replace. The QueryInfoProvider calls throw
        /// InvalidCastException for any target type other than Account, Campaign, AdGroup, Keyword
        /// or Ad.
        /// </summary>
        public static EntityDistributeQuery GetADistributeQuery(EntityType targetType)
        {
            var entityDistributeQuery = new EntityDistributeQuery
            {
                BeginDate = CurrentContext.BeginDate,
                EndDate = CurrentContext.EndDate,
                EntityKeys = new List<int>(),
                Filter = new FilterGroup(),
                GetTotalCount = true,
                OrderBys = new List<IOrderBy>(),
                PageInfo = AllPage,
                WithRelativeEntityName = true,
                TargetType = targetType
            };
            entityDistributeQuery.PerspectiveType = PerspectiveType.Entity;
            entityDistributeQuery.ReturnFieldNames = QueryInfoProvider.GetEntityQueryProperties(targetType);
            entityDistributeQuery.StatisticNames = QueryInfoProvider.GetEntityQueryStatistics(targetType);
            return entityDistributeQuery;
        }

        public static EntityDistributeQuery BuildQuery(EntityType targetType, BaseEntityObject entityObject)
        {
            EntityDistributeQuery entityDistributeQuery = GetADistributeQuery(targetType);
            entityDistributeQuery.SourceType = entityObject.EntityType;
            entityDistributeQuery.EntityKeys = new List<int> { entityObject.Key };
            return entityDistributeQuery;
        }

        public static EntityDistributeQuery BuildQuery(EntityType targetType, IEnumerable<BaseEntityObject> entityObjects)
        {
            EntityDistributeQuery entityDistributeQuery = GetADistributeQuery(targetType);
            // Reuses the argument when it is already a List, so the sequence is enumerated only
            // once for both the type and the keys.
            List<BaseEntityObject> baseEntityObjects = entityObjects as List<BaseEntityObject> ?? entityObjects.ToList();
            // SourceType comes from the first object only. An empty sequence makes FirstOrDefault
            // return null, and reading EntityType then throws NullReferenceException.
            entityDistributeQuery.SourceType = baseEntityObjects.FirstOrDefault().EntityType;
            entityDistributeQuery.EntityKeys = baseEntityObjects.Select(p => p.Key).ToList();
            return entityDistributeQuery;
        }

        public static EntityDistributeQuery BuildQuery(EntityType targetType, EntityType sourceType, IEnumerable<int> entityKeys)
        {
            EntityDistributeQuery entityDistributeQuery = GetADistributeQuery(targetType);
            entityDistributeQuery.SourceType = sourceType;
            entityDistributeQuery.EntityKeys = entityKeys.ToList();

            return entityDistributeQuery;
        }
    }
}
