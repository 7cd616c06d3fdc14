/*
 * Base for mock agents, each of which answers a query for one entity kind.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public abstract class BaseQueryAgent
    {
        public abstract IEntityResultSet Query(EntityQuery query);
    }
}
