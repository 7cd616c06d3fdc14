/*
 * Runs the ad tab's actions: creating an ad, editing one or several, deleting, reverting, and
 * bulk-setting one property across the selected rows. Each dialog path builds a view model, wires
 * its Confirmed and Canceled events to set DialogResult on a modal CommonChildWindow, makes the
 * view model the view's DataContext, and shows the window. On confirmation the affected objects go
 * to OperationProgressWindowProvider with LoadDetailData as the callback, so the grid reloads
 * afterwards. Delete goes straight to that provider without a dialog, and revert runs through an
 * EntityRevokeManager whose events drive the busy animation and the reload.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.Common;
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;
    using Ralnotro.Lannemex.Punchline.UIControls;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Ad-specific tab; the base class decides when these overrides run and supplies the current
    /// selection and context.
    /// </summary>
    public class AdTabViewModel : EntityTabViewModel
    {
        /// <summary>
        /// Used as the key for the edit-view factory, the advanced-edit property configs and the
        /// progress window.
        /// </summary>
        public override EntityType EntityType
        {
            get
            {
                return EntityType.Ad;
            }
        }

        /// <summary>
        /// Opens a dialog for a new ad that is prefilled from the current account and from
        /// whichever campaign or ad group is currently selected.
        /// </summary>
        public override void AddEntity()
        {
            EntityEditBaseView editView;
            EntityEditBaseViewModel viewModel;
            CommonChildWindow newWindow = new CommonChildWindow("新建");

            editView = EntityEditViewFactory.GetView(this.EntityType);
            viewModel = new AdAddViewModel();
            // Setting DialogResult closes the modal window first; the new ad is then submitted as
            // a one-element list with the New action.
            viewModel.Confirmed += (o, e) =>
                {
                    newWindow.DialogResult = true;
                    OperationProgressWindowProvider.ShowWindow(EntityType.Ad, ManagementAction.New, new List<BaseEntityObject> { (viewModel as AdAddViewModel).Ad }, LoadDetailData);
                };
            viewModel.Canceled += (o, e) => newWindow.DialogResult = false;

            // Defaults are applied before the keys below, and the account key goes to both the ad
            // and the validation shadow so both point at the current account.
            NewEntityInitializer.InitAd((viewModel as AdAddViewModel).Ad.AdEntity);
            (viewModel as AdAddViewModel).Ad.AdEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;
            (viewModel as AdAddViewModel).AdValidationMonitorViewModel.AdShadow.AdEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;

            // A campaign presets only the campaign key; an ad group presets both keys, taking the
            // campaign from the ad group's own entity; null or any other type presets neither.
            if (this.CurrentEntityObject != null)
            {
                if (this.CurrentEntityObject is CampaignObject)
                {
                    CampaignObject campaign = this.CurrentEntityObject as CampaignObject;
                    (viewModel as AdAddViewModel).Ad.AdEntity.BelongedCampaignKey = campaign.Key;
                }
                else if (this.CurrentEntityObject is AdGroupObject)
                {
                    AdGroupObject adgroup = this.CurrentEntityObject as AdGroupObject;
                    (viewModel as AdAddViewModel).Ad.AdEntity.BelongedCampaignKey = adgroup.AdGroupEntity.BelongedCampaignKey;
                    (viewModel as AdAddViewModel).Ad.AdEntity.BelongedAdGroupKey = adgroup.AdGroupEntity.Key;
                }
            }

            // Everything is wired before ShowDialog, because ShowDialog blocks until the user
            // confirms or cancels.
            editView.DataContext = viewModel;
            newWindow.Content = editView;
            newWindow.ShowDialog();
        }

        /// <summary>
        /// A non-AdObject becomes null through the "as" cast before it reaches EditSingleAd.
        /// </summary>
        protected override void EditOneEntitie(BaseEntityObject baseEntityObject)
        {
            this.EditSingleAd(baseEntityObject as AdObject);
        }

        /// <summary>
        /// Branches on the selection count: zero shows a message, one opens the single-ad dialog,
        /// and two or more open the collection dialog.
        /// </summary>
        protected override void EditEntities()
        {
            List<SelectableEntityObject> selectedEntityObjects = this.GetEffectiveSelectedEntityObjects();
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要编辑的创意!");
                return;
            }
            else
            {
                if (selectedEntityObjects.Count == 1)
                {
                    EditSingleAd(selectedEntityObjects[0].EntityObject as AdObject);
                }
                else
                {
                    EditMultipleAds(selectedEntityObjects.Select(p => p.EntityObject as AdObject).ToList());
                }
            }
        }

        /// <summary>
        /// Edits the given AdObject itself, not a copy made here, and the Confirmed handler submits
        /// that same object with the Edit action.
        /// </summary>
        private void EditSingleAd(AdObject adObject)
        {
            EntityEditBaseView editView;
            EntityEditBaseViewModel viewModel;
            CommonChildWindow newWindow = new CommonChildWindow("编辑");
            editView = EntityEditViewFactory.GetView(this.EntityType);

            viewModel = new AdEditViewModel();
            viewModel.Confirmed += (o, e) =>
                {
                    newWindow.DialogResult = true;
                    OperationProgressWindowProvider.ShowWindow(EntityType.Ad, ManagementAction.Edit, new List<BaseEntityObject> { (viewModel as AdEditViewModel).Ad }, LoadDetailData);
                };
            viewModel.Canceled += (o, e) => newWindow.DialogResult = false;

            (viewModel as AdEditViewModel).Ad = adObject;
            (viewModel as AdEditViewModel).AdValidationMonitorViewModel.AdShadow.AdEntity.BelongedAccountKey = adObject.AdEntity.BelongedAccountKey; 

            editView.DataContext = viewModel;
            newWindow.Content = editView;
            newWindow.ShowDialog();
        }

        /// <summary>
        /// Builds a collection editor for several ads at once and submits the whole collection on
        /// confirmation.
        /// </summary>
        private void EditMultipleAds(List<AdObject> adObjects)
        {
            CommonChildWindow newWindow = new CommonChildWindow("编辑");
            AdCollectionEditView editView = new AdCollectionEditView();
            editView.Width = 500;
            MultipleEntityOperateBaseViewModel viewModel;

            viewModel = new AdCollectionEditViewModel();
            // The note text is built from the current selection by the base class.
            viewModel.Notes = SetNoteByEditMultipleSelectedEntityObjects();
            viewModel.Confirmed += (o, e) =>
            {
                newWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.Ad, ManagementAction.Edit, (viewModel as AdCollectionEditViewModel).AdObjectCollection, LoadDetailData);
            };
            viewModel.Canceled += (o, e) => newWindow.DialogResult = false;

            // This collection is what the Confirmed handler later passes to the progress window.
            AdObjectCollection adCollection = new AdObjectCollection();
            foreach (AdObject ad in adObjects)
            {
                adCollection.Add(ad);
            }

            (viewModel as AdCollectionEditViewModel).AdObjectCollection = adCollection;
            // The shadow's account key comes from the first ad only; with an empty list it is left
            // unset.
            AdObject adObjectTmp = adObjects == null ? null : adObjects.FirstOrDefault();
            if (adObjectTmp != null)
            {
                (viewModel as AdCollectionEditViewModel).AdCollectionValidationMonitorViewModel.AdsShadow.BelongedAccountKey = adObjectTmp.AdEntity.BelongedAccountKey;
            }
            editView.DataContext = viewModel;
            newWindow.Content = editView;
            newWindow.ShowDialog();
        }

        /// <summary>
        /// Deletes without a confirmation dialog of its own, passing every selected row cast to
        /// AdObject.
        /// </summary>
        protected override void DeleteEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要删除的创意!");
                return;
            }

            OperationProgressWindowProvider.ShowWindow(EntityType.Ad, ManagementAction.Delete, selectedEntityObjects.Select(p => p.EntityObject as AdObject).ToList(), LoadDetailData);
        }

        /// <summary>
        /// Reverts the selected ads through EntityRevokeManager instead of the progress window.
        /// </summary>
        protected override void RevokeEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要还原的创意!");
                return;
            }

            EntityRevokeManager revokeManager = new EntityRevokeManager();
            // These handlers are attached before OperateAds so that events raised during the
            // operation start and stop the busy animation and reload the grid afterwards.
            revokeManager.ProcessNotifier.PreQuery += (o, e) => this.BeginAnimation();
            revokeManager.ProcessNotifier.QueryFinished += (o, e) => this.EndAnimation();
            revokeManager.OperationCompleted += (o, e) => this.LoadDetailData();
            revokeManager.OperateAds(selectedEntityObjects.Select(p => p.EntityObject as AdObject).ToList());
        }

        /// <summary>
        /// Ignores a null row or a row that does not hold an AdObject.
        /// </summary>
        protected override void OnDoubleClickRow(SelectableEntityObject selectableEntityObject)
        {
            AdObject adObject = selectableEntityObject == null ? null : selectableEntityObject.EntityObject as AdObject;
            if (adObject != null)
            {
                this.EditSingleAd(adObject);
            }
        }

        /// <summary>
        /// Lets the user pick one configured property and apply a single change to it across every
        /// selected row.
        /// </summary>
        protected override void OnAdvancedEdit()
        {
            CommonChildWindow newWindow = new CommonChildWindow("高级编辑");
            PropertyAdvancedEditView editView = new PropertyAdvancedEditView();
            PropertyAdvancedEditViewModel viewModel;

            viewModel = new PropertyAdvancedEditViewModel();
            // The read-only config list is copied into an observable collection for binding.
            ObservableCollection<AdvancedEditPropertyInfo> advancedEditPropertyInfos = new ObservableCollection<AdvancedEditPropertyInfo>();
            ReadOnlyCollection<AdvancedEditPropertyInfo> advancedEditPropertyInfoSource = AdvancedEditPropertyInfoConfigs.GetAdvancedEditPropertyInfos(this.EntityType);
            foreach (var ai in advancedEditPropertyInfoSource)
            {
                advancedEditPropertyInfos.Add(ai);
            }

            viewModel.TargetProperties = advancedEditPropertyInfos;

            viewModel.Confirmed += (o, e) =>
            {
                // The change is applied to the raw entities of every selected row, and the dialog
                // closes before the submission below.
                AdvancedEditCenter.AdvancedEdit(this.EntityType, this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject.Entity).ToList(), viewModel.TargetProperty.FieldInfo, viewModel.AdvancedEditViewModel);
                newWindow.DialogResult = true;

                // Each entity is marked as an update, and the edited field name is added to its
                // ChangedProperties, so the submitted change records which field was altered.
                foreach (var so in this.DataGridItemsSourceViewModel.SelectedEntityObjects)
                {
                    so.EntityObject.Entity.ChangeInfo.OperationAction = OperationActionType.Update;
                    so.EntityObject.Entity.ChangeInfo.ChangedProperties.Add(viewModel.TargetProperty.FieldInfo.FieldName);
                }

                // Submits the same selected rows with the Edit action and reloads the grid when
                // the operation finishes.
                OperationProgressWindowProvider.ShowWindow(this.EntityType, ManagementAction.Edit, this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject).ToList(), this.LoadDetailData);
            };
            viewModel.Canceled += (o, e) => newWindow.DialogResult = false;

            editView.DataContext = viewModel;
            newWindow.Content = editView;
            newWindow.ShowDialog();
        }
    }
}
