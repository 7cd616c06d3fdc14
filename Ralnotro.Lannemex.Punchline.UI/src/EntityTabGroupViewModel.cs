/*
 * Keeps the entity tabs, each pairing a layout document with its view model, and puts in the main
 * view's document pane only the tabs whose type equals or ranks below the current node's type.
 * ShowTabs builds the tabs. ViewProvider and CurrentEntityObjectChangeNotifier can be set before
 * or after it, because each setter reapplies visibility or registration to the tabs already built.
 * Selection flows from a document's IsSelected change to its tab view model, which then loads its
 * data and raises SelectedTabChanged. Entity-name clicks inside a tab are passed upward with the
 * same arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 主界面的实体标签页组：创建各实体标签页，放入主界面的文档面板，
    /// 转发当前节点变化，并按当前节点的类型显示或隐藏标签页。
    /// </summary>
    public class EntityTabGroupViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// List order is the order from ShowTabs, and it sets where each document goes in the pane
        /// and which visible tab counts as first.
        /// </summary>
        private readonly List<EntityTabInfo> _entityTabInfos = new List<EntityTabInfo>();
        private EntityReportViewChangeNotifier _currentEntityObjectChangeNotifier;
        private IViewProvider _viewProvider;
        /// <summary>
        /// Last type passed to RefreshEntityTabsVisibility, kept so that a ViewProvider set later
        /// can apply it; it is Account until a node is refreshed.
        /// </summary>
        private EntityType _currentEntityType = EntityType.Account;

        #endregion

        #region Events

        /// <summary>
        /// 选中的标签页变化后
        /// </summary>
        public event EventHandler SelectedTabChanged;

        /// <summary>
        /// 标签页中点击实体名称（要求树视图选中该实体）后
        /// </summary>
        public event EventHandler<CurrentTreeSelectedEntityObjectEventArgs> CurrentTreeSelectedEntityObjectChanged;

        #endregion

        #region Properties

        public EntityReportViewChangeNotifier CurrentEntityObjectChangeNotifier
        {
            get { return _currentEntityObjectChangeNotifier; }
            set
            {
                if (_currentEntityObjectChangeNotifier != value)
                {
                    _currentEntityObjectChangeNotifier = value;
                    // Every tab built so far is registered with the new notifier; tabs built later
                    // are registered by ShowTabs.
                    RegisterChangeObservers();
                    OnPropertyChanged("CurrentEntityObjectChangeNotifier");
                }
            }
        }

        /// <summary>
        /// 主界面视图，标签页的文档放在它的文档面板中
        /// </summary>
        public IViewProvider ViewProvider
        {
            get { return _viewProvider; }
            set
            {
                if (_viewProvider != value)
                {
                    _viewProvider = value;
                    OnPropertyChanged("ViewProvider");
                    // Tabs cannot be placed before a document pane exists, so visibility is
                    // applied again with the remembered type as soon as a provider arrives.
                    RefreshEntityTabsVisibility(_currentEntityType);
                }
            }
        }

        /// <summary>
        /// Null when the provider does not implement IEntityReportViewProvider, and
        /// RefreshEntityTabsVisibility then only records the type.
        /// </summary>
        private IEntityReportViewProvider EntityReportViewProvider
        {
            get { return _viewProvider as IEntityReportViewProvider; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 按给定顺序创建标签页，第一个标签页被选中。
        /// </summary>
        public void ShowTabs(List<EntityType> entityTypes)
        {
            foreach (EntityType entityType in entityTypes)
            {
                EntityTabInfo info = EntityTabDocumentProvider.GetEntityTabLayoutDocument(entityType);
                info.ViewModel.CurrentTreeSelectedEntityObjectChanged += EntityTabViewModel_CurrentTreeSelectedEntityObjectChanged;
                // Selection the user makes in the pane arrives through this handler and is copied
                // to the tab view model.
                info.Document.PropertyChanged += Document_PropertyChanged;
                _entityTabInfos.Add(info);
            }

            RegisterChangeObservers();

            if (_entityTabInfos.Count > 0)
            {
                // The first tab is selected and loads its data even if the later visibility pass
                // hides it; that pass then selects the first visible tab instead.
                SelectTab(_entityTabInfos[0]);
            }
            RefreshEntityTabsVisibility(_currentEntityType);
        }

        /// <summary>
        /// 当前节点变化时刷新标签页的显示
        /// </summary>
        public void Refresh(BaseEntityObject entityObject)
        {
            // A null node changes nothing, not even the remembered type.
            if (entityObject != null)
            {
                RefreshEntityTabsVisibility(entityObject.EntityType);
            }
        }

        /// <summary>
        /// 只显示能列出当前节点（及其下级）数据的标签页：与EntityTabViewModel.LoadDetailData的条件相同。
        /// 选中的标签页被隐藏时，选中第一个显示的标签页。
        /// </summary>
        public void RefreshEntityTabsVisibility(EntityType entityType)
        {
            // Stored before the provider check so that a provider assigned later uses the latest
            // type.
            _currentEntityType = entityType;
            IEntityReportViewProvider viewProvider = EntityReportViewProvider;
            if (viewProvider == null)
            {
                return;
            }

            var documents = viewProvider.LayoutDocumentPane.Children;
            // index counts visible tabs in list order, so a re-shown document returns to its rank.
            // Example: tabs A, B, C with B hidden; when B is shown again index is 1, so B is
            // inserted between A and C.
            int index = 0;
            foreach (EntityTabInfo info in _entityTabInfos)
            {
                // A tab shows when its type equals the node's type or the node's type is
                // HigherThan it. For a Campaign node the Campaign tab shows, and so does any tab
                // whose type Campaign ranks above.
                bool isVisible = entityType == info.ViewModel.EntityType || entityType.HigherThan(info.ViewModel.EntityType);
                if (isVisible)
                {
                    if (!documents.Contains(info.Document))
                    {
                        documents.Insert(index, info.Document);
                    }
                    index++;
                }
                else if (documents.Contains(info.Document))
                {
                    documents.Remove(info.Document);
                    // Clearing the flag raises Document_PropertyChanged, which marks the view
                    // model unselected without loading anything.
                    info.Document.IsSelected = false;
                }
            }

            // If no visible tab is selected, for example because the selected one was just
            // removed, the first visible tab in list order is selected; with no visible tab
            // nothing is selected.
            if (!_entityTabInfos.Any(p => documents.Contains(p.Document) && p.Document.IsSelected))
            {
                EntityTabInfo first = _entityTabInfos.FirstOrDefault(p => documents.Contains(p.Document));
                if (first != null)
                {
                    SelectTab(first);
                }
            }
        }

        /// <summary>
        /// 当前选中的标签页
        /// </summary>
        public EntityTabInfo GetCurrentEntityTabInfo()
        {
            // Reads the view-model flag, which OnDocumentSelectionChanged keeps equal to the
            // document's; null when no tab is selected.
            return _entityTabInfos.FirstOrDefault(p => p.ViewModel.IsSelected);
        }

        private void SelectTab(EntityTabInfo info)
        {
            info.Document.IsSelected = true;
            // Setting IsSelected may already have synced the view model through
            // Document_PropertyChanged; this call then returns early, so the data loads once.
            OnDocumentSelectionChanged(info);
        }

        private void RegisterChangeObservers()
        {
            if (_currentEntityObjectChangeNotifier != null)
            {
                foreach (EntityTabInfo info in _entityTabInfos)
                {
                    _currentEntityObjectChangeNotifier.RegisterChangeObserver(info.ViewModel);
                }
            }
        }

        void Document_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                EntityTabInfo info = _entityTabInfos.FirstOrDefault(p => p.Document == sender);
                if (info != null)
                {
                    OnDocumentSelectionChanged(info);
                }
            }
        }

        /// <summary>
        /// 标签页只在选中时加载数据，所以新选中的标签页在这里加载。
        /// </summary>
        private void OnDocumentSelectionChanged(EntityTabInfo info)
        {
            bool isSelected = info.Document.IsSelected;
            // This guard stops a second load when both the property handler and SelectTab reach
            // here for one selection.
            if (info.ViewModel.IsSelected == isSelected)
            {
                return;
            }

            info.ViewModel.IsSelected = isSelected;
            if (isSelected)
            {
                // Only the newly selected tab loads; deselection just clears the flag.
                info.ViewModel.LoadDetailData();
                if (SelectedTabChanged != null)
                {
                    SelectedTabChanged(this, EventArgs.Empty);
                }
            }
        }

        void EntityTabViewModel_CurrentTreeSelectedEntityObjectChanged(object sender, CurrentTreeSelectedEntityObjectEventArgs e)
        {
            if (CurrentTreeSelectedEntityObjectChanged != null)
            {
                CurrentTreeSelectedEntityObjectChanged(this, e);
            }
        }

        #endregion
    }
}
