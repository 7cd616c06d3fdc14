/*
 * BeginDefer returns a DeferObject; EndDefer is the matching call that ends the deferral.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IDeferable
    {
        DeferObject BeginDefer();

        void EndDefer();
    }
}
