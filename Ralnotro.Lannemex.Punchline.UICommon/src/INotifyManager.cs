/*
 * Receives notification messages of type T through its Nofity method.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface INotifyManager<T>
    {
        void Nofity(T message);
    }
}
