/*
 * Runs a batch upload of entities of one EntityType and shows its progress and per-entity results.
 * Upload builds a fresh BatchOperationManager and wires its notifier and completion events to this
 * view model. It then turns the header view model's selections into an UploadParameters object and
 * starts the operation. Progress events feed RefreshProgress, and completion feeds
 * OnUploadCompleted, which fills the result collection with EntityBatchOperationResultObject rows
 * and then calls UploadFinished for the final status. Results are shown through a paged view of 50
 * rows, and grid columns are built once a view provider that is also an IDataGridProvider is
 * attached.
 */
using System;
using System.Linq;
using System.Windows.Data;

using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Enviroment;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Action = System.Action;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Base row object for result grids: holds the display object generated from an entity and a
    /// selection flag, and both raise change notifications.
    /// </summary>
    public class OperationResultObject : BaseModel
    {
        private BaseEntityObject _entityObject;
        public OperationResultObject()
        {
            
        }

        /// <summary>
        /// Converts the entity into its display object with EntityObjectGenerater; the
        /// parameterless constructor leaves EntityObject null for subclasses to set.
        /// </summary>
        public OperationResultObject(EntityBase entityBase)
        {
            EntityObject = EntityObjectGenerater.Generate(entityBase);  
        }

        public BaseEntityObject EntityObject
        {
            get
            {
                return _entityObject;
            }
            // The setter is protected so only this class and subclasses such as
            // EntityBatchOperationResultObject can replace the display object.
            protected set
            {
                if (_entityObject != value)
                {
                    _entityObject = value;
                    OnPropertyChanged("EntityObject");
                }
            }
        }

        private bool _isToBeSelected;
        
        public bool IsToBeSelected
        {
            get
            {
                return _isToBeSelected;
            }
            set
            {
                if (_isToBeSelected != value)
                {
                    _isToBeSelected = value;
                    OnPropertyChanged("IsToBeSelected");
                }
            }
        }
    }

    /// <summary>
    /// One row of a batch result: keeps the EntityResult it came from and exposes its Position and
    /// Origin for the grid.
    /// </summary>
    public class EntityBatchOperationResultObject : OperationResultObject
    {
        private EntityResult _entityResult;
        public EntityBatchOperationResultObject(EntityResult entityResult)
        {
            EntityResult = entityResult;

            // The result's Entity is passed through an as-cast, so an entity that is not an
            // EntityBase reaches the generator as null.
            EntityObject = EntityObjectGenerater.Generate(entityResult.Entity as EntityBase);
        }

        public EntityResult EntityResult
        {
            get
            {
                return _entityResult;
            }
            private set
            {
                if (_entityResult != value)
                {
                    _entityResult = value;
                    OnPropertyChanged("EntityResult");
                }
            }
        }

        /// <summary>
        /// Falls back to 0 when no result is held, and Origin falls back to an empty string, so
        /// these getters do not read through a null result.
        /// </summary>
        public int Position
        {
            get
            {
                return _entityResult == null ? 0 : _entityResult.Position;
            }
        }

        public string Origin
        {
            get
            {
                return _entityResult == null ? string.Empty : _entityResult.Origin;
            }
        }
    }

    public class BatchOperateResultViewModel : BaseViewModel, IViewAquirer
    {
        /// <summary>
        /// Set through ViewProvider; DataGridProvider is this object cast to IDataGridProvider, or
        /// null when it does not implement that interface.
        /// </summary>
        private IViewProvider _viewProvider;

        public event EventHandler GoBackToInput;

        private EntityType _entityType;

        private bool _isShowResultDetail;

        private string _currentStepInfo;

        private double _progressValue;

        private int _totalCount;

        private int _finishedCount;

        private VisualCommand _cancelCommand;


        /// <summary>
        /// Replaced by a new instance on each Upload call; OnCancel calls Cancel on whichever
        /// instance is current.
        /// </summary>
        private BatchOperationManager _batchOperationManager;

        private int _successfulCount;

        private int _failedCount;

        private string _errorMessage;
        private CustomPagedCollectionView _pagedCollectionView;
        private VisualCommand _goBackToInputCommand;

        /// <summary>
        /// Mirrors the grid's columns: InitColumns clears and refills it together with the
        /// DataGrid's column list.
        /// </summary>
        private ColumnInfoCollection _columnInfoCollection = new ColumnInfoCollection();

        /// <summary>
        /// Field initializers run before this body, so _resultEntities already exists when the
        /// paged view wraps it. InitColumns does nothing here because no view provider has been set
        /// yet; columns are built when ViewProvider is assigned.
        /// </summary>
        public BatchOperateResultViewModel(EntityType entityType)
        {
            _entityType = entityType;
            _pagedCollectionView = new CustomPagedCollectionView(_resultEntities);
            _pagedCollectionView.PageSize = 50;
            InitColumns();
        }

        /// <summary>
        /// Requires a view provider that is an IDataGridProvider; otherwise it returns without
        /// touching anything. Both column lists are cleared first, so calling it again after a
        /// provider change rebuilds the columns instead of appending duplicates. It adds one column
        /// per property config of the current EntityType.
        /// </summary>
        private void InitColumns()
        {
            if (DataGridProvider != null)
            {
                _columnInfoCollection.Clear();
                DataGridProvider.DataGrid.Columns.Clear();
                var configs = OperationResultPropertyConfig.GetPropertyConfig(EntityType);
                foreach (var propertyInfo in configs)
                {
                    var columnInfo = new ColumnInfo(propertyInfo);
                    _columnInfoCollection.Add(columnInfo);
                    DataGridProvider.DataGrid.Columns.Add(ColumnGenerater.Generate(columnInfo));
                }
            }
        }

        public CustomPagedCollectionView PagedCollectionView
        {
            get
            {
                return _pagedCollectionView;
            }
        }
        public EntityType EntityType
        {
            get
            {
                return _entityType;
            }
            protected set
            {
                if (_entityType != value)
                {
                    _entityType = value;
                    OnPropertyChanged("EntityType");
                }
            }
        }
        public bool IsShowResultDetail
        {
            get
            {
                return _isShowResultDetail;
            }
            set
            {
                if (_isShowResultDetail != value)
                {
                    _isShowResultDetail = value;
                    OnPropertyChanged("IsShowResultDetail");
                }
            }
        }
        public string CurrentStepInfo
        {
            get
            {
                return _currentStepInfo;
            }
            set
            {
                if (_currentStepInfo != value)
                {
                    _currentStepInfo = value;
                    OnPropertyChanged("CurrentStepInfo");
                }
            }
        }
        public double ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                if (_progressValue != value)
                {
                    _progressValue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }
        /// <summary>
        /// RefreshProgress sets this back to its initial text, while OnCancel and UploadFinished
        /// switch it to a different text, so one button serves both during and after a run.
        /// </summary>
        private string _cancelButtonContent = "取消";
        public int TotalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                if (_totalCount != value)
                {
                    _totalCount = value;
                    OnPropertyChanged("TotalCount");
                }
            }
        }
        public int FinishedCount
        {
            get
            {
                return _finishedCount;
            }
            set
            {
                if (_finishedCount != value)
                {
                    _finishedCount = value;
                    OnPropertyChanged("FinishedCount");
                }
            }
        }
        public string CancelButtonContent
        {
            get { return _cancelButtonContent; }
            set
            {
                if (_cancelButtonContent != value)
                {
                    _cancelButtonContent = value;
                    OnPropertyChanged("CancelButtonContent");
                }
            }
        }
        public int SuccessfulCount
        {
            get
            {
                return _successfulCount;
            }
            set
            {
                if (_successfulCount != value)
                {
                    _successfulCount = value;
                    OnPropertyChanged("SuccessfulCount");
                }
            }
        }
        public int FailedCount
        {
            get
            {
                return _failedCount;
            }
            set
            {
                if (_failedCount != value)
                {
                    _failedCount = value;
                    OnPropertyChanged("FailedCount");
                }
            }
        }
        /// <summary>
        /// Set to true by OnUploadCompleted as its first step, before the results are loaded.
        /// </summary>
        private bool _isUploadFinished = false;

        public bool IsUploadFinished
        {
            get { return _isUploadFinished; }
            set
            {
                if (_isUploadFinished != value)
                {
                    _isUploadFinished = value;
                    OnPropertyChanged("IsUploadFinished");
                }
            }
        }
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }
        /// <summary>
        /// 重新提交
        /// </summary>
        public VisualCommand GoBackToInputCommand
        {
            get
            {
                // The command is created lazily and RaiseCanExecute(false) is called on it.
                // UploadFinished calls RaiseCanExecute(true) only when the result's ErrorCode is
                // not Success, and Upload calls RaiseCanExecute(false) again at the start of every
                // run.
                if (_goBackToInputCommand == null)
                {
                    _goBackToInputCommand = new VisualCommand(OnGoBackToInput,false);
                    _goBackToInputCommand.RaiseCanExecute(false);
                }
                return _goBackToInputCommand;
            }
            set
            {
                if (_goBackToInputCommand != value)
                {
                    _goBackToInputCommand = value;
                    OnPropertyChanged("GoBackToInputCommand");
                }
            }
        }

        private void OnGoBackToInput()
        {
            RaiseGoBackToInputEvent();
        }

        private void RaiseGoBackToInputEvent()
        {
            if (GoBackToInput != null)
            {
                GoBackToInput(this, EventArgs.Empty);
            }
        }

        public VisualCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new VisualCommand(OnCancel)); }
            set
            {
                if (_cancelCommand != value)
                {
                    _cancelCommand = value;
                    OnPropertyChanged("CancelCommand");
                }
            }
        }

        /// <summary>
        /// Cancels the current manager, then sets the step text, switches the button text and
        /// raises Canceled for the owner. The OperationCanceled handler wired in Upload sets
        /// CurrentStepInfo to another text whenever that event fires.
        /// </summary>
        private void OnCancel()
        {
            _batchOperationManager.Cancel();

            CurrentStepInfo = "以取消修改！";

            CancelButtonContent = "关闭";
            RaiseCanceledEvent();
        }

        public IViewProvider ViewProvider
        {
            get
            {
                return _viewProvider;
            }
            // Attaching a new provider rebuilds the grid columns, since the constructor could not
            // do so without one.
            set
            {
                if (_viewProvider != value)
                {
                    _viewProvider = value;

                    OnPropertyChanged("ViewProvider");
                    InitColumns();
                }
            }
        }

        public IDataGridProvider DataGridProvider
        {
            get { return ViewProvider as IDataGridProvider; }
        }

        /// <summary>
        /// Maps the manager's counts into the range from _initedProgressValue to 100: with the
        /// initial 10, 25 of 50 finished gives 90 * 25 / 50 + 10 = 55. The subtraction yields a
        /// double, so the division is not integer division. Each call also resets the step and
        /// button texts.
        /// </summary>
        public void RefreshProgress(EntityProcessingEventArgs args)
        {
            CurrentStepInfo = "处理中...";

            CancelButtonContent = "取消";
            ProgressValue = (100-_initedProgressValue) * args.FinishedCount / args.TotalCount+_initedProgressValue;
            TotalCount = args.TotalCount;
            FinishedCount = args.FinishedCount;
        }

        

        /// <summary>
        /// Clears ErrorMessage first so a previous run's error does not linger. A non-Success
        /// ErrorCode fills it with the description from ErrorDetailDefination and enables going
        /// back to input. Progress is pinned to 100 whatever the outcome.
        /// </summary>
        public void UploadFinished(EntityProvider.UploadResult result)
        {
            ErrorMessage = string.Empty;
            if (result.ErrorCode != ErrorCode.Success)
            {
                ErrorMessage = string.Format("(包含错误:{0})", ErrorDetailDefination.GetErrorDescription(result.ErrorCode));
                GoBackToInputCommand.RaiseCanExecute(true);
            }
            CurrentStepInfo = "已完成!";
            CancelButtonContent = "关闭";
            ProgressValue = 100;
        }

        public event EventHandler Canceled;

        private void RaiseCanceledEvent()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }
 
        /// <summary>
        /// Backing list for PagedCollectionView; only OnUploadCompleted clears and refills it.
        /// </summary>
        private CustomObservableCollection<EntityBatchOperationResultObject> _resultEntities = new CustomObservableCollection<EntityBatchOperationResultObject>();

        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="batchHeaderViewModel"></param>
        /// <param name="inputContent"></param>
        public void Upload(BatchHeaderViewModel batchHeaderViewModel, string inputContent)
        {
            // Going back to input is turned off at the start of each run and turned on again only
            // by an unsuccessful finish.
            GoBackToInputCommand.RaiseCanExecute(false);
            // Each call creates a new BatchOperationManager, so the handlers below are attached to
            // that instance only. PreQuery and QueryFinished start and stop the base animation,
            // processing events go to RefreshProgress and completion goes to OnUploadCompleted.
            _batchOperationManager = new BatchOperationManager(EntityType);
            _batchOperationManager.ProcessNotifier.PreQuery += (param0, param1) => base.BeginAnimation();
            _batchOperationManager.ProcessNotifier.QueryFinished += (param0, param1) => base.EndAnimation();
            _batchOperationManager.BatchOperateCompleted += (sender, e) => this.OnUploadCompleted(e.Result);
            _batchOperationManager.BatchOperateProcessing += (sender, e) => this.RefreshProgress(e);
            _batchOperationManager.OperationCanceled += (param0, param1) => CurrentStepInfo = "操作已取消!";
            CurrentStepInfo = "处理中...";
            // Progress starts at _initedProgressValue, the floor that RefreshProgress scales from,
            // before any item is processed.
            ProgressValue = _initedProgressValue;

            var uploadParameter = GetUploadParameters(batchHeaderViewModel);
            // Starts the operation with the current account's key, the raw input text, the
            // parameters built above and the header's IsIncludeColumnHeader flag.
            _batchOperationManager.BatchOpearte(CurrentContext.CurrentAccount.Key, inputContent, uploadParameter,batchHeaderViewModel.IsIncludeColumnHeader);
        }

        /// <summary>
        /// Share of the bar shown before any item completes; RefreshProgress spreads the remaining
        /// 100 - 10 = 90 over the items.
        /// </summary>
        private readonly double _initedProgressValue = 10;

        /// <summary>
        /// Builds the type-specific parameters from the header view model. With IsInputParents set,
        /// only Ad gets a parameter, with HasParent false and no keys, and every other type yields
        /// null. Without it, Campaign gets an empty parameter, while AdGroup, Keyword and Ad take
        /// campaign and ad group keys from the header's selections. Any other type throws
        /// InvalidOperationException. The header is cast with as, so it must be the subtype
        /// matching EntityType.
        /// </summary>
        private UploadParameters GetUploadParameters(BatchHeaderViewModel batchHeaderViewModel)
        {
            UploadParameters result;
            if (batchHeaderViewModel.IsInputParents)
            {
                switch (EntityType)
                {
                    case EntityType.Ad:
                        var adHeader = batchHeaderViewModel as BatchAdHeaderViewModel;
                        result = new AdUploadParameter
                            {
                                IsAdd = adHeader.IsNew,
                                HasParent = false
                            };
                        break;
                    default:
                        result = null;
                        break;

                }
            }
            else
            {
                switch (EntityType)
                {
                    case EntityType.Campaign:
                        result = new CampaignUploadParameter();
                        break;
                    case EntityType.AdGroup:
                        var adGroupHeader = batchHeaderViewModel as BatchAdGroupHeaderViewModel;
                        result = new AdGroupUploadParameter
                            {
                                CampaignKey = adGroupHeader.SelectedCampaign.Key
                            };
                        break;
                    case EntityType.Keyword:
                        var keywordHeader = batchHeaderViewModel as BatchKeywordHeaderViewModel;
                        result = new KeywordUploadParameter
                            {
                                CampaignKey = keywordHeader.SelectedCampaign.Key,
                                AdGroupKey = keywordHeader.SelectedAdGroup.Key
                            };
                        break;
                    case EntityType.Ad:
                        var adHeader = batchHeaderViewModel as BatchAdHeaderViewModel;
                        result = new AdUploadParameter
                            {
                                IsAdd = adHeader.IsNew,
                                CampaignKey = adHeader.SelectedCampaign.Key,
                                AdGroupKey = adHeader.SelectedAdGroup.Key,
                                HasParent = true
                            };
                        break;
                    default:
                        throw new InvalidOperationException("未处理的类型!");
                }
            }
            return result;
        }
        /// <summary>
        /// Loads the final results inside DeferRefresh, so the paged view refreshes once when the
        /// using block ends rather than on every Add. Successes are results whose entity has no
        /// error and failures are the rest: 48 clean of 50 gives SuccessfulCount 48 and FailedCount
        /// 2. With no result or no result list, the collection stays empty and both counts are 0.
        /// UploadFinished runs after the view has refreshed.
        /// </summary>
        private void OnUploadCompleted(EntityProvider.UploadResult result)
        {
            IsUploadFinished = true;
            using (_pagedCollectionView.DeferRefresh())
            {
                _resultEntities.Clear();
                if (result != null && result.Results != null)
                {
                    TotalCount = result.Results.Count;
                    FinishedCount = TotalCount;
                    SuccessfulCount = result.Results.Count(p => !p.Entity.HasError);
                    FailedCount = result.Results.Count - SuccessfulCount;

                    foreach (var entityResult in result.Results)
                    {
                        _resultEntities.Add(new EntityBatchOperationResultObject(entityResult));
                    }
                }
                else
                {
                    SuccessfulCount = 0;
                    FailedCount = 0;
                }
            }
            UploadFinished(result);
        }
    }
}
