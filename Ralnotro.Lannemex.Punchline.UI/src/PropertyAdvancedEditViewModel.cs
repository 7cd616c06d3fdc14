/*
 * Lets the user pick a property and then one of its advanced edit types, and hosts the matching
 * edit view in a grid supplied by the view. Selections cascade: setting TargetProperties selects
 * its first entry. A new TargetProperty rebuilds AdvancedEditTypes from that property's available
 * types and selects the first of them. A changed AdvancedEditType creates a new edit view and view
 * model from the factories. Assigning ViewProvider also rebuilds, so the view appears even when
 * the type was chosen before the grid existed. Confirm and Cancel only raise events for the owner
 * to act on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class PropertyAdvancedEditViewModel : BaseViewModel, IViewAquirer
    {
        #region 字段

        /// <summary>
        /// Starts at the enum's default value, so a first available type equal to that value does
        /// not trigger a rebuild through the setter.
        /// </summary>
        private AdvancedEditType _advancedEditType;
        private ObservableCollection<DisplayAdvancedEditType> _advancedEditTypes;

        private ObservableCollection<AdvancedEditPropertyInfo> _targetProperties;

        private AdvancedEditPropertyInfo _targetProperty;
        private IViewProvider _viewProvider;
        private AdvancedEditViewModel _advancedEditViewModel;
        private VisualCommand _confirmCommand;
        private VisualCommand _cancelCommand;

        #endregion

        #region 属性

        public ObservableCollection<AdvancedEditPropertyInfo> TargetProperties
        {
            get { return _targetProperties; }
            set
            {
                if (!ReferenceEquals(_targetProperties, value))
                {
                    _targetProperties = value;
                    OnPropertyChanged("TargetProperties");
                    // A null or empty list leaves TargetProperty, and with it the edit types,
                    // unchanged.
                    if (_targetProperties != null &&
                        _targetProperties.Any())
                    {
                        TargetProperty = _targetProperties[0];
                    }
                }
            }
        }

        public AdvancedEditPropertyInfo TargetProperty
        {
            get { return _targetProperty; }
            set
            {
                if (!ReferenceEquals(_targetProperty, value))
                {
                    _targetProperty = value;
                    OnPropertyChanged("TargetProperty");
                    OnTargetPropertyChanged();
                }
            }
        }

        public ObservableCollection<DisplayAdvancedEditType> AdvancedEditTypes
        {
            get { return _advancedEditTypes; }
            set
            {
                if (!ReferenceEquals(_advancedEditTypes, value))
                {
                    _advancedEditTypes = value;
                    OnPropertyChanged("AdvancedEditTypes");
                    // Same rule as TargetProperties: the first entry is selected, and a null or
                    // empty list keeps the current AdvancedEditType and edit view.
                    if (_advancedEditTypes != null &&
                        _advancedEditTypes.Any())
                    {
                        AdvancedEditType = _advancedEditTypes[0].Value;
                    }
                }
            }
        }

        public AdvancedEditType AdvancedEditType
        {
            get { return _advancedEditType; }
            set
            {
                // If a new property's first type equals the current one, the rebuild is skipped
                // and the existing edit view model keeps its entered values.
                if (_advancedEditType != value)
                {
                    _advancedEditType = value;
                    OnPropertyChanged("AdvancedEditType");
                    OnAdvancedEditTypeChanged();
                }
            }
        }

        public AdvancedEditViewModel AdvancedEditViewModel
        {
            get { return _advancedEditViewModel; }
            protected set
            {
                if (!ReferenceEquals(_advancedEditViewModel, value))
                {
                    _advancedEditViewModel = value;
                    OnPropertyChanged("AdvancedEditViewModel");
                }
            }
        }

        #endregion

        #region Command

        public VisualCommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    _confirmCommand = new VisualCommand(OnConfirm);
                }
                return _confirmCommand;
            }
            // The setter lets a caller swap in its own command, in which case the lazily created
            // default is never built.
            set
            {
                if (!ReferenceEquals(_confirmCommand, value))
                {
                    _confirmCommand = value;
                    OnPropertyChanged("ConfirmCommand");
                }
            }
        }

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
            set
            {
                if (!ReferenceEquals(_cancelCommand, value))
                {
                    _cancelCommand = value;
                    OnPropertyChanged("CancelCommand");
                }
            }
        }

        #endregion

        #region Private methods

        private void OnTargetPropertyChanged()
        {
            // A new collection is built and assigned instead of clearing in place, so the
            // AdvancedEditTypes setter sees a different reference, raises PropertyChanged and
            // reselects the first type.
            ObservableCollection<DisplayAdvancedEditType> availableAdvancedEditTypes =
                new ObservableCollection<DisplayAdvancedEditType>();
            foreach (AdvancedEditType advancedEditType in TargetProperty.AvailableAdvancedEditTypes)
            {
                availableAdvancedEditTypes.Add(new DisplayAdvancedEditType(advancedEditType));
            }
            AdvancedEditTypes = availableAdvancedEditTypes;
        }

        private void OnAdvancedEditTypeChanged()
        {
            RefreshEditView();
        }


        private void RefreshEditView()
        {
            // The view and the view model come from separate factories keyed on the same
            // AdvancedEditType and are paired here through DataContext.
            UserControl content = AdvancedEditViewFactory.GetAdvancedEditView(AdvancedEditType);
            AdvancedEditViewModel viewModel = AdvancedEditViewModelFactory.GetAdvancedEditViewModel(AdvancedEditType);
            content.DataContext = viewModel;
            // The view model is replaced even when no grid is available yet, so it follows the
            // current type before the view is placed.
            AdvancedEditViewModel = viewModel;
            if (GridProvider != null && GridProvider.Grid != null)
            {
                // Clearing first keeps a single edit view in the grid, and each rebuild discards
                // the previous one.
                GridProvider.Grid.Children.Clear();
                GridProvider.Grid.Children.Add(content); ;
            }
        }

        private void OnConfirm()
        {
            RaiseConfirmedEvent();
        }

        private void OnCancel()
        {
            RaiseCanceledEvent();
        }

        #endregion

        #region 事件

        public event EventHandler Confirmed;

        public event EventHandler Canceled;

        private void RaiseConfirmedEvent()
        {
            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }

        private void RaiseCanceledEvent()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IViewAquirer接口实现

        public IViewProvider ViewProvider
        {
            get { return _viewProvider; }
            set
            {
                if (!ReferenceEquals(_viewProvider, value))
                {
                    _viewProvider = value;
                    OnPropertyChanged("ViewProvider");
                    // Rebuilding here places the edit view as soon as a grid becomes available,
                    // using whatever AdvancedEditType is current.
                    RefreshEditView();
                }
            }
        }

        public IGridProvider GridProvider
        {
            // Null unless the provider also implements IGridProvider; RefreshEditView then leaves
            // the grid untouched.
            get { return ViewProvider as IGridProvider; }
        }

        #endregion
    }
}
