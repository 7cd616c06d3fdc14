/*
 * Opens custom editors for five complex entity properties: account excluded IPs, campaign
 * schedule, campaign region, and ad group broad and exact negative keywords. Each can open
 * editable or read-only. Each public property lazily builds a VisualCommand bound to a private
 * handler. Edit handlers pass false and Display handlers pass true to one Show method per
 * property. A Show method casts the incoming object, builds a fresh editor, subscribes to
 * EditCompleted and only then calls Edit with the entity and its current value. On completion
 * ConfirmChanges runs, and in editable mode an edit operation window opens for that single object.
 */
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Reached through the shared Instance, and its only fields are cached commands, so one object
    /// serves every row that binds to it.
    /// </summary>
    public class EntityComplexPropertyOperateViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared instance, created on the first read of Instance and returned unchanged on every
        /// later read.
        /// </summary>
        private static EntityComplexPropertyOperateViewModel _instance;
        /// <summary>
        /// Command caches, each null until its property is first read; these five back the editable
        /// commands.
        /// </summary>
        private VisualCommand<BaseEntityObject> _editAccountExcludeIPsCommand;
        private VisualCommand<BaseEntityObject> _editCampaignScheduleCommand;
        private VisualCommand<BaseEntityObject> _editCampaignRegionCommand;
        private VisualCommand<BaseEntityObject> _editAdGroupNegativeKeywordsCommand;
        private VisualCommand<BaseEntityObject> _editAdGroupExactNegativeKeywordsCommand;

        /// <summary>
        /// These five back the read-only commands, which open the same editors as their edit
        /// counterparts.
        /// </summary>
        private VisualCommand<BaseEntityObject> _displayCampaignScheduleCommand;
        private VisualCommand<BaseEntityObject> _displayCampaignRegionCommand;
        private VisualCommand<BaseEntityObject> _displayAdGroupNegativeKeywordsCommand;
        private VisualCommand<BaseEntityObject> _displayAdGroupExactNegativeKeywordsCommand;
        private VisualCommand<BaseEntityObject> _displayAccountExcludeIPsCommand;

        public static EntityComplexPropertyOperateViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EntityComplexPropertyOperateViewModel();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Builds the command on the first read and hands back that same object afterwards, so
        /// repeated bindings share one command; the other nine command properties follow this
        /// pattern.
        /// </summary>
        public VisualCommand<BaseEntityObject> EditAccountExcludeIPsCommand
        {
            get
            {
                if (_editAccountExcludeIPsCommand == null)
                {
                    _editAccountExcludeIPsCommand = new VisualCommand<BaseEntityObject>(this.OnEditAccountExcludeIPs);
                }
                return _editAccountExcludeIPsCommand;
            }
        }

        public VisualCommand<BaseEntityObject> EditCampaignScheduleCommand
        {
            get
            {
                if (_editCampaignScheduleCommand == null)
                {
                    _editCampaignScheduleCommand = new VisualCommand<BaseEntityObject>(this.OnEditCampaignSchedule);
                }
                return _editCampaignScheduleCommand;
            }
        }

        public VisualCommand<BaseEntityObject> EditCampaignRegionCommand
        {
            get
            {
                if (_editCampaignRegionCommand == null)
                {
                    _editCampaignRegionCommand = new VisualCommand<BaseEntityObject>(this.OnEditCampaignRegion);
                }
                return _editCampaignRegionCommand;
            }
        }

        public VisualCommand<BaseEntityObject> EditAdGroupNegativeKeywordsCommand
        {
            get
            {
                if (_editAdGroupNegativeKeywordsCommand == null)
                {
                    _editAdGroupNegativeKeywordsCommand = new VisualCommand<BaseEntityObject>(this.OnEditAdGroupNegativeKeywords);
                }
                return _editAdGroupNegativeKeywordsCommand;
            }
        }

        public VisualCommand<BaseEntityObject> EditAdGroupExactNegativeKeywordsCommand
        {
            get
            {
                if (_editAdGroupExactNegativeKeywordsCommand == null)
                {
                    _editAdGroupExactNegativeKeywordsCommand = new VisualCommand<BaseEntityObject>(this.OnEditAdGroupExactNegativeKeywords);
                }
                return _editAdGroupExactNegativeKeywordsCommand;
            }
        }

        /// <summary>
        /// Display commands differ from the edit ones only in the handler they wrap, which asks for
        /// a read-only editor.
        /// </summary>
        public VisualCommand<BaseEntityObject> DisplayAccountExcludeIPsCommand
        {
            get
            {
                if (_displayAccountExcludeIPsCommand == null)
                {
                    _displayAccountExcludeIPsCommand = new VisualCommand<BaseEntityObject>(this.OnDisplayAccountExcludeIPs);
                }
                return _displayAccountExcludeIPsCommand;
            }
        }

        public VisualCommand<BaseEntityObject> DisplayCampaignScheduleCommand
        {
            get
            {
                if (_displayCampaignScheduleCommand == null)
                {
                    _displayCampaignScheduleCommand = new VisualCommand<BaseEntityObject>(this.OnDisplayCampaignSchedule);
                }
                return _displayCampaignScheduleCommand;
            }
        }

        public VisualCommand<BaseEntityObject> DisplayCampaignRegionCommand
        {
            get
            {
                if (_displayCampaignRegionCommand == null)
                {
                    _displayCampaignRegionCommand = new VisualCommand<BaseEntityObject>(this.OnDisplayCampaignRegion);
                }
                return _displayCampaignRegionCommand;
            }
        }

        public VisualCommand<BaseEntityObject> DisplayAdGroupNegativeKeywordsCommand
        {
            get
            {
                if (_displayAdGroupNegativeKeywordsCommand == null)
                {
                    _displayAdGroupNegativeKeywordsCommand = new VisualCommand<BaseEntityObject>(this.OnDisplayAdGroupNegativeKeywords);
                }
                return _displayAdGroupNegativeKeywordsCommand;
            }
        }

        public VisualCommand<BaseEntityObject> DisplayAdGroupExactNegativeKeywordsCommand
        {
            get
            {
                if (_displayAdGroupExactNegativeKeywordsCommand == null)
                {
                    _displayAdGroupExactNegativeKeywordsCommand = new VisualCommand<BaseEntityObject>(this.OnDisplayAdGroupExactNegativeKeywords);
                }
                return _displayAdGroupExactNegativeKeywordsCommand;
            }
        }

        /// <summary>
        /// Edit handlers pass isReadonly false to the shared Show method, so a completed edit ends
        /// in an edit operation window.
        /// </summary>
        private void OnEditAccountExcludeIPs(BaseEntityObject baseEntityObject)
        {
            // 打开IP屏蔽编辑器
            this.ShowAccountExcludeIPsEditor(baseEntityObject, false);
        }

        private void OnEditCampaignSchedule(BaseEntityObject baseEntityObject)
        {
            // 打开投放设置编辑器
            this.ShowCampaignScheduleEditor(baseEntityObject, false);
        }

        private void OnEditCampaignRegion(BaseEntityObject baseEntityObject)
        {
            // 打开地域设置编辑器
            this.ShowCampaignRegionEditor(baseEntityObject, false);
        }

        private void OnEditAdGroupNegativeKeywords(BaseEntityObject baseEntityObject)
        {
            // 打开广泛否定关键词编辑器
            this.ShowAdGroupNegativeKeywordsEditor(baseEntityObject, false);
        }

        private void OnEditAdGroupExactNegativeKeywords(BaseEntityObject baseEntityObject)
        {
            // 打开精确否定关键词编辑器
            this.ShowAdGroupExactNegativeKeywordsEditor(baseEntityObject, false);
        }

        /// <summary>
        /// Display handlers pass true to the same Show methods the edit handlers use, so the editor
        /// is built the same way but no operation window opens on completion.
        /// </summary>
        private void OnDisplayAccountExcludeIPs(BaseEntityObject baseEntityObject)
        {
            // 打开IP屏蔽展示器
            this.ShowAccountExcludeIPsEditor(baseEntityObject, true);
        }

        private void OnDisplayCampaignSchedule(BaseEntityObject baseEntityObject)
        {
            // 打开投放设置展示器
            this.ShowCampaignScheduleEditor(baseEntityObject, true);
        }

        private void OnDisplayCampaignRegion(BaseEntityObject baseEntityObject)
        {
            // 打开地域设置展示器
            this.ShowCampaignRegionEditor(baseEntityObject, true);
        }

        private void OnDisplayAdGroupNegativeKeywords(BaseEntityObject baseEntityObject)
        {
            // 打开广泛否定关键词展示器
            this.ShowAdGroupNegativeKeywordsEditor(baseEntityObject, true);
        }

        private void OnDisplayAdGroupExactNegativeKeywords(BaseEntityObject baseEntityObject)
        {
            // 打开精确否定关键词展示器
            this.ShowAdGroupExactNegativeKeywordsEditor(baseEntityObject, true);
        }

        /// <summary>
        /// Shows the excluded IP editor for an account, editable or read-only. The object passed in
        /// must be an AccountObject.
        /// </summary>
        private void ShowAccountExcludeIPsEditor(BaseEntityObject baseEntityObject, bool isReadonly)
        {
            // 打开IP屏蔽编辑器/展示器
            var accountObject = baseEntityObject as AccountObject;
            // Debug.Assert only fires in debug builds; elsewhere a non-account object leaves
            // accountObject null, and the AccountEntity read below throws.
            Debug.Assert(accountObject != null);

            // A new editor is built on every call, so no editor state carries over between rows or
            // between edit and display.
            var editor = new AccountExcludeIPsCustomEditor();
            editor.IsReadonly = isReadonly;
            // The handler captures editor, accountObject and isReadonly, and it is attached before
            // Edit runs so a completion raised from Edit is not missed.
            editor.EditCompleted += (sender, e) =>
            {
                // ConfirmChanges runs in read-only mode too; only the operation window below
                // depends on isReadonly.
                editor.ConfirmChanges(accountObject, e.NewValue);
                // In editable mode the object has already been through ConfirmChanges when it is
                // handed to the progress window.
                if (!isReadonly)
                {
                    // Submits an account edit for a one-element list holding just this object.
                    OperationProgressWindowProvider.ShowWindow(EntityType.Account,
                                                                ManagementAction.Edit, 
                                                                new List<BaseEntityObject>(){accountObject}, 
                                                                null);
                }
            };
            // Starts the editor with the account entity and its current ExcludeIPInfos value.
            editor.Edit(accountObject.AccountEntity, accountObject.AccountEntity.ExcludeIPInfos);
        }

        /// <summary>
        /// Shows the schedule editor for a campaign; the object passed in must be a CampaignObject,
        /// with the same debug-only check as above.
        /// </summary>
        private void ShowCampaignScheduleEditor(BaseEntityObject baseEntityObject, bool isReadonly)
        {
            // 打开投放设置编辑器/展示器
            var campaignObject = baseEntityObject as CampaignObject;
            Debug.Assert(campaignObject != null);

            var editor = new CampaignScheduleCustomEditor();
            editor.IsReadonly = isReadonly;
            editor.EditCompleted += (sender, e) =>
            {
                // Applied before the ChangeInfo is rebuilt, so the change record is set on the
                // entity after ConfirmChanges has run.
                editor.ConfirmChanges(campaignObject, e.NewValue);
                if (!isReadonly)
                {
                    // Any earlier ChangeInfo on the entity is replaced, so it records an update of
                    // this one property only.
                    campaignObject.CampaignEntity.ChangeInfo = new ChangeInfo();
                    campaignObject.CampaignEntity.ChangeInfo.OperationAction = OperationActionType.Update;
                    campaignObject.CampaignEntity.ChangeInfo.ChangedProperties = new List<string>();
                    // Names the changed property as the path string "Campaign.Schedule".
                    campaignObject.CampaignEntity.ChangeInfo.ChangedProperties.Add("Campaign.Schedule");
                    // Opens a campaign edit operation for this single campaign once its change
                    // record is in place.
                    OperationProgressWindowProvider.ShowWindow(EntityType.Campaign,
                                                                ManagementAction.Edit,
                                                                new List<BaseEntityObject>() { campaignObject },
                                                                null);
                }
            };
            // Starts the editor with the campaign entity and its current ScheduleInfo.
            editor.Edit(campaignObject.CampaignEntity, campaignObject.CampaignEntity.ScheduleInfo);
        }

        /// <summary>
        /// Same flow as the schedule editor, but for the campaign's RegionInfo.
        /// </summary>
        private void ShowCampaignRegionEditor(BaseEntityObject baseEntityObject, bool isReadonly)
        {
            // 打开地域设置编辑器/展示器
            var campaignObject = baseEntityObject as CampaignObject;
            Debug.Assert(campaignObject != null);

            var editor = new CampaignRegionCustomEditor();
            editor.IsReadonly = isReadonly;
            editor.EditCompleted += (sender, e) =>
            {
                editor.ConfirmChanges(campaignObject, e.NewValue);
                if (!isReadonly)
                {
                    // Replaces any earlier change record; the only changed property listed is
                    // "Campaign.Region".
                    campaignObject.CampaignEntity.ChangeInfo = new ChangeInfo();
                    campaignObject.CampaignEntity.ChangeInfo.OperationAction = OperationActionType.Update;
                    campaignObject.CampaignEntity.ChangeInfo.ChangedProperties = new List<string>();
                    campaignObject.CampaignEntity.ChangeInfo.ChangedProperties.Add("Campaign.Region");
                    OperationProgressWindowProvider.ShowWindow(EntityType.Campaign,
                                                                ManagementAction.Edit,
                                                                new List<BaseEntityObject>() { campaignObject },
                                                                null);
                }
            };
            editor.Edit(campaignObject.CampaignEntity, campaignObject.CampaignEntity.RegionInfo);
        }

        /// <summary>
        /// Shows the broad negative keyword editor; the object must be an AdGroupObject, checked
        /// only in debug builds.
        /// </summary>
        private void ShowAdGroupNegativeKeywordsEditor(BaseEntityObject baseEntityObject, bool isReadonly)
        {
            // 打开广泛否定关键词编辑器/展示器
            var adGroupObject = baseEntityObject as AdGroupObject;
            Debug.Assert(adGroupObject != null);

            // Unlike the campaign editors, no ChangeInfo is set here before the operation window
            // opens.
            var editor = new AdGroupNegativeKeywordCustomEditor();
            editor.IsReadonly = isReadonly;
            editor.EditCompleted += (sender, e) =>
            {
                editor.ConfirmChanges(adGroupObject, e.NewValue);
                if (!isReadonly)
                {
                    OperationProgressWindowProvider.ShowWindow(EntityType.AdGroup,
                                                                ManagementAction.Edit,
                                                                new List<BaseEntityObject>() { adGroupObject },
                                                                null);
                }
            };
            // Starts the editor with the ad group entity and its NegativeKeywordsInfo.
            editor.Edit(adGroupObject.AdGroupEntity, adGroupObject.AdGroupEntity.NegativeKeywordsInfo);
        }

        /// <summary>
        /// Same flow as the broad negative keyword editor, but bound to the exact negative keyword
        /// editor and value.
        /// </summary>
        private void ShowAdGroupExactNegativeKeywordsEditor(BaseEntityObject baseEntityObject, bool isReadonly)
        {
            // 打开精确否定关键词编辑器/展示器
            var adGroupObject = baseEntityObject as AdGroupObject;
            Debug.Assert(adGroupObject != null);

            var editor = new AdGroupExactNegativeKeywordCustomEditor();
            editor.IsReadonly = isReadonly;
            editor.EditCompleted += (sender, e) =>
            {
                editor.ConfirmChanges(adGroupObject, e.NewValue);
                if (!isReadonly)
                {
                    OperationProgressWindowProvider.ShowWindow(EntityType.AdGroup,
                                                                ManagementAction.Edit,
                                                                new List<BaseEntityObject>() { adGroupObject },
                                                                null);
                }
            };
            // Starts the editor with the ad group entity and its ExactNegativeKeywordsInfo.
            editor.Edit(adGroupObject.AdGroupEntity, adGroupObject.AdGroupEntity.ExactNegativeKeywordsInfo);
        }
    }
}
