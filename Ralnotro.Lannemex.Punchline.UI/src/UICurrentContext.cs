/*
 * Holds one static, process-wide entity object slot, readable and writable anywhere.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class UICurrentContext
    {
        public static BaseEntityObject SelectedEntityObjectBeforeAccountClear { get; set; }
    }
}
