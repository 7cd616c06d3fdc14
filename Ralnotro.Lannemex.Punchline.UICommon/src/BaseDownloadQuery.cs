/*
 * Empty abstract base shared by the download query types; it holds no state.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public abstract class BaseDownloadQuery
    {
        protected BaseDownloadQuery()
        {
        }
    }
}
