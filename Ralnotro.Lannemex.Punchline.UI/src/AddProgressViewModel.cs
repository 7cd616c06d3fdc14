/*
 * Progress view model for creating entities: it reports New and supplies an EntityAddManager to
 * carry out the operation.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     新建进度
    /// </summary>
    public class AddProgressViewModel : OperationProgressViewModel
    {
        public override ManagementAction ManagementAction { get { return ManagementAction.New; } }

        protected override EntityOperationManager CreateEntityOperationManager()
        {
            return new EntityAddManager();
        }
    }
}
