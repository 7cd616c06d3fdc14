/*
 * Runs the ad-group tab's create, edit, bulk-edit, advanced-edit, delete and revoke commands.
 * Create and each edit open a modal CommonChildWindow whose view model raises Confirmed or
 * Canceled, and those handlers set the window's DialogResult. Confirmed handlers, and delete
 * directly, pass the affected objects with a ManagementAction to
 * OperationProgressWindowProvider.ShowWindow, with LoadDetailData as the callback so the grid
 * reloads. Revoke goes through EntityRevokeManager instead and uses the base class's animation
 * while its query runs. In each dialog method, the handlers and DataContext are set up before
 * ShowDialog is called.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupTabViewModel : EntityTabViewModel
    {
        /// <summary>
        /// Fixed to AdGroup; the view factory and the advanced-edit property lookup below are keyed
        /// on this value.
        /// </summary>
        public override EntityType EntityType
        {
            get { return EntityType.AdGroup; }
        }

        #region 实体操作命令事件的执行

        /// <summary>
        /// 增
        /// </summary>
        public override void AddEntity()
        {
            // The factory supplies the edit view for this entity type, and its width is then set
            // to 500.
            EntityEditBaseView addView = EntityEditViewFactory.GetView(this.EntityType);
            addView.Width = 500d;
            var addWindow = new CommonChildWindow("新建");
            //使用AdGroupAddViewModel而不是AdGroupEditViewModel因为需要对AdGroup实体进行校验
            var addViewModel = new AdGroupAddViewModel();
            // On confirm, the dialog is closed with true, then the single new AdGroup is submitted
            // as a New action, and the grid is reloaded afterwards through LoadDetailData.
            addViewModel.Confirmed += (param0, param1) =>
            {
                addWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.AdGroup, UICommon.ManagementAction.New, new List<BaseEntityObject>() { addViewModel.AdGroup },
                    this.LoadDetailData);
            };
            addViewModel.Canceled += (param0, param1) => addWindow.DialogResult = false;
            // Defaults are applied first, so the account and campaign keys written below are set
            // after them.
            NewEntityInitializer.InitAdGroup(addViewModel.AdGroup.AdGroupEntity);
            addViewModel.AdGroup.AdGroupEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;
            // The validation monitor's AdGroupShadow is given the same account key as the AdGroup
            // being created.
            addViewModel.AdGroupValidationMonitorViewModel.AdGroupShadow.AdGroupEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;
            // The parent campaign is preset from the current selection: a selected campaign gives
            // its own Key, and a selected ad group gives its BelongedCampaignKey, so the new group
            // becomes its sibling. With no selection, or any other type, the key is left as
            // InitAdGroup set it.
            if (this.CurrentEntityObject != null)
            {
                if (this.CurrentEntityObject is CampaignObject)
                {
                    CampaignObject campaignObject = this.CurrentEntityObject as CampaignObject;
                    addViewModel.AdGroup.AdGroupEntity.BelongedCampaignKey = campaignObject.Key;
                }
                else if (this.CurrentEntityObject is AdGroupObject)
                {
                    AdGroupObject adGroupObject = this.CurrentEntityObject as AdGroupObject;
                    addViewModel.AdGroup.AdGroupEntity.BelongedCampaignKey = adGroupObject.AdGroupEntity.BelongedCampaignKey;
                }
            }
            // The DataContext is assigned only after every preset above, so the view first binds
            // to the filled-in values.
            addView.DataContext = addViewModel;
            addWindow.Content = addView;
            addWindow.ShowDialog();
        }

        /// <summary>
        /// 通过双击选择编辑项
        /// </summary>
        protected override void EditOneEntitie(BaseEntityObject baseEntityObject)
        {
            // The double-click path reuses the same single-item dialog as the edit command.
            EditSingleAdGroup(baseEntityObject as AdGroupObject);
        }

        /// <summary>
        /// 改
        /// </summary>
        protected override void EditEntities()
        {
            // Selection count picks the path: zero (or null) shows a message, exactly one opens
            // the single editor, and more opens the bulk editor. For example, three selected rows
            // reach EditMultipleAdGroups as a list of three.
            List<SelectableEntityObject> selectedEntityObjects = GetEffectiveSelectedEntityObjects();
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要编辑的推广组!");
            }
            else if (selectedEntityObjects.Count == 1)
            {
                EditSingleAdGroup(selectedEntityObjects[0].EntityObject as AdGroupObject);
                return;
            }
            else
            {
                EditMultipleAdGroups(selectedEntityObjects.Select(p => p.EntityObject as AdGroupObject).ToList());
            }
        }

        /// <summary>
        /// 处理推广组编辑
        /// </summary>
        private void EditSingleAdGroup(AdGroupObject adGroupObject)
        {
            // The single editor uses AdGroupEditViewModel, unlike AddEntity, which uses
            // AdGroupAddViewModel for validation.
            EntityEditBaseView editView = EntityEditViewFactory.GetView(this.EntityType);
            editView.Width = 500d;
            var editWindow = new CommonChildWindow("编辑");
            var editViewModel = new AdGroupEditViewModel();
            editViewModel.Confirmed += (param0, param1) =>
            {
                editWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.AdGroup, UICommon.ManagementAction.Edit, new List<BaseEntityObject>() { editViewModel.AdGroup },
                    this.LoadDetailData);
            };
            editViewModel.Canceled += (param0, param1) => editWindow.DialogResult = false;
            // The AdGroup submitted by the Confirmed handler is read from editViewModel when
            // confirm fires, and is this assigned object.
            editViewModel.AdGroup = adGroupObject;
            editView.DataContext = editViewModel;
            editWindow.Content = editView;
            editWindow.ShowDialog();
        }

        private void EditMultipleAdGroups(List<AdGroupObject> adGroupObjects)
        {
            AdGroupCollectionEditView editView = new AdGroupCollectionEditView();
            editView.Width = 500d;
            var editWindow = new CommonChildWindow("编辑");
            var editViewModel = new AdGroupCollectionEditViewModel();
            // The bulk dialog's note text comes from the base class and describes the current
            // multiple selection.
            editViewModel.Notes = SetNoteByEditMultipleSelectedEntityObjects();
            editViewModel.Confirmed += (param0, param1) =>
            {
                editWindow.DialogResult = true;
                // The whole collection is submitted as one Edit operation, not as one call per ad
                // group.
                OperationProgressWindowProvider.ShowWindow(EntityType.AdGroup, UICommon.ManagementAction.Edit, editViewModel.AdGroupObjectCollection,
                    this.LoadDetailData);
            };
            editViewModel.Canceled += (param0, param1) => editWindow.DialogResult = false;
            // The selected objects are put into an AdGroupObjectCollection in selection order,
            // because that is the type the bulk view model exposes.
            AdGroupObjectCollection adGroupObjectCollection = new AdGroupObjectCollection();
            foreach (var adGroupObject in adGroupObjects)
            {
                adGroupObjectCollection.Add(adGroupObject);
            }
            editViewModel.AdGroupObjectCollection = adGroupObjectCollection;
            editView.DataContext = editViewModel;
            editWindow.Content = editView;
            editWindow.ShowDialog();
        }

        /// <summary>
        /// 删
        /// </summary>
        protected override void DeleteEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            // With nothing selected, only a message is shown. Otherwise, every selected row is
            // cast to AdGroupObject and submitted together as one Delete, with no further prompt
            // in this method.
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要删除的推广组!");
            }
            else
            {
                OperationProgressWindowProvider.ShowWindow(EntityType.AdGroup, UICommon.ManagementAction.Delete, selectedEntityObjects.Select(p => p.EntityObject as AdGroupObject).ToList(),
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
                MessageBox.Show("请选择要还原的推广组!");
            }
            else
            {
                // PreQuery starts the base loading animation, QueryFinished stops it, and
                // OperationCompleted reloads the grid. All three handlers are attached before
                // OperateAdGroups, so events it raises are observed.
                EntityRevokeManager manager = new EntityRevokeManager();
                manager.ProcessNotifier.PreQuery += (param0, param1) => 
                {
                    base.BeginAnimation();
                };
                manager.ProcessNotifier.QueryFinished += (param0, param1) =>
                {
                    base.EndAnimation();
                };
                manager.OperationCompleted += (param0, param1) => { this.LoadDetailData(); };
                manager.OperateAdGroups(selectedEntityObjects.Select(p => p.EntityObject as AdGroupObject).ToList());
            }
        }

        /// <summary>
        /// 双击数据行的事件处理
        /// </summary>
        protected override void OnDoubleClickRow(SelectableEntityObject selectableEntityObject)
        {
            // A null row, or a row whose object is not an AdGroupObject, is ignored, so no dialog
            // opens.
            AdGroupObject adGroupObject = selectableEntityObject == null ? null : selectableEntityObject.EntityObject as AdGroupObject;
            if (adGroupObject != null)
            {
                EditSingleAdGroup(adGroupObject);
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
            // The configured editable properties for ad groups are copied into an
            // ObservableCollection so the view can bind to them as choices.
            var info = AdvancedEditPropertyInfoConfigs.GetAdvancedEditPropertyInfos(this.EntityType);
            foreach (var item in info)
            {
                advancedEditPropertyInfos.Add(item);
            }
            viewModel.TargetProperties = advancedEditPropertyInfos;
            viewModel.Confirmed += (param0, param1) =>
            {
                // The chosen property edit is applied to the underlying Entity of each selected
                // row, using the selection as it stands when confirm fires.
                AdvancedEditCenter.AdvancedEdit(this.EntityType,// 这样做的目的是清除 SelectableEntity，因为SelectableEntity不是EntityBase
                    this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject.Entity).ToList(), viewModel.TargetProperty.FieldInfo, viewModel.AdvancedEditViewModel);

                newWindow.DialogResult = true;
                // Each edited entity is marked Update, and the chosen field's name is added to
                // ChangedProperties, recording which field this edit touched.
                foreach (var selectedEntityObject in this.DataGridItemsSourceViewModel.SelectedEntityObjects)
                {
                    selectedEntityObject.EntityObject.Entity.ChangeInfo.OperationAction = OperationActionType.Update;
                    selectedEntityObject.EntityObject.Entity.ChangeInfo.ChangedProperties.Add(viewModel.TargetProperty.FieldInfo.FieldName);
                }

                // The submission sends the wrapper objects from the same selection, with
                // LoadDetailData reloading the grid afterwards.
                OperationProgressWindowProvider.ShowWindow(this.EntityType, UICommon.ManagementAction.Edit, this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p=>p.EntityObject).ToList(),
                    this.LoadDetailData);
            };
            viewModel.Canceled += (param0, param1) => newWindow.DialogResult = false;
            advancedView.DataContext = viewModel;
            newWindow.Content = advancedView;
            newWindow.ShowDialog();
        }
    }

}
