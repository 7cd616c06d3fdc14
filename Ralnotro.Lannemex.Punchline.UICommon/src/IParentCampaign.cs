/*
 * Implemented by objects holding a settable reference to the campaign they belong to.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IParentCampaign
    {
        CampaignObject BelongedCampaign { get; set; }
    }
}
