/*
 * Attaches account objects to the name-sorted, key-unique entity muster.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AccountObjectMuster: EntityObjectMuster
    {
         public void Attach(AccountObject accountObject)
        {
            AttachEntityObject(accountObject);
        }
    }
}
