/*
 * Holds an INotifyManager of T and offers Notify for sending T messages.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface INotifyProvider<T>
    {
        INotifyManager<T> NotifyManager { get; set; }
        void Notify(T message);
    }
}
