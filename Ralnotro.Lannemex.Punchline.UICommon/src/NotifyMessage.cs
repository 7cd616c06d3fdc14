/*
 * Defines the messages passed through NotifyManager: a base message that carries its
 * NotifyMessageType, and a subclass for a change of the current account that adds the new account
 * key.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NotifyMessage : BaseModel
    {
        private NotifyMessageType notifyMessageType;
        public NotifyMessage()
        {
        }

        public NotifyMessage(NotifyMessageType notifyMessageType)
        {
            NotifyMessageType = notifyMessageType;
        }

        public NotifyMessageType NotifyMessageType
        {
            get { return notifyMessageType; }
            set { notifyMessageType = value; }
        }

    }

    public class CurrentAccountChangedNotifyMessage:NotifyMessage
    {
        private int _newAccountKey;

        public CurrentAccountChangedNotifyMessage(NotifyMessageType messageType)
            : base(messageType)
        {
            
        }

        /// <summary>
        /// Not set by the constructor; it stays 0 until the sender assigns it.
        /// </summary>
        public int NewAccountKey
        {
            get { return _newAccountKey; }
            set { _newAccountKey = value; }
        }
    }

}
