/*
 * Sends messages to the manager it was registered with; RegisterNotifyProvider sets NotifyManager,
 * and until then Notify does nothing.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NotifyProvider:INotifyProvider<NotifyMessage>
    {
        private INotifyManager<NotifyMessage> notifyManager;

        public void Notify(NotifyMessage message)
        {
            if (NotifyManager!=null)
            {
                NotifyManager.Nofity(message);
            }
        }

        public INotifyManager<NotifyMessage> NotifyManager
        {
            get { return notifyManager; }
            set { notifyManager = value; }
        }
    }
}
