/*
 * Attaches ad objects to the name-sorted, key-unique entity muster.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class AdObjectMuster: EntityObjectMuster
    {
        public void Attach(AdObject adObject)
        {
            AttachEntityObject(adObject);
        }
    }
}
