/*
 * Shows a modal dialog that creates a filter template from a query's current filters, and deletes
 * templates. In both cases the custom template list is reloaded only when the manager reports
 * completion. The view model wraps one template extension and revalidates it on every property
 * change to enable or disable the confirm command. On confirm it rejects duplicates, then raises
 * Confirmed or Canceled. The dialog's handlers turn these events into a manager call and a
 * DialogResult.
 */
using Ralnotro.Lannemex.Punchline.Entities;
using System;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Security.AccessControl;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class FilterTemplateWindowProvider
    {
        /// <summary>
        /// 添加过滤模板
        /// </summary>
        public static void AddFilterTemplate(FilterGroup filters, EntityType entityType) {
            var newWindow = new CommonChildWindow("添加过滤模板");
            var view = new FilterTemplateEditView();
            var viewModel = new FilterTemplateEditViewModel();
            // The template is seeded with the group's current filters and the target entity type
            // before the view is shown, so validation starts from these values.
            viewModel.FilterTempalteExtension.QueryFilters = filters.Filters;
            viewModel.FilterTempalteExtension.TargetEntityType = entityType;
            viewModel.Confirmed += (confirmSender, confirmArgs) => {
                FilterTemplateAddManager manager = new FilterTemplateAddManager();
                // The list that OnConfirm checks for duplicates is refreshed only here. A template
                // being added becomes visible to that check only after AddCompleted fires.
                manager.AddCompleted += (sender, e) => { FilterTemplateConfig.Instance.LoadCustomFilterTemplates(); };
                manager.Add(viewModel.FilterTempalteExtension);
                // Setting DialogResult closes the dialog without waiting for the add to complete.
                newWindow.DialogResult = true;
            };
            viewModel.Canceled += (cancelSender, cancelArgs) => { newWindow.DialogResult = false; };
            view.DataContext = viewModel;
            newWindow.Content = view;
            newWindow.ShowDialog();
        }

        /// <summary>
        /// 删除过滤模板；删除完成后重新加载自定义模板
        /// </summary>
        public static void DeleteFilterTemplate(FilterTemplateObject filterTemplateObject) {
            FilterTemplateDeleteManager manager = new FilterTemplateDeleteManager();
            manager.DeleteCompleted += (sender, e) => { FilterTemplateConfig.Instance.LoadCustomFilterTemplates(); };
            // Deletion works like adding: the template list is reloaded only in DeleteCompleted,
            // not right after Remove.
            manager.Remove(filterTemplateObject.FilterTempalteExtension);
        }
    }

    public class FilterTemplateEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Created eagerly so the constructor can subscribe to its PropertyChanged; the setter
        /// later moves that subscription.
        /// </summary>
        Ralnotro.Normezo.Punchline.Feature.FilterTempalteExtension _filterTempalteExtension = new Ralnotro.Normezo.Punchline.Feature.FilterTempalteExtension();

        public FilterTemplateEditViewModel() {
            InitEventHandler();
        }

        private void InitEventHandler() {
            _filterTempalteExtension.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_filterTempalteExtension_PropertyChanged);
        }

        /// <summary>
        /// Any property change on the template re-runs validation, which updates both the confirm
        /// command's state and ErrorMessage.
        /// </summary>
        void _filterTempalteExtension_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            RefreshConfirmedCommandStatus();
        }

        public Ralnotro.Normezo.Punchline.Feature.FilterTempalteExtension FilterTempalteExtension
        {
            get
            {
                return _filterTempalteExtension;
            }
            set
            {
                if (_filterTempalteExtension != value)
                {
                    // Unsubscribes from the old instance so that it no longer drives this view
                    // model's validation.
                    if (_filterTempalteExtension != null)
                        _filterTempalteExtension.PropertyChanged -= _filterTempalteExtension_PropertyChanged;
                    _filterTempalteExtension = value;
                    if (_filterTempalteExtension != null)
                        _filterTempalteExtension.PropertyChanged += _filterTempalteExtension_PropertyChanged;
                    OnPropertyChanged("FilterTempalteExtension");
                }
            }
        }

        string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        VisualCommand _confirmCommand;
        public VisualCommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    // The command is created disabled, then its real state is computed.
                    // _confirmCommand is assigned first, so the ConfirmCommand read inside
                    // RefreshConfirmedCommandStatus does not recurse.
                    _confirmCommand = new VisualCommand(OnConfirm, false);
                    RefreshConfirmedCommandStatus();
                }
                return _confirmCommand;
            }
        }

        VisualCommand _cancelCommand;
        public VisualCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new VisualCommand(OnCancel);
                }
                return _cancelCommand;
            }
        }

        void OnConfirm()
        {
            // A duplicate needs both the same Name and the same TargetEntityType. For example, "A"
            // for one entity type and "A" for another are both allowed.
            var alreadyExistsFilterTemplate = (from p in FilterTemplateConfig.Instance.AllCustomFilterTemplateObjects where p.Name == FilterTempalteExtension.Name && p.FilterTempalteExtension.TargetEntityType == FilterTempalteExtension.TargetEntityType select p).Any();
            if (!alreadyExistsFilterTemplate)
            {
                RaiseConfirmedEvent();
            }
            else
            {
                // This message lasts until the next template property change, when
                // RefreshConfirmedCommandStatus replaces ErrorMessage with the validation message.
                ErrorMessage = "已经存在重名的过滤模板";
            }

        }

        void OnCancel()
        {
            RaiseCanceledEvent();
        }
        #region Event

        public event EventHandler Confirmed;

        public event EventHandler Canceled;

        private void RaiseConfirmedEvent() {
            // The null check avoids invoking the event when no handler is attached.
            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }

        private void RaiseCanceledEvent() {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }
        #endregion
        private void RefreshConfirmedCommandStatus() {
            string errorMsg = string.Empty;
            // && short-circuits, so when the extension is null Validate is skipped, the command is
            // disabled, and ErrorMessage becomes empty.
            ConfirmCommand.RaiseCanExecute(_filterTempalteExtension != null && _filterTempalteExtension.Validate(out errorMsg));
            ErrorMessage = errorMsg;
        }

    }
}
