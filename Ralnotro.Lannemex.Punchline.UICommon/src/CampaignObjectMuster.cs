/*
 * Attaches campaign objects to the name-sorted, key-unique entity muster.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class CampaignObjectMuster: EntityObjectMuster
    {
        public void Attach(CampaignObject campaignObject)
        {
            AttachEntityObject(campaignObject);
        }
    }
}
