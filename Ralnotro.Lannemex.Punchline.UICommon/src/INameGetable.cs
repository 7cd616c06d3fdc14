/*
 * Returns an object looked up by the given name string.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface INameGetable
    {
        object GetName(string name);
    }
}
