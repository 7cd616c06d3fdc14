/*
 * Extends a selectable entity row with a lazily built detail view model and a command that toggles
 * the sync error display. The detail view model is created on first access to its property, which
 * also subscribes to its conflict view's SetDetailVisible event so the detail panel follows the
 * conflict view. The command and the handler both go through the property, so either can be the
 * first to create the detail view model.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;
    using Ralnotro.Lannemex.Punchline.Entities;
    using Ralnotro.Lannemex.Punchline.UICommon;
    using Ralnotro.Lannemex.Punchline.UIControls;
    using Ralnotro.Lannemex.Punchline.EntityQuery;

    public class SelectableEntityObjectWithConflict : SelectableEntityObject
    {
        private ConflictInfoViewModel _conflictInfoViewModel = null;
        private DataGridRowDetailViewModel _dataGridRowDetailViewModel;
        private VisualCommand _showSyncErrorCodeCommand;

        public SelectableEntityObjectWithConflict(BaseEntityObject entityObject)
            : base(entityObject)
        {
        }

        public DataGridRowDetailViewModel DataGridRowDetailViewModel
        {
            get
            {
                // The detail view model is created once per row from the wrapped entity object and
                // reused afterwards.
                if (_dataGridRowDetailViewModel == null)
                {
                    _dataGridRowDetailViewModel = new DataGridRowDetailViewModel(this.EntityObject);
                    // The field is assigned before subscribing, so the handler's call back through
                    // the property sees this instance rather than building another.
                    _dataGridRowDetailViewModel.ConflictInfoViewModel.SetDetailVisible += new EventHandler(ConflictInfoViewModel_SetDetailVisible);
                }

                return _dataGridRowDetailViewModel;
            }
        }

        /// <summary>
        /// The detail panel opens and closes with the conflict view, and it goes through the
        /// property so the view model exists.
        /// </summary>
        void ConflictInfoViewModel_SetDetailVisible(object sender, EventArgs e)
        {
            this.DataGridRowDetailViewModel.IsDetailVisible = this.DataGridRowDetailViewModel.ConflictInfoViewModel.IsDetailVisible;
        }

        public VisualCommand ShowSyncErrorCodeCommand
        {
            get
            {
                if (this._showSyncErrorCodeCommand == null)
                {
                    this._showSyncErrorCodeCommand = new VisualCommand(ShowSyncErrorCode);
                }

                return this._showSyncErrorCodeCommand;
            }
            set
            {
                // PropertyChanged fires only when a different command instance is assigned.
                if (this._showSyncErrorCodeCommand != value)
                {
                    this._showSyncErrorCodeCommand = value;
                    this.OnPropertyChanged("ShowSyncErrorCodeCommand");
                }
            }
        }

        void ShowSyncErrorCode()
        {
            // Both flags are inverted, each from its own current value; for example, false and
            // false become true and true.
            this.DataGridRowDetailViewModel.IsDetailVisible = !this.DataGridRowDetailViewModel.IsDetailVisible;
            this.DataGridRowDetailViewModel.IsShowSyncErrorCode = !this.DataGridRowDetailViewModel.IsShowSyncErrorCode;
        }
    }
}
