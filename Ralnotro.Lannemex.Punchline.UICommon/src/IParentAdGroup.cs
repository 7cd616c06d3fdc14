/*
 * Implemented by objects holding a settable reference to the ad group they belong to.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IParentAdGroup
    {
        AdGroupObject BelongedAdGroup{ get; set; }
    }
}
