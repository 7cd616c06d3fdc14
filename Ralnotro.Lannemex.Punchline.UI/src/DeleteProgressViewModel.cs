/*
 * Progress view model for deletions. It reports ManagementAction.Delete and creates an
 * EntityDeleteManager as its operation manager.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     删除进度
    /// </summary>
    public class DeleteProgressViewModel : OperationProgressViewModel
    {
        public override ManagementAction ManagementAction { get { return ManagementAction.Delete; } }

        protected override EntityOperationManager CreateEntityOperationManager()
        {
            return new EntityDeleteManager();
        }
    }
}
