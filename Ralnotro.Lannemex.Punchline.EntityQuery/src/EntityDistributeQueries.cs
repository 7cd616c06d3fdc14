/*
 * Holds the settings of an entity query in settable properties with no logic of its own, so a
 * caller fills them in and passes the object on as an IEntityQuery.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>
    /// Lets a data contract serializer accept OrderBy objects in members declared by interface,
    /// such as OrderBys.
    /// </summary>
    [KnownType(typeof(OrderBy))]
    public class EntityQuery : IEntityQuery
    {
        #region IEntityQuery Members
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// These list properties start as null because nothing here creates them.
        /// </summary>
        public List<int> EntityKeys { get; set; }
        public EntityType SourceType { get; set; }
		public EntityType TargetType { get; set; }
        public List<string> ReturnFieldNames { get; set; }
		public PerspectiveType PerspectiveType { get; set; }
        public FilterGroup Filter { get; set; }
        public List<IOrderBy> OrderBys { get; set; }
        public PageInfo PageInfo { get; set; }

        public List<string> StatisticNames { get; set; }
        #endregion
    }
}
