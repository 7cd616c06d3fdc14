/*
 * Builds a cache key string by serializing the query together with an account key. Two requests
 * share a cached result only when both serialize to the same string.
 */
using Ralnotro.Lannemex.Punchline.EntityQuery;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class DistributeQueryResultCacheKey : IQueryResultCacheKeyGenerator
    {
        public EntityDistributeQuery Query { get; set; }

        public int AccountKey { get; set; }

        public string GetSerializedResultCacheKey()
        {
            return SerializationUtility.SerializeObject(this, typeof(DistributeQueryResultCacheKey));
        }
    }
}
