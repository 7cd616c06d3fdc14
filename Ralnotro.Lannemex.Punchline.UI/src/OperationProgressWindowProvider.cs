/*
 * Builds and shows a dialog that reports the progress of saving local changes or resolving entity
 * conflicts. Each display method follows the same order: it creates a child window and a 600 by
 * 400 progress view, then gets a view model. It wires the view model's Close event to set the
 * window's dialog result and its OperationCompleted event to the caller's callback. It then binds
 * the view model as the view's data context, starts the work with Progress, and only then shows
 * the window. The list-based conflict overload packs its single option and entities into a
 * dictionary and hands off to the dictionary-based overload.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Windows;
using System;
using Ralnotro.Lannemex.Punchline.EntityProvider;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     操作进度窗口提供程序类
    /// </summary>
    public static class OperationProgressWindowProvider
    {
        #region Methods

        /// <summary>
        ///     显示窗口
        /// </summary>
        /// <param name="entityType">实体类型</param>
        /// <param name="managementAction">管理动作</param>
        /// <param name="baseEntityObjects">基本实体对象</param>
        /// <param name="progressCompletedAction">进度条完成操作</param>
        public static void ShowWindow(EntityType entityType, ManagementAction managementAction, IEnumerable<BaseEntityObject> baseEntityObjects, Action progressCompletedAction)
        {
            // The same title is used for every action passed to this method, including Delete.
            var newWindow = new CommonChildWindow("保存本地修改");

            var operationProgressView = new OperationProgressView();
            operationProgressView.Height = 400;
            operationProgressView.Width = 600;

            // The result is used without a null check, so managementAction must be one of the four
            // actions the factory maps.
            var operationProgressViewModel = OperationProgressViewModelFactory.GetOperationProgressViewModel(managementAction);
            // Both event arguments are ignored; any Close raised by the view model ends the dialog
            // with a result of true.
            operationProgressViewModel.Close += (param0, param1) =>
                                                    {
                                                        newWindow.DialogResult = true;
                                                    };
            // The completion callback is optional: when progressCompletedAction is null,
            // completion is still signalled but nothing else runs.
            operationProgressViewModel.OperationCompleted += (param0, param1) =>
                                                                 {
                                                                     if (progressCompletedAction != null)
                                                                     {
                                                                         progressCompletedAction();
                                                                     }
                                                                 };
            // The data context and both handlers are attached before Progress is called, so any
            // events the view model raises while it starts its work already reach the window and
            // the caller.
            operationProgressView.DataContext = operationProgressViewModel;
            operationProgressViewModel.Progress(entityType, baseEntityObjects);
            newWindow.Content = operationProgressView;
            // The window is shown last, after the view model has been given its entities and
            // started.
            newWindow.ShowDialog();
        }

        /// <summary>
        ///     显示冲突解决窗口
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="conflictDic"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <param name="progressCompletedAction"></param>
        public static void ShowConflictResolveWindow(EntityType entityType
            , Dictionary<ConflictResolveOption, List<BaseEntityObject>> conflictDic, ConflictResolveScopeOption conflictResolveScopeOption, Action progressCompletedAction)
        {
            var newWindow = new CommonChildWindow("解决冲突");

            var operationProgressView = new OperationProgressView();
            operationProgressView.Height = 400;
            operationProgressView.Width = 600;

            // This view model is created directly rather than through the factory, because the
            // dictionary-and-scope overload of Progress is called on the concrete type.
            var operationProgressViewModel = new ConflictResolveProgressViewModel();
            operationProgressViewModel.Close += (param0, param1) =>
                                                    {
                                                        newWindow.DialogResult = true;
                                                    };
            operationProgressViewModel.OperationCompleted += (param0, param1) =>
                                                                 {
                                                                     if (progressCompletedAction != null)
                                                                     {
                                                                         progressCompletedAction();
                                                                     }
                                                                 };
            operationProgressView.DataContext = operationProgressViewModel;
            // Each dictionary key is a resolve option, and its value is the list of entities to
            // resolve with that option; the scope option is passed on unchanged.
            operationProgressViewModel.Progress(entityType, conflictDic, conflictResolveScopeOption);
            newWindow.Content = operationProgressView;
            newWindow.ShowDialog();
        }

        /// <summary>
        ///     显示冲突解决窗口
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="entities"></param>
        /// <param name="option"></param>
        /// <param name="conflictResolveScopeOption"></param>
        /// <param name="progressCompletedAction"></param>
        public static void ShowConflictResolveWindow(EntityType entityType
            , IEnumerable<BaseEntityObject> entities, ConflictResolveOption option, ConflictResolveScopeOption conflictResolveScopeOption, Action progressCompletedAction)
        {
            // For example, option A with three entities becomes a dictionary with one key, A,
            // mapped to a list of those three entities.
            var conflictDic = new Dictionary<ConflictResolveOption, List<BaseEntityObject>>();
            // ToList enumerates the sequence once, here, before any window exists; a null entities
            // argument throws at this point.
            conflictDic[option] = entities.ToList();
            // Delegating keeps the window setup for both conflict overloads in a single place.
            ShowConflictResolveWindow(entityType, conflictDic, conflictResolveScopeOption, progressCompletedAction);
        }

        #endregion Methods
    }
}
