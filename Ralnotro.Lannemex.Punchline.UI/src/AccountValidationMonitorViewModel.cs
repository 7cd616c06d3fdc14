/*
 * Holds one AccountObject wrapping a new, empty Account entity. It is created in the constructor
 * and exposed both under its own type as AccountShadow and as the base-typed EntityObject.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class AccountValidationMonitorViewModel : SingleValidationMonitorViewModel
    {
        private AccountObject _accountShadow;

        public AccountValidationMonitorViewModel()
        {
            AccountObject obj2 = new AccountObject();
            obj2.Entity = new Account();
            this._accountShadow = obj2;
        }

        public AccountObject AccountShadow
        {
            get
            {
                return this._accountShadow;
            }
        }

        /// <summary>
        /// Returns the same instance as AccountShadow, so base-class callers and bindings work on
        /// one object.
        /// </summary>
        public override Ralnotro.Lannemex.Punchline.UICommon.BaseEntityObject EntityObject
        {
            get
            {
                return this._accountShadow;
            }
        }
    }
}
