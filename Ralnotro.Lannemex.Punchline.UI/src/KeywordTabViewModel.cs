/*
 * Keyword tab view model that turns the base tab's add, edit, delete, restore, double-click and
 * advanced-edit actions into keyword dialogs and batch operations. Each dialog flow builds a view
 * and a view model. It wires Confirmed to close the CommonChildWindow with DialogResult true and
 * pass the entities to OperationProgressWindowProvider, with LoadDetailData as the callback. It
 * wires Canceled to close with false, then shows the window with ShowDialog. Restore uses an
 * EntityRevokeManager instead, whose notifier events start and stop the busy animation.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class KeywordTabViewModel : EntityTabViewModel
    {
        /// <summary>
        /// Chooses the edit view the factory returns and the advanced-edit properties that are
        /// offered.
        /// </summary>
        public override EntityType EntityType
        {
            get
            {
                return EntityType.Keyword;
            }
        }

        /// <summary>
        /// Opens a new-keyword dialog 500 wide. It is prefilled with defaults and the current
        /// account, plus the owning keys when the tab's current entity is a campaign or an ad
        /// group.
        /// </summary>
        public override void AddEntity()
        {
            //复用Editview
            EntityEditBaseView editView = EntityEditViewFactory.GetView(EntityType);
            editView.Width = 500;
            CommonChildWindow newWindow = new CommonChildWindow("新建");

            var viewModel = new KeywordAddViewModel();

            // The dialog is closed first, then the single new keyword is submitted as a New
            // action.
            viewModel.Confirmed += (param0, param1) =>
            {
                newWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.Keyword, ManagementAction.New, new List<BaseEntityObject> { viewModel.Keyword }, LoadDetailData);
            };

            viewModel.Canceled += (param0, param1) =>
            {
                newWindow.DialogResult = false;

            };

            // Defaults are applied before the key assignments below, so any keys the initializer
            // sets are overwritten by them.
            NewEntityInitializer.InitKeyword(viewModel.Keyword.KeywordEntity);

            viewModel.Keyword.KeywordEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;

            // The validation monitor holds its own shadow keyword, so the account key must also be
            // set there.
            viewModel.KeywordValidationMonitorViewModel.KeywordShadow.KeywordEntity.BelongedAccountKey = CurrentContext.CurrentAccount.AccountEntity.Key;



            // With no current entity, or one of another type, the keyword gets only the account
            // key. For an ad group, the ad group supplies both keys: its own Key and its
            // BelongedCampaignKey.
            if (this.CurrentEntityObject != null)
            {
                if (this.CurrentEntityObject is CampaignObject)
                {
                    CampaignObject campaignObject = this.CurrentEntityObject as CampaignObject;
                    viewModel.Keyword.KeywordEntity.BelongedCampaignKey = campaignObject.Key;
                }
                else if (this.CurrentEntityObject is AdGroupObject)
                {
                    AdGroupObject adGroupObject = this.CurrentEntityObject as AdGroupObject;
                    viewModel.Keyword.KeywordEntity.BelongedCampaignKey = adGroupObject.AdGroupEntity.BelongedCampaignKey;
                    viewModel.Keyword.KeywordEntity.BelongedAdGroupKey = adGroupObject.AdGroupEntity.Key;

                }
            }




            // ShowDialog comes last, after the handlers and DataContext are in place.
            editView.DataContext = viewModel;
            newWindow.Content = editView;
            newWindow.ShowDialog();
        }


        /// <summary>
        /// Base-class hook for editing one object. It opens the same dialog as a single selection.
        /// </summary>
        protected override void EditOneEntitie(BaseEntityObject baseEntityObject)
        {
            EditSingleKeyword(baseEntityObject as KeywordObject);
        }

        protected override void EditEntities()
        {
            // Branches on the selection count. None shows a prompt, one opens the single-keyword
            // dialog, and two or more open the collection dialog. For example, three selected rows
            // give a three-item list for EditMultipleKeywords.
            var selectedItems = this.GetEffectiveSelectedEntityObjects();

            if (selectedItems == null || selectedItems.Count == 0)
            {
                MessageBox.Show("请选择要编辑的关键词!");
            }
            else if (selectedItems.Count == 1)
            {
                EditSingleKeyword(selectedItems[0].EntityObject as KeywordObject);
            }
            else
            {
                EditMultipleKeywords(selectedItems.Select(p => p.EntityObject as KeywordObject).ToList());
            }
        }

        /// <summary>
        /// Reuses the factory's edit view, as AddEntity does, but with an edit view model. The
        /// validation shadow takes the edited keyword's own account key rather than the current
        /// account's.
        /// </summary>
        private void EditSingleKeyword(KeywordObject keywordObject)
        {
            EntityEditBaseView editView = EntityEditViewFactory.GetView(EntityType);
            editView.Width = 500;
            CommonChildWindow newWindow = new CommonChildWindow("编辑");

            var viewModel = new KeywordEditViewModel();

            viewModel.Confirmed += (param0, param1) =>
            {
                newWindow.DialogResult = true;
                // Submits the view model's Keyword as an Edit action.
                OperationProgressWindowProvider.ShowWindow(EntityType.Keyword, ManagementAction.Edit, new List<BaseEntityObject> { viewModel.Keyword }, LoadDetailData);
            };

            viewModel.Canceled += (param0, param1) =>
            {
                newWindow.DialogResult = false;
            };

            viewModel.Keyword = keywordObject;

            viewModel.KeywordValidationMonitorViewModel.KeywordShadow.KeywordEntity.BelongedAccountKey = keywordObject.KeywordEntity.BelongedAccountKey;

            editView.DataContext = viewModel;
            newWindow.Content = editView;
            newWindow.ShowDialog();
        }

        /// <summary>
        /// Edits several keywords in one dialog, and the result is submitted as a single Edit batch
        /// of the whole collection.
        /// </summary>
        private void EditMultipleKeywords(List<KeywordObject> keywordObjects)
        {
            KeywordCollectionEditView editView = new KeywordCollectionEditView();
            editView.Width = 500;
            CommonChildWindow newWindow = new CommonChildWindow("编辑");

            var viewModel = new KeywordCollectionEditViewModel();

            // The base class builds the note text from the current multi-selection.
            viewModel.Notes = SetNoteByEditMultipleSelectedEntityObjects();

            viewModel.Confirmed += (param0, param1) =>
            {
                newWindow.DialogResult = true;
                OperationProgressWindowProvider.ShowWindow(EntityType.Keyword, ManagementAction.Edit, viewModel.KeywordObjectCollection, LoadDetailData);
            };

            viewModel.Canceled += (param0, param1) =>
            {
                newWindow.DialogResult = false;
            };

            // Copies the list, in selection order, into the KeywordObjectCollection type the
            // collection view model takes.
            KeywordObjectCollection keywordObjectCollection = new KeywordObjectCollection();

            foreach (var item in keywordObjects)
            {
                keywordObjectCollection.Add(item);
            }

            viewModel.KeywordObjectCollection = keywordObjectCollection;


            // Only the first keyword's account key goes to the validation shadow. With an empty
            // list it is left unset.
            KeywordObject firstKeywordObject = keywordObjects == null ? null : keywordObjects.FirstOrDefault();

            if (firstKeywordObject != null)
            {
                viewModel.KeywordCollectionValidationMonitorViewModel.KeywordsShadow.BelongedAccountKey = firstKeywordObject.KeywordEntity.BelongedAccountKey;
            }

            editView.DataContext = viewModel;
            newWindow.Content = editView;
            newWindow.ShowDialog();
        }


        /// <summary>
        /// Deletion opens no dialog. The selection goes straight to the progress window as a Delete
        /// action.
        /// </summary>
        protected override void DeleteEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要删除的关键词!");
                return;
            }

            OperationProgressWindowProvider.ShowWindow(
                EntityType.Keyword,
                ManagementAction.Delete,
                selectedEntityObjects.Select(p => p.EntityObject as KeywordObject).ToList(),
                this.LoadDetailData);
        }

        /// <summary>
        /// Restore runs through EntityRevokeManager rather than the progress window.
        /// </summary>
        protected override void RevokeEntities(List<SelectableEntityObject> selectedEntityObjects)
        {
            if (selectedEntityObjects == null || selectedEntityObjects.Count == 0)
            {
                MessageBox.Show("请选择要还原的关键词!");
                return;
            }

            var entityRevokeManager = new EntityRevokeManager();

            // Handlers are attached before OperateKeywords. PreQuery starts the animation,
            // QueryFinished stops it, and OperationCompleted reloads the detail data.
            entityRevokeManager.ProcessNotifier.PreQuery += (param0, param1) => this.BeginAnimation();

            entityRevokeManager.ProcessNotifier.QueryFinished += (param0, param1) => this.EndAnimation();

            entityRevokeManager.OperationCompleted += (param0, param1) => this.LoadDetailData();

            entityRevokeManager.OperateKeywords(selectedEntityObjects.Select(p => p.EntityObject as KeywordObject).ToList());
        }

        /// <summary>
        /// A null row, or a row that does not hold a keyword, does nothing.
        /// </summary>
        protected override void OnDoubleClickRow(SelectableEntityObject selectableEntityObject)
        {
            var keywordObject = selectableEntityObject == null
                ? null
                : selectableEntityObject.EntityObject as KeywordObject;

            if (keywordObject != null)
            {
                this.EditSingleKeyword(keywordObject);
            }
        }

        /// <summary>
        /// Lets the user pick one configured keyword property and apply one value to every selected
        /// entity at once.
        /// </summary>
        protected override void OnAdvancedEdit()
        {
            PropertyAdvancedEditView view = new PropertyAdvancedEditView();

            CommonChildWindow window = new CommonChildWindow("高级编辑");

            PropertyAdvancedEditViewModel viewModel = new PropertyAdvancedEditViewModel();

            var advancedEditPropertyInfos =
                new ObservableCollection<AdvancedEditPropertyInfo>();

            // Copied into an ObservableCollection for the view model's TargetProperties.
            var currectAdvancedEditPropertyInfos = AdvancedEditPropertyInfoConfigs.GetAdvancedEditPropertyInfos(this.EntityType);

            foreach (var advancedEditPropertyInfo in currectAdvancedEditPropertyInfos)
            {
                advancedEditPropertyInfos.Add(advancedEditPropertyInfo);
            }

            viewModel.TargetProperties = advancedEditPropertyInfos;

            viewModel.Confirmed += (param0, param1) =>
            {
                // Order matters here. The new value is first written to the raw entities, then
                // each one is marked Update with the field name added to ChangedProperties. Only
                // then are the objects submitted, so the change marks are in place before
                // submission.
                AdvancedEditCenter.AdvancedEdit(this.EntityType,
                    this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject.Entity).ToList(),
                    viewModel.TargetProperty.FieldInfo,
                    viewModel.AdvancedEditViewModel);

                window.DialogResult = true;

                // The same base-class selection is used for writing, marking and submitting, so
                // all three steps act on the same entities.
                foreach (var selectableEntityObject in this.DataGridItemsSourceViewModel.SelectedEntityObjects)
                {
                    selectableEntityObject.EntityObject.Entity.ChangeInfo.OperationAction = OperationActionType.Update;
                    selectableEntityObject.EntityObject.Entity.ChangeInfo.ChangedProperties.Add(
                        viewModel.TargetProperty.FieldInfo.FieldName);
                }

                OperationProgressWindowProvider.ShowWindow(
                    this.EntityType,
                    ManagementAction.Edit,
                    this.DataGridItemsSourceViewModel.SelectedEntityObjects.Select(p => p.EntityObject).ToList(),
                    this.LoadDetailData);
            };

            viewModel.Canceled += (param0, param1) =>
            {
                window.DialogResult = false;
            };

            view.DataContext = viewModel;

            window.Content = view;

            window.ShowDialog();
        }
    }
}
