/*
 * Holds the shadow account collection used for validation. It is created with the instance and
 * never reassigned here. Both AccountsShadow and EntityObjectCollection return it, so both reach
 * the same object.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountCollectionValidationMonitorViewModel : CollectionValidationMonitorViewModel
    {
        AccountObjectCollection _accountsShadow = new AccountObjectCollection();
        
        /// <summary>
        /// Gets the accounts shadow.
        /// </summary>
        /// <value>The accounts shadow.</value>
        public AccountObjectCollection AccountsShadow
        {
            get { return _accountsShadow; }
        }

        public override EntityObjectCollection EntityObjectCollection
        {
            get { return _accountsShadow; }
        }
    }
}
