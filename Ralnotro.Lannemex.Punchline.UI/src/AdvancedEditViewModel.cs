/*
 * Base view model whose AdvancedEditType tells the edit centers which operation to run.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class AdvancedEditViewModel:BaseViewModel
    {
        public abstract AdvancedEditType AdvancedEditType { get; }
    }
}
