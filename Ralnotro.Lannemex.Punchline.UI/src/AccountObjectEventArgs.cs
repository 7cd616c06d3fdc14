/*
 * Event data that hands one AccountObject to event handlers through a read-write Account property.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountObjectEventArgs : EventArgs
    {
        private AccountObject account;

        public AccountObject Account
        {
            get
            {
                return account;
            }
            set
            {
                // Stores the value as given, with no null check, so handlers may receive null.
                account = value;
            }
        }
    }
}
