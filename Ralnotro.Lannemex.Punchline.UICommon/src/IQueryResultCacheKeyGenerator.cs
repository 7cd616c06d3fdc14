/*
 * Produces a string key under which a serialized query result is cached.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IQueryResultCacheKeyGenerator
    {
        string GetSerializedResultCacheKey();
    }
}
