/*
 * Progress view model for edits. It reports ManagementAction.Edit and creates an EntityEditManager
 * as its operation manager.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     修改进度
    /// </summary>
    public class EditProgressViewModel : OperationProgressViewModel
    {
        public override ManagementAction ManagementAction { get { return ManagementAction.Edit; } }

        protected override EntityOperationManager CreateEntityOperationManager()
        {
            return new EntityEditManager();
        }
    }
}
