/*
 * Drives the shared batch input-and-result flow for one entity type. Confirm checks the subclass
 * header and the entered text, switches the view to its result state, and hands both to a
 * BatchOperateResultViewModel that performs the upload. That result model is created in the
 * constructor and replaced whenever it asks to go back to input. Its events are relayed outward:
 * cancel on the input page raises Canceled, cancel on the result page raises Closed, and a
 * finished upload raises OperateFinished.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using System.Windows;
using EntityType = Ralnotro.Lannemex.Punchline.Entities.EntityType;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public abstract class BatchOperationViewModel : BaseViewModel, IViewSwitchable
    {
        #region 构造函数

        /// <summary>
        /// The result model is built during base construction, which reads the abstract EntityType,
        /// so overrides must return their value without relying on anything a subclass constructor
        /// sets; subclass field initializers run before this constructor, so header fields are
        /// already assigned.
        /// </summary>
        public BatchOperationViewModel()
        {
            InitBatchOperateResultViewModel();
        }

        #endregion

        /// <summary>
        /// Starts as empty rather than null; either value fails Validate.
        /// </summary>
        private string _inputContent = string. Empty;
        private VisualCommand _cancelCommand;

        private VisualCommand _confirmCommand;

        private BatchOperateResultViewModel _batchOperateResultViewModel;

        #region Properties

        public abstract EntityType EntityType { get; }

        public string InputContent
        {
            get
            {
                return _inputContent;
            }
            set
            {
                if (_inputContent != value)
                {
                    _inputContent = value;
                    OnPropertyChanged("InputContent");
                }
            }
        }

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
        }

        public abstract BatchHeaderViewModel BatchHeaderViewModel { get; }

        public BatchOperateResultViewModel BatchOperateResultViewModel
        {
            get
            {
                return _batchOperateResultViewModel;
            }
            private set
            {
                if (!ReferenceEquals(_batchOperateResultViewModel, value))
                {
                    _batchOperateResultViewModel = value;
                    OnPropertyChanged("BatchOperateResultViewModel");
                }
            }
        }

        #endregion

        #region Interface Implementation

        public event EventHandler Closed;
        public event EventHandler Canceled;
        public event EventHandler OperateFinished;

        private void RaiseClosedEvent()
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        private void RaiseCanceledEvent()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        private void RaiseOperateFinishedEvent()
        {
            if (OperateFinished != null)
            {
                OperateFinished(this,EventArgs.Empty);
            }
        }

        #endregion

        #region Event Handler

        private void OnConfirm()
        {
            // The header is checked first and && short-circuits, so Validate only runs when the
            // header passes; both failures show the same message and nothing is uploaded.
            if (BatchHeaderViewModel.Validate() && Validate())
            {
                Upload();
            }
            else
            {
                MessageBox.Show("输入不完整!");
            }
        }

        private bool Validate()
        {
            // Null or empty text fails, but whitespace-only text passes.
            return !string.IsNullOrEmpty(InputContent);
        }

        private void OnCancel()
        {
            RaiseCanceledEvent();
        }

        protected void Upload()
        {
            // Without a BatchOperationViewSwitcher the visual state stays as it is, but the upload
            // below still runs.
            if (BatchOperationViewSwitcher != null)
            {
                BatchOperationViewSwitcher.GoToResultVisualState();
            }

            BatchOperateResultViewModel.Upload(BatchHeaderViewModel, InputContent);
        }

        private void InitBatchOperateResultViewModel()
        {
            // Going through the property setter raises PropertyChanged, so bindings move to the
            // new instance after a go-back.
            BatchOperateResultViewModel = new BatchOperateResultViewModel(EntityType);
            BatchOperateResultViewModel.GoBackToInput += BatchOperateResultViewModelGoBackToInput;
            BatchOperateResultViewModel.Canceled += BatchOperateResultViewModelCanceled;
            BatchOperateResultViewModel.PropertyChanged += BatchOperateResultViewModelPropertyChanged;
        }

        /// <summary>
        /// 上传完成后通知外部(刷新列表)
        /// </summary>
        private void BatchOperateResultViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to true raises OperateFinished; a reset to false and all other
            // property changes are ignored. The sender is cast, so this handler expects to be
            // attached to a BatchOperateResultViewModel.
            if (e.PropertyName == "IsUploadFinished" && ((BatchOperateResultViewModel)sender).IsUploadFinished)
            {
                RaiseOperateFinishedEvent();
            }
        }

        private void BatchOperateResultViewModelCanceled(object sender, EventArgs e)
        {
            // Cancel from the result page reports Closed rather than Canceled, so listeners can
            // tell it apart from a cancel on the input page.
            RaiseClosedEvent();
        }

        private void BatchOperateResultViewModelGoBackToInput(object sender, EventArgs e)
        {
            // A new result model replaces the current one before the view switches back, so the
            // next Confirm uploads through a fresh instance rather than the finished one.
            InitBatchOperateResultViewModel();
            if (BatchOperationViewSwitcher != null)
            {
                BatchOperationViewSwitcher.GoToInputVisualState();
            }
        }

        #endregion

        #region IViewSwitchable接口

        private IViewSwitcher _viewSwitcher;

        public IViewSwitcher ViewSwitcher
        {
            get { return _viewSwitcher; }
            set
            {
                if (!ReferenceEquals(_viewSwitcher, value))
                {
                    _viewSwitcher = value;
                    OnPropertyChanged("ViewSwitcher");

                }
            }
        }

        public BatchOperationView.BatchOperationViewSwitcher BatchOperationViewSwitcher
        {
            // Null when ViewSwitcher is unset or of another type; Upload and the go-back handler
            // then skip the visual-state switch.
            get { return ViewSwitcher as BatchOperationView.BatchOperationViewSwitcher; }
        }

        #endregion

    }
}
