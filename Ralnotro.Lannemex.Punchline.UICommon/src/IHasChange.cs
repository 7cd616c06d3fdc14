/*
 * Pairs an EntityBase with a settable flag saying whether its children have changes.
 */
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IHasChange
    {
        EntityBase Entity { get; set; }

        bool HasChildrenChanges { get; set; }
    }
}
