/*
 * Holds one application-wide tree of filter templates for the UI, built eagerly by the static
 * initializer. The constructor builds the fixed part. RootFilterTemplates gets a system node,
 * holding a status group, a local-changes group and the NoWildcardAd leaf, and then a custom node
 * with one group each for Campaign, AdGroup, Keyword and Ad. User templates arrive later:
 * LoadCustomFilterTemplates starts a query whose completion handler empties and refills the
 * per-type groups and the flat list, then broadcasts a reload notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class FilterTemplateConfig
    {
        #region Singleton

        /// <summary>
        /// The static field initializer creates this, so the tree exists before the first read of
        /// Instance and one instance is shared.
        /// </summary>
        private static FilterTemplateConfig _instance = new FilterTemplateConfig();

        public static FilterTemplateConfig Instance
        {
            get { return _instance; }
        }

        #endregion

        /// <summary>
        /// Flat, name-sorted list of the last loaded custom templates, cleared and refilled in
        /// place on each reload. Callers get the live list, not a copy.
        /// </summary>
        public List<FilterTemplateObject> AllCustomFilterTemplateObjects
        {
            get { return this._allCustomFilterTemplateObjects; }
        }

        /// <summary>
        /// Top level of the tree: the system node comes first, then the custom node, in the order
        /// the constructor adds them.
        /// </summary>
        private readonly ObservableCollection<FilterTemplateObject> _rootFilterTemplates =
            new ObservableCollection<FilterTemplateObject>();

        /// <summary>
        /// Group nodes are kept as fields so RefreshCustomFilterTemplate can clear and refill the
        /// per-entity-type groups without searching the tree.
        /// </summary>
        private readonly FilterTemplateObject _systemFilterTemplates = new FilterTemplateObject();
        private readonly FilterTemplateObject _statusFilterTemplate = new FilterTemplateObject();
        private readonly FilterTemplateObject _localChangesFilterTemplate = new FilterTemplateObject();
        private readonly FilterTemplateObject _duplicatedKeywordFilterTemplate = new FilterTemplateObject();
        private readonly FilterTemplateObject _noWildcardAdFilterTemplate = new FilterTemplateObject();
        private readonly FilterTemplateObject _customFilterTemplateObject = new FilterTemplateObject();
        private readonly FilterTemplateObject _accountCustomFilterTemplateObject = new FilterTemplateObject();
        private readonly FilterTemplateObject _campaignCustomFilterTemplateObject = new FilterTemplateObject();
        private readonly FilterTemplateObject _adGroupCustomFilterTemplateObject = new FilterTemplateObject();
        private readonly FilterTemplateObject _keywordCustomFilterTemplateObject = new FilterTemplateObject();
        private readonly FilterTemplateObject _adCustomFilterTemplateObject = new FilterTemplateObject();

        private readonly List<FilterTemplateObject> _allCustomFilterTemplateObjects =
            new List<FilterTemplateObject>();

        private FilterTemplateConfig()
            : base()
        {
            // Each node under the system node is marked IsCanRemove false. Groups get their own
            // child collection, while leaves set IsLeaf and a FilterTemplateType naming their
            // filter kind.
            _systemFilterTemplates.Name = "系统模板";
            _systemFilterTemplates.IconUri = null;
            _systemFilterTemplates.IsCanRemove = false;
            _systemFilterTemplates.ChildFilterTemplates = new ObservableCollection<FilterTemplateObject>();
            this.RootFilterTemplates.Add(_systemFilterTemplates);

            #region 系统模板

            // The status group holds four leaves, IsEnabled, IsPaused, IsPending and IsReject,
            // added in that order.
            _statusFilterTemplate.Name = "状态";
            _statusFilterTemplate.IconUri = null;
            _statusFilterTemplate.IsCanRemove = false;
            _statusFilterTemplate.ChildFilterTemplates = new ObservableCollection<FilterTemplateObject>();
            _systemFilterTemplates.ChildFilterTemplates.Add(_statusFilterTemplate);

            FilterTemplateObject isEnabledFilterTemplateObject = new FilterTemplateObject();
            isEnabledFilterTemplateObject.Name = "启用";
            isEnabledFilterTemplateObject.IconUri = null;
            isEnabledFilterTemplateObject.IsCanRemove = false;
            isEnabledFilterTemplateObject.IsLeaf = true;
            isEnabledFilterTemplateObject.FilterTemplateType = FilterTemplateType.IsEnabled;
            _statusFilterTemplate.ChildFilterTemplates.Add(isEnabledFilterTemplateObject);

            FilterTemplateObject isPausedFilterTemplateObject = new FilterTemplateObject();
            isPausedFilterTemplateObject.Name = "暂停";
            isPausedFilterTemplateObject.IconUri = null;
            isPausedFilterTemplateObject.IsCanRemove = false;
            isPausedFilterTemplateObject.IsLeaf = true;
            isPausedFilterTemplateObject.FilterTemplateType = FilterTemplateType.IsPaused;
            _statusFilterTemplate.ChildFilterTemplates.Add(isPausedFilterTemplateObject);

            // The pending and rejected leaves take their labels from the keyword status display
            // names, so they read the same as those statuses elsewhere. The other labels are fixed
            // strings.
            FilterTemplateObject isPendingFilterTemplateObject = new FilterTemplateObject();
            isPendingFilterTemplateObject.Name =
                EntityDisplayNameProvider.GetKeywordStatusDisplayName(KeywordStatus.Pending);
            isPendingFilterTemplateObject.IconUri = null;
            isPendingFilterTemplateObject.IsCanRemove = false;
            isPendingFilterTemplateObject.IsLeaf = true;
            isPendingFilterTemplateObject.FilterTemplateType = FilterTemplateType.IsPending;
            _statusFilterTemplate.ChildFilterTemplates.Add(isPendingFilterTemplateObject);

            FilterTemplateObject isRejectFilterTemplateObject = new FilterTemplateObject();
            isRejectFilterTemplateObject.Name =
                EntityDisplayNameProvider.GetKeywordStatusDisplayName(KeywordStatus.Reject);
            isRejectFilterTemplateObject.IconUri = null;
            isRejectFilterTemplateObject.IsCanRemove = false;
            isRejectFilterTemplateObject.IsLeaf = true;
            isRejectFilterTemplateObject.FilterTemplateType = FilterTemplateType.IsReject;
            _statusFilterTemplate.ChildFilterTemplates.Add(isRejectFilterTemplateObject);

            // The local-changes group holds leaves for Add, Edit and Delete, in that order.
            _localChangesFilterTemplate.Name = "本地未发布的更改";
            _localChangesFilterTemplate.IconUri = null;
            _localChangesFilterTemplate.IsCanRemove = false;
            _localChangesFilterTemplate.ChildFilterTemplates = new ObservableCollection<FilterTemplateObject>();
            _systemFilterTemplates.ChildFilterTemplates.Add(_localChangesFilterTemplate);

            FilterTemplateObject addFilterTemplateObject = new FilterTemplateObject();
            addFilterTemplateObject.Name = "新建";
            addFilterTemplateObject.IconUri = null;
            addFilterTemplateObject.IsCanRemove = false;
            addFilterTemplateObject.IsLeaf = true;
            addFilterTemplateObject.FilterTemplateType = FilterTemplateType.Add;
            _localChangesFilterTemplate.ChildFilterTemplates.Add(addFilterTemplateObject);

            FilterTemplateObject editFilterTemplateObject = new FilterTemplateObject();
            editFilterTemplateObject.Name = "编辑";
            editFilterTemplateObject.IconUri = null;
            editFilterTemplateObject.IsCanRemove = false;
            editFilterTemplateObject.IsLeaf = true;
            editFilterTemplateObject.FilterTemplateType = FilterTemplateType.Edit;
            _localChangesFilterTemplate.ChildFilterTemplates.Add(editFilterTemplateObject);

            FilterTemplateObject deleteFilterTemplateObject = new FilterTemplateObject();
            deleteFilterTemplateObject.Name = "删除";
            deleteFilterTemplateObject.IconUri = null;
            deleteFilterTemplateObject.IsCanRemove = false;
            deleteFilterTemplateObject.IsLeaf = true;
            deleteFilterTemplateObject.FilterTemplateType = FilterTemplateType.Delete;
            _localChangesFilterTemplate.ChildFilterTemplates.Add(deleteFilterTemplateObject);

            _duplicatedKeywordFilterTemplate.Name = "重复关键词";
            _duplicatedKeywordFilterTemplate.IconUri = null;
            _duplicatedKeywordFilterTemplate.IsCanRemove = false;
            _duplicatedKeywordFilterTemplate.IsLeaf = true;

            // This leaf hangs directly under the system node, after the two groups, and has no
            // child collection.
            _noWildcardAdFilterTemplate.Name = "不含通配符的创意";
            _noWildcardAdFilterTemplate.IconUri = null;
            _noWildcardAdFilterTemplate.IsCanRemove = false;
            _noWildcardAdFilterTemplate.IsLeaf = true;
            _noWildcardAdFilterTemplate.FilterTemplateType = FilterTemplateType.NoWildcardAd;
            _systemFilterTemplates.ChildFilterTemplates.Add(_noWildcardAdFilterTemplate);

            #endregion

            #region 自定义模板

            // The custom node's four child groups are named from DisplayNameProvider's entity type
            // names. They stay empty until RefreshCustomFilterTemplate fills them.
            _customFilterTemplateObject.Name = "自定义模板";
            _customFilterTemplateObject.IconUri = null;
            _customFilterTemplateObject.IsCanRemove = false;

            _campaignCustomFilterTemplateObject.Name =
                DisplayNameProvider.GetEntityTypeDisplayName(EntityType.Campaign);
            _customFilterTemplateObject.ChildFilterTemplates.Add(_campaignCustomFilterTemplateObject);

            _adGroupCustomFilterTemplateObject.Name =
                DisplayNameProvider.GetEntityTypeDisplayName(EntityType.AdGroup);
            _customFilterTemplateObject.ChildFilterTemplates.Add(_adGroupCustomFilterTemplateObject);

            _keywordCustomFilterTemplateObject.Name =
                DisplayNameProvider.GetEntityTypeDisplayName(EntityType.Keyword);
            _customFilterTemplateObject.ChildFilterTemplates.Add(_keywordCustomFilterTemplateObject);

            _adCustomFilterTemplateObject.Name = DisplayNameProvider.GetEntityTypeDisplayName(EntityType.Ad);
            _customFilterTemplateObject.ChildFilterTemplates.Add(_adCustomFilterTemplateObject);

            // The custom node is added after its groups are attached, and it becomes the second
            // root entry.
            this.RootFilterTemplates.Add(_customFilterTemplateObject);

            #endregion
        }

        public ObservableCollection<FilterTemplateObject> RootFilterTemplates
        {
            get { return this._rootFilterTemplates; }
        }

        /// <summary>
        /// Each call creates a new query manager. The progress handlers are empty, and only
        /// QueryCompleted does work, handing the loaded templates to RefreshCustomFilterTemplate.
        /// </summary>
        public void LoadCustomFilterTemplates()
        {
            FilterTemplateQueryManager filterTemplateManager = new FilterTemplateQueryManager();
            filterTemplateManager.ProcessNotifier.PreQuery += (param0, param1) => { };
            filterTemplateManager.ProcessNotifier.QueryFinished += (param0, param1) => { };
            filterTemplateManager.QueryCompleted += (sender, e) =>
            {
                this.RefreshCustomFilterTemplate(e.FilterTemplateObjects);
            };
            // The tree is updated from the completion handler, not from this method itself.
            filterTemplateManager.Query();
        }

        private void RefreshSystemFilterTemplate()
        {
        }

        /// <summary>
        /// Rebuilds every custom group from scratch, so templates removed since the last load
        /// disappear. A null list leaves all groups and the flat list empty, while the reload
        /// notification is still sent.
        /// </summary>
        private void RefreshCustomFilterTemplate(List<FilterTemplateObject> filterTemplateObjects)
        {
            _accountCustomFilterTemplateObject.ChildFilterTemplates.Clear();
            _campaignCustomFilterTemplateObject.ChildFilterTemplates.Clear();
            _adGroupCustomFilterTemplateObject.ChildFilterTemplates.Clear();
            _keywordCustomFilterTemplateObject.ChildFilterTemplates.Clear();
            _adCustomFilterTemplateObject.ChildFilterTemplates.Clear();

            _allCustomFilterTemplateObjects.Clear();

            if (filterTemplateObjects != null)
            {
                // Sorted by Name with the default culture-sensitive string comparer; the sort is
                // stable, so equal names keep their input order. Example: Zeta for Keyword and
                // Alpha for Campaign give the flat list Alpha, Zeta, with Alpha under the campaign
                // group and Zeta under the keyword group.
                var sortedFilterObjects = from p in filterTemplateObjects
                                          orderby p.Name
                                          select p;

                foreach (FilterTemplateObject filterTemplateObject in sortedFilterObjects)
                {
                    // Every template goes into the flat list, even one whose target type has no
                    // group below.
                    this._allCustomFilterTemplateObjects.Add(filterTemplateObject);
                    // Each template's extension must be a FilterTempalte. The cast throws for any
                    // other type, and the rest of the refresh, including the notification, does
                    // not run.
                    switch (((FilterTempalte)filterTemplateObject.FilterTempalteExtension).TargetEntityType)
                    {
                        case EntityType.Account:
                            _accountCustomFilterTemplateObject.ChildFilterTemplates.Add(filterTemplateObject);
                            break;
                        case EntityType.Campaign:
                            _campaignCustomFilterTemplateObject.ChildFilterTemplates.Add(filterTemplateObject);
                            break;
                        case EntityType.AdGroup:
                            _adGroupCustomFilterTemplateObject.ChildFilterTemplates.Add(filterTemplateObject);
                            break;
                        case EntityType.Keyword:
                            _keywordCustomFilterTemplateObject.ChildFilterTemplates.Add(filterTemplateObject);
                            break;
                        case EntityType.Ad:
                            _adCustomFilterTemplateObject.ChildFilterTemplates.Add(filterTemplateObject);
                            break;
                        // Other target types are written to debug output and remain only in the
                        // flat list.
                        default:
                            Debug.WriteLine("未处理的类型!");
                            break;
                    }
                }
            }

            // Broadcast only after the groups and the flat list are complete, so listeners see the
            // finished state.
            CurrentContext.NotifyManager.Nofity(new NotifyMessage(NotifyMessageType.FilterTemplatesReloaded));
        }
    }
}
