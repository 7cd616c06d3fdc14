/*
 * Implemented by objects holding a settable reference to the account they belong to.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IParentAccount
    {
        AccountObject BelongedAccount { get; set; }
    }
}
