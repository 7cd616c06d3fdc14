/*
 * Holds a paging window: a start position and an item count.
 */
namespace Ralnotro.Lannemex.Punchline.EntityQuery
{
    public class PageInfo
    {
        public int Start { get; set; }
        public int Count { get; set; }
    }
}
