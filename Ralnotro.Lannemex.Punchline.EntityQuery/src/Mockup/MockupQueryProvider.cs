/*
 * Serves queries after a fixed two-second pause, handing each one to the agent that
 * QueryAgentFactory returns for the query's target type.
 */
using System.Threading;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.EntityQuery.Mockup
{
    public class MockupQueryProvider : IEntityQueryProvider
    {
        public IEntityResultSet Query(IEntityQuery query, CancellationToken cancelToken)
        {
            Thread.Sleep(2000);
            BaseQueryAgent queryAgent = QueryAgentFactory.GetQueryAgent(query.TargetType);
            return queryAgent.Query(query as EntityQuery);
        }
    }
}
