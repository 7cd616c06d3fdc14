/*
 * Sends every query implementing IEntityDistributeQuery, summary variants included, to a new
 * EntityDistributeQueryProvider and rejects all other queries.
 */
using System;
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    /// <summary>  实体级查询接口
    /// </summary>
    public class EntityQueryProvider : IEntityQueryProvider
    {
        /// <summary>
        /// 查询接口
        /// </summary>
        public IEntityResultSet Query(IEntityQuery query, CancellationToken cancelToken)
        {
            if (query is IEntityDistributeQuery)
            {
                // The distribute provider holds no fields, so a fresh instance per call carries no
                // state between queries.
                return new EntityDistributeQueryProvider().Query(query, cancelToken);
            }

            throw new NotSupportedException("Current only support Distribute Query");
        }
    }
}
