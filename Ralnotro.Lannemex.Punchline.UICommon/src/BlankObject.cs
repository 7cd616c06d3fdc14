/*
 * Entity wrapper that adds nothing to the base entity object.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class BlankObject:BaseEntityObject
    {

    }
}
