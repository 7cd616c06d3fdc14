/*
 * Supplies commands for a data grid row context menu. New, delete and revoke forward to the
 * EntityTabViewModel passed as the command parameter. Select-all and the unselect command walk the
 * grid's items source inside a defer scope. The class is reached through a lazily created shared
 * Instance, and each command is built on first read and then reused.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class EntityTabDataGridRowContextMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared instance, built on the first read of Instance.
        /// </summary>
        private static EntityTabDataGridRowContextMenuViewModel _instance;
        /// <summary>
        /// Row commands take the owning tab view model as their parameter; the two selection
        /// commands take the grid's items source view model.
        /// </summary>
        private VisualCommand<EntityTabViewModel> _newRowCommand;
        private VisualCommand<EntityTabViewModel> _deleteRowCommand;
        private VisualCommand<EntityTabViewModel> _revokeRowCommand;
        private VisualCommand<DataGridItemsSourceViewModel> _selectAllRowCommand;
        private VisualCommand<DataGridItemsSourceViewModel> _unSelectAllRowCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityTabDataGridRowContextMenuViewModel"/> class.
        /// </summary>
        public EntityTabDataGridRowContextMenuViewModel()
        {
        }

        public static EntityTabDataGridRowContextMenuViewModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EntityTabDataGridRowContextMenuViewModel();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Builds the command on first read and returns that same object afterwards; the other four
        /// command properties follow this pattern.
        /// </summary>
        public VisualCommand<EntityTabViewModel> NewRowCommand
        {
            get
            {
                if (_newRowCommand == null)
                {
                    _newRowCommand = new VisualCommand<EntityTabViewModel>(OnNew);
                }
                return _newRowCommand;
            }
        }

        public VisualCommand<EntityTabViewModel> DeleteRowCommand
        {
            get
            {
                if (_deleteRowCommand == null)
                {
                    _deleteRowCommand = new VisualCommand<EntityTabViewModel>(OnDelete);
                }
                return _deleteRowCommand;
            }
        }

        public VisualCommand<EntityTabViewModel> RevokeRowCommand
        {
            get
            {
                if (_revokeRowCommand == null)
                {
                    _revokeRowCommand = new VisualCommand<EntityTabViewModel>(OnRevoke);
                }
                return _revokeRowCommand;
            }
        }

        public VisualCommand<DataGridItemsSourceViewModel> SelectAllRowCommand
        {
            get
            {
                if (_selectAllRowCommand == null)
                {
                    _selectAllRowCommand = new VisualCommand<DataGridItemsSourceViewModel>(OnSelectAllRow);
                }
                return _selectAllRowCommand;
            }
        }

        public VisualCommand<DataGridItemsSourceViewModel> UnSelectAllRowCommand
        {
            get
            {
                if (_unSelectAllRowCommand == null)
                {
                    _unSelectAllRowCommand = new VisualCommand<DataGridItemsSourceViewModel>(OnUnSelectAllRow);
                }
                return _unSelectAllRowCommand;
            }
        }

        /// <summary>
        /// Static because it uses no instance state; the tab view model decides where and how the
        /// new entity is added.
        /// </summary>
        private static void OnNew(EntityTabViewModel entityTabViewModel)
        {
            // 通知EntityTabViewModel增加实体
            entityTabViewModel.AddEntity();
        }

        /// <summary>
        /// Acts on whichever entities the tab view model holds as selected, not on the row that was
        /// right-clicked.
        /// </summary>
        private void OnDelete(EntityTabViewModel entityTabViewModel)
        {
            // 通知EntityTabViewModel删除实体
            entityTabViewModel.DeleteSelectedEntities();
        }

        private void OnRevoke(EntityTabViewModel entityTabViewModel)
        {
            // 通知EntityTabViewModel撤销实体
            entityTabViewModel.RevokeSelectedEntities();
        }

        /// <summary>
        /// Sets every row's IsSelected to true.
        /// </summary>
        public void OnSelectAllRow(DataGridItemsSourceViewModel dataGridItemsSourceViewModel)
        {
            // The using block disposes the defer scope even if an item setter throws, ending the
            // deferral in every case.
            using (var defer = dataGridItemsSourceViewModel.BeginDefer())
            {
                var itemsSource = dataGridItemsSourceViewModel.ItemsSource;

                // A null items source makes this a no-op.
                if (itemsSource != null)
                {
                    foreach (var item in itemsSource)
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Flips each row's IsSelected instead of setting it to false. With rows A selected and B
        /// not, A ends unselected and B selected; only an all-selected grid ends fully cleared.
        /// </summary>
        public void OnUnSelectAllRow(DataGridItemsSourceViewModel dataGridItemsSourceViewModel)
        {
            using (var defer = dataGridItemsSourceViewModel.BeginDefer())
            {
                var itemsSource = dataGridItemsSourceViewModel.ItemsSource;

                if (itemsSource != null)
                {
                    foreach (var item in itemsSource)
                    {
                        item.IsSelected = !item.IsSelected;
                    }
                }
            }
        }
    }
}
