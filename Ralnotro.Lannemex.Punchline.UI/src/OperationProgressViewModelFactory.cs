/*
 * Maps a management action to a newly created progress view model of the matching kind, so each
 * call gets its own object and no state is shared between windows. Only New, Edit, Delete and
 * ResolveConflict are mapped; any other value yields null.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using System.Diagnostics;


namespace Ralnotro.Lannemex.Punchline.UI
{

    /// <summary>
    ///     操作进度视图模型工厂类
    /// </summary>
    public static class OperationProgressViewModelFactory
    {
        #region Methods

        /// <summary>
        ///     获取操作进度视图模型
        /// </summary>
        /// <param name="managementAction">管理动作</param>
        /// <returns>操作进度视图模型</returns>
        public static OperationProgressViewModel GetOperationProgressViewModel(ManagementAction managementAction)
        {
            // Each case builds a fresh instance typed as the common base, so callers can wire
            // events and call Progress without knowing the concrete class.
            switch (managementAction)
            {
                case ManagementAction.New:
                    return new AddProgressViewModel();
                case ManagementAction.Edit:
                    return new EditProgressViewModel();
                case ManagementAction.Delete:
                    return new DeleteProgressViewModel();
                case ManagementAction.ResolveConflict:
                    return new ConflictResolveProgressViewModel();
                // For an unmapped action the message is written only in debug builds, and the
                // caller receives null.
                default:
                    Debug.WriteLine("未处理的类型!");
                    return null;
            }
        }

        #endregion Methods

    }

}
