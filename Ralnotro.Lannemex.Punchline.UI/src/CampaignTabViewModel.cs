/*
 * Handles the campaign tab's commands: new, single and multiple edit, delete, revoke, row
 * double-click and advanced edit. Each dialog command builds a CommonChildWindow with a view and a
 * view model, subscribes Confirmed and Canceled, and shows the window modally. On confirm it sets
 * DialogResult to close the window, then passes the affected objects to
 * OperationProgressWindowProvider with LoadDetailData as the callback. Revoke instead runs an
 * EntityRevokeManager directly and ties the tab's animation to that manager's query events.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 推广计划标签页：与推广组标签页相同，每次新建、编辑、删除、还原或高级编辑结束后经LoadDetailData重新加载。
    /// </summary>
    public class CampaignTabViewModel : EntityTabViewModel
    {
        public override EntityType EntityType
        {
            get { return EntityType.Campaign; }
        }

        #region 实体操作命令事件的执行

        /// <summary>
        /// 增
        /// </summary>
        public override void AddEntity()
        {
            EntityEditBaseView addView = EntityEditViewFactory.GetView(this.EntityType);
            // CommonChildWindow sizes itself to its content, so this fixed width of 500 sets the
            // dialog's width.
            addView.Width = 500d;
            var addWindow = new CommonChildWindow("新建");
            var addViewModel = new CampaignAddViewModel();
            addViewModel.Confirmed += (param0, param1) =>
            {
                // Setting DialogResult closes the modal add window first; only then is the new
                // campaign handed to the progress window.
                addWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.Campaign, ManagementAction.New, new List<BaseEntityObject>() { addViewModel.Campaign },
                    this.LoadDetailData);
            };
            addViewModel.Canceled += (param0, param1) => addWindow.DialogResult = false;
            // 账户键同时写入新推广计划和校验用的影子对象
            addViewModel.Campaign.CampaignEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;
            // The shadow is a separate entity, so it does not receive the key written on the line
            // above and needs its own assignment.
            addViewModel.CampaignValidationMonitorViewModel.CampaignShadow.CampaignEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;
            addView.DataContext = addViewModel;
            addWindow.Content = addView;
            addWindow.ShowDialog();
        }

        /// <summary>
        /// 通过双击选择编辑项
        /// </summary>
        protected override void EditOneEntitie(BaseEntityObject baseEntityObject)
        {
            EditSingleCampaign(baseEntityObject as CampaignObject);
        }

        /// <summary>
        /// 改
        /// </summary>
        protected override void EditEntities()
        {
            List<SelectableEntityObject> selectedEntityObjects = GetEffectiveSelectedEntityObjects();
            // A null or empty selection shows a message. One row opens the single editor. Two or
            // more rows open the collection editor.
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要编辑的推广计划!");
            }
            else if (selectedEntityObjects.Count == 1)
            {
                EditSingleCampaign(selectedEntityObjects[0].EntityObject as CampaignObject);
            }
            else
            {
                EditMultipleCampaigns(selectedEntityObjects.Select(p => p.EntityObject as CampaignObject).ToList());
            }
        }

        private void EditSingleCampaign(CampaignObject campaignObject)
        {
            EntityEditBaseView editView = EntityEditViewFactory.GetView(this.EntityType);
            editView.Width = 500d;
            var editWindow = new CommonChildWindow("编辑");
            var editViewModel = new CampaignEditViewModel();
            // Handlers are wired before Campaign is assigned and before ShowDialog, which blocks
            // until the window closes.
            editViewModel.Confirmed += (param0, param1) =>
            {
                editWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.Campaign, ManagementAction.Edit, new List<BaseEntityObject>() { editViewModel.Campaign },
                    this.LoadDetailData);
            };
            editViewModel.Canceled += (param0, param1) => editWindow.DialogResult = false;
            editViewModel.Campaign = campaignObject;
            editView.DataContext = editViewModel;
            editWindow.Content = editView;
            editWindow.ShowDialog();
        }

        private void EditMultipleCampaigns(List<CampaignObject> campaignObjects)
        {
            CampaignCollectionEditView editView = new CampaignCollectionEditView();
            editView.Width = 500d;
            var editWindow = new CommonChildWindow("编辑");
            var editViewModel = new CampaignCollectionEditViewModel();
            editViewModel.Notes = SetNoteByEditMultipleSelectedEntityObjects();
            editViewModel.Confirmed += (param0, param1) =>
            {
                editWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.Campaign, ManagementAction.Edit, editViewModel.CampaignObjectCollection,
                    this.LoadDetailData);
            };
            editViewModel.Canceled += (param0, param1) => editWindow.DialogResult = false;
            // The CampaignObject list is copied into a CampaignObjectCollection for the collection
            // view model. On confirm, that view model's collection is passed to the progress
            // window.
            CampaignObjectCollection campaignObjectCollection = new CampaignObjectCollection();
            foreach (var campaignObject in campaignObjects)
            {
                campaignObjectCollection.Add(campaignObject);
            }
            editViewModel.CampaignObjectCollection = campaignObjectCollection;
            editView.DataContext = editViewModel;
            editWindow.Content = editView;
            editWindow.ShowDialog();
        }

        /// <summary>
        /// 删
        /// </summary>
        protected override void DeleteEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要删除的推广计划!");
            }
            else
            {
                // No confirmation dialog is shown: every selected row's object, cast to
                // CampaignObject, goes straight to the progress window for deletion.
                OperationProgressWindowProvider.ShowWindow(EntityType.Campaign, ManagementAction.Delete, selectedEntityObjects.Select(p => p.EntityObject as CampaignObject).ToList(),
                    this.LoadDetailData);
            }
        }

        /// <summary>
        /// 还原
        /// </summary>
        protected override void RevokeEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要还原的推广计划!");
            }
            else
            {
                // A new manager is created on each call. Its PreQuery and QueryFinished events
                // start and stop the tab's animation, and OperationCompleted reloads the data.
                EntityRevokeManager manager = new EntityRevokeManager();
                manager.ProcessNotifier.PreQuery += (param0, param1) => base.BeginAnimation();
                manager.ProcessNotifier.QueryFinished += (param0, param1) => base.EndAnimation();
                manager.OperationCompleted += (param0, param1) => { this.LoadDetailData(); };
                // All handlers are attached before this call, so events the manager raises during
                // the operation are not missed.
                manager.OperateCampaigns(selectedEntityObjects.Select(p => p.EntityObject as CampaignObject).ToList());
            }
        }

        /// <summary>
        /// 双击数据行的事件处理
        /// </summary>
        protected override void OnDoubleClickRow(SelectableEntityObject selectableEntityObject)
        {
            // A null row, or a row whose object is not a CampaignObject, is ignored.
            CampaignObject campaignObject = selectableEntityObject == null ? null : selectableEntityObject.EntityObject as CampaignObject;
            if (campaignObject != null)
            {
                EditSingleCampaign(campaignObject);
            }
        }
        #endregion

        /// <summary>
        /// 高级编辑
        /// </summary>
        protected override void OnAdvancedEdit()
        {
            PropertyAdvancedEditView advancedView = new PropertyAdvancedEditView();
            var newWindow = new CommonChildWindow("高级编辑");
            var viewModel = new PropertyAdvancedEditViewModel();
            var advancedEditPropertyInfos = new System.Collections.ObjectModel.ObservableCollection<AdvancedEditPropertyInfo>();
            // The configured properties for the campaign type are copied into an observable
            // collection, which becomes the view model's TargetProperties.
            foreach (var item in AdvancedEditPropertyInfoConfigs.GetAdvancedEditPropertyInfos(this.EntityType))
            {
                advancedEditPropertyInfos.Add(item);
            }
            viewModel.TargetProperties = advancedEditPropertyInfos;
            viewModel.Confirmed += (param0, param1) =>
            {
                // The chosen value is applied to the underlying entities of the selected rows
                // before the window is closed.
                AdvancedEditCenter.AdvancedEdit(this.EntityType,
                    this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject.Entity).ToList(), viewModel.TargetProperty.FieldInfo, viewModel.AdvancedEditViewModel);

                newWindow.DialogResult = true;
                // Each selected entity is then marked Update and the chosen field's name is added
                // to its ChangedProperties, so the change record names that field.
                foreach (var selectedEntityObject in this.DataGridItemsSourceViewModel.SelectedEntityObjects)
                {
                    selectedEntityObject.EntityObject.Entity.ChangeInfo.OperationAction = OperationActionType.Update;
                    selectedEntityObject.EntityObject.Entity.ChangeInfo.ChangedProperties.Add(viewModel.TargetProperty.FieldInfo.FieldName);
                }

                // The progress window receives the entity objects of the same selection, not the
                // bare entities passed to AdvancedEdit.
                OperationProgressWindowProvider.ShowWindow(this.EntityType, ManagementAction.Edit, this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject).ToList(),
                    this.LoadDetailData);
            };
            viewModel.Canceled += (param0, param1) => newWindow.DialogResult = false;
            advancedView.DataContext = viewModel;
            newWindow.Content = advancedView;
            newWindow.ShowDialog();
        }
    }
}
