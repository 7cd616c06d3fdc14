/*
 * Attaches ad group objects to the name-sorted, key-unique entity muster.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdGroupObjectMuster: EntityObjectMuster
    {
        public void Attach(AdGroupObject adGroupObject)
        {
            AttachEntityObject(adGroupObject);
        }
    }
}
