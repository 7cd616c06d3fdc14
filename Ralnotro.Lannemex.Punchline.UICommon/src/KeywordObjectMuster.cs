/*
 * Attaches keyword objects to the name-sorted, key-unique entity muster.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class KeywordObjectMuster: EntityObjectMuster
    {
        public void Attach(KeywordObject keywordObject)
        {
            AttachEntityObject(keywordObject);
        }
    }
}
