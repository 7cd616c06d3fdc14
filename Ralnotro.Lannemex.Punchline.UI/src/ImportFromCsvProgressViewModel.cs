/*
 * Drives a progress screen for importing a CSV file into an account, then shows per-entity-type
 * result counts. Import attaches handlers to a new ImportManager and starts it. Progress events
 * feed RefreshProgressValue, which maps each phase onto its own band of the bar: 10–20 for
 * reading, 20–90 for importing and 90–100 for reporting. The completion event stops the shared
 * timer, sets the bar to 100, updates the result rows and may switch the view to its result state.
 * Afterwards the cancel button becomes a close button, and the produced result file can be opened
 * or copied elsewhere.
 */
using System;
using System.Linq;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.Collections.ObjectModel;
using Ralnotro.Normezo.Punchline.Feature;
using System.Diagnostics;
using Ralnotro.Lannemex.Punchline.UIControls;
using System.Windows;
using System.IO;
using Microsoft.Win32;
namespace Ralnotro.Lannemex.Punchline.UI
{
    public class ImportFromCsvProgressViewModel : BaseViewModel,IViewSwitchable
    {
        #region Fields

        /// <summary>
        /// Set through the AccountObject property so that both it and CurrentAccountName raise
        /// change notifications.
        /// </summary>
        private AccountObject _accountObject = null;

        /// <summary>
        /// Set to true only when the import completes, with or without error; OnCancel reads it to
        /// decide whether to ask for confirmation.
        /// </summary>
        private bool _isCompleted = false;

        /// <summary>
        /// Holds the last result delivered by the completion event; OnOpenResultFile and
        /// OnSaveResult read its ResultFileName.
        /// </summary>
        private ImportResult _importResult = null;

        private string _currentStepInfo = "开始导入...";

        private double _progressValue = 0;

        // 进度条起始点
        private static double _initProgressValue = 10;
        // 开始解析点
        private static double _readingStartProgressValue = 10;
        // 开始导入点
        private static double _importingStartProgressVlaue = 20;
        //数据处理完成
        private static double _reportingStartProgressVlaue = 90;
        /// <summary>
        /// Taken together the points give three bands: reading 10–20, importing 20–90 and reporting
        /// 90–100.
        /// </summary>
        private static double _endProgressValue = 100;
        private string _cancelText = "取消";
        /// <summary>
        /// One row per entity type, seeded by Init and refreshed by RefreshProgressState.
        /// </summary>
        private readonly ObservableCollection<ImportFromCsvResultItem> _importResults = new ObservableCollection<ImportFromCsvResultItem>();
        private readonly ImportFromCsvResultItem _importProgress = new ImportFromCsvResultItem();

        private VisualCommand _cancelCommand;
        private VisualCommand _openResultFileCommand;
        private VisualCommand _saveResultCommand;

        private bool _hasResultFile = false;
        private string _resultFilePath;
        /// <summary>
        /// Static, so every instance of this view model shares one timer; Import starts it and
        /// OnImportCompleted stops it.
        /// </summary>
        private static CustomTimer _customTimer=new CustomTimer();
        #endregion

        #region Ctor

        public ImportFromCsvProgressViewModel()
        {
            // Seeds the result rows so the four main entity types show before any progress
            // arrives.
            Init();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Adds rows for Campaign, AdGroup, Keyword and Ad in that order, each only if no row for
        /// that type exists yet, so repeated calls never duplicate a type.
        /// </summary>
        private void Init()
        {
            ImportFromCsvResultItem campaignResult = ImportResults.FirstOrDefault(p => p.EntityType == EntityType.Campaign);
            if (campaignResult == null)
            {
                campaignResult = new ImportFromCsvResultItem();
                campaignResult.EntityType = EntityType.Campaign;
                ImportResults.Add(campaignResult);
            }

            ImportFromCsvResultItem adgroupResult = ImportResults.FirstOrDefault(p => p.EntityType == EntityType.AdGroup);
            if (adgroupResult == null)
            {
                adgroupResult = new ImportFromCsvResultItem();
                adgroupResult.EntityType = EntityType.AdGroup;
                ImportResults.Add(adgroupResult);
            }

            ImportFromCsvResultItem keyword1Result = ImportResults.FirstOrDefault(p => p.EntityType == EntityType.Keyword);
            if (keyword1Result == null)
            {
                keyword1Result = new ImportFromCsvResultItem();
                keyword1Result.EntityType = EntityType.Keyword;
                ImportResults.Add(keyword1Result);
            }

            ImportFromCsvResultItem creativeResult = ImportResults.FirstOrDefault(p => p.EntityType == EntityType.Ad);
            if (creativeResult == null)
            {
                creativeResult = new ImportFromCsvResultItem();
                creativeResult.EntityType = EntityType.Ad;
                ImportResults.Add(creativeResult);
            }
        }
        #endregion

        #region Properties


        /// <summary>
        /// Derived from AccountObject, giving an empty string when no account is set, so bindings
        /// never receive null.
        /// </summary>
        public string CurrentAccountName
        {
            get
            {
                if (AccountObject == null)
                {
                    return string.Empty;
                }
                return AccountObject.Name;
            }
        }

        public AccountObject AccountObject
        {
            get
            {
                return _accountObject;
            }
            // Raises notifications for CurrentAccountName as well, because that property has no
            // field of its own and would otherwise look stale.
            protected set
            {
                if (_accountObject == value)
                {
                    return;
                }
                _accountObject = value;
                this.OnPropertyChanged("AccountObject");
                this.OnPropertyChanged("CurrentAccountName");
            }
        }

        public string CurrentStepInfo
        {
            get
            {
                return _currentStepInfo;
            }
            protected set
            {
                if (_currentStepInfo != value)
                {
                    _currentStepInfo = value;
                    this.OnPropertyChanged("CurrentStepInfo");
                }
            }
        }

        public double ProgressValue
        {
            get
            {
                return _progressValue;
            }
            // Uses exact double equality, so any change, however small, raises a notification.
            protected set
            {
                if (_progressValue == value)
                {
                    return;
                }
                _progressValue = value;
                this.OnPropertyChanged("ProgressValue");
            }
        }

        public string CancelText
        {
            get
            {
                return _cancelText;
            }
            protected set
            {
                if (_cancelText != value)
                {
                    _cancelText = value;
                    this.OnPropertyChanged("CancelText");
                }
            }
        }

        public CustomTimer Timer
        {
            get
            {
                return _customTimer;
            }
        }
        public ObservableCollection<ImportFromCsvResultItem> ImportResults
        {
            get
            {
                return _importResults;
            }
        }

        public string ResultFilePath
        {
            get { return _resultFilePath; }
            private set
            {
                if (_resultFilePath != value)
                {
                    _resultFilePath = value;
                    this.OnPropertyChanged("ResultFilePath");
                }
            }
        }

        public ImportFromCsvResultItem ImportProgress
        {
            get { return _importProgress; }
        }

        public bool HasResultFile
        {
            get { return _hasResultFile; }
            set
            {
                if (_hasResultFile != value)
                {
                    _hasResultFile = value;
                    this.OnPropertyChanged("HasResultFile");
                }
            }
        }

        #region 命令

        /// <summary>
        /// Created lazily on first get; a value assigned through the setter replaces the lazily
        /// built command.
        /// </summary>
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
                if (_cancelCommand != value)
                {
                    _cancelCommand = value;
                    this.OnPropertyChanged("CancelCommand");
                }
            }
        }

        public VisualCommand OpenResultFileCommand
        {
            get
            {
                if (_openResultFileCommand == null)
                {
                    _openResultFileCommand = new VisualCommand(OnOpenResultFile);
                }
                return _openResultFileCommand;
            }
            set
            {
                if (_openResultFileCommand != value)
                {
                    _openResultFileCommand = value;
                    this.OnPropertyChanged("OpenResultFileCommand");
                }
            }
        }

        public VisualCommand SaveResultCommand
        {
            get
            {
                if (_saveResultCommand == null)
                {
                    _saveResultCommand = new VisualCommand(OnSaveResult);
                }
                return _saveResultCommand;
            }
            set
            {
                if (_saveResultCommand != value)
                {
                    _saveResultCommand = value;
                    this.OnPropertyChanged("SaveResultCommand");
                }
            }
        }

        #endregion 命令
        #endregion

        #region Methods
        /// <summary>
        /// Starts an import of filePath into the given account. The handlers are attached before
        /// importer.Import is called, so events raised during that call still reach this view
        /// model. The previous result and HasResultFile are cleared first, so the open and save
        /// commands cannot act on a file left by an earlier run.
        /// </summary>
        public void Import(AccountObject accountObject, ExternalReportType externalReportType, string filePath)
        {
            _customTimer.Start();
            AccountObject = accountObject;
            ProgressValue = _initProgressValue;
            CurrentStepInfo = "开始导入...";
            _isCompleted = false;
            ImportManager importer = new ImportManager(externalReportType);
            importer.ImportCompleted += (sender, e) =>
            {
                _importResult = e.ImportResult;
                // A result file counts only when it is named and still exists on disk; this is
                // computed before OnImportCompleted runs, so the flag is already set when the view
                // switches.
                HasResultFile = _importResult != null && !string.IsNullOrEmpty(_importResult.ResultFileName) && File.Exists(_importResult.ResultFileName);
                this.OnImportCompleted(e);
            };
            importer.ImportProgress += (sender, e) =>
            {
                RefreshProgressValue(e);
            };
            _importResult = null;
            HasResultFile = false;
            // AccountObject was set from the argument above, so its Key is that of the account
            // passed in.
            importer.Import(AccountObject.Key, filePath);
        }

        /// <summary>
        /// Both branches mark the import finished and relabel the button as close. Only the success
        /// branch fills the result rows. The bar is then forced to 100, the query cache is cleared
        /// and an account-structure change is broadcast, all of which happen even after an error.
        /// </summary>
        private void OnImportCompleted(EntityImportCompletedEventArgs args)
        {
            _customTimer.Stop();
            if (args.Error != null)
            {
                _isCompleted = true;
                CancelText = "关闭";
                this.CurrentStepInfo = String.Format("发生了错误,操作未完成！[{0}]", ExceptionFriendlyMessageProvider.GetFriendlyMessage(args.Error));
            }
            else
            {
                _isCompleted = true;
                CancelText = "关闭";
                this.CurrentStepInfo = "导入结束!";
                ShowResult(args);
            }
            ProgressValue = _endProgressValue;
            DistributeQueryCache.Clear();
            CurrentContext.NotifyManager.Nofity(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
        }
        /// <summary>
        /// Switches to the result state only when there is no error, a result exists, at least one
        /// row is present and the view switcher has the expected type; otherwise the progress view
        /// stays as it is.
        /// </summary>
        private void ShowResult(EntityImportCompletedEventArgs args)
        {
            if (args.Error == null)
            {
                if (args.ImportResult != null)
                {
                    this.RefreshProgressState(args.ImportResult);
                    if (this.ImportResults.Any())
                    {
                        if (ImportFromCsvProgressViewSwitcher!=null)
                        {
                            ImportFromCsvProgressViewSwitcher.GoToResultState();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the counts for each entity type in the result into its row, adding a row for any
        /// type not seeded by Init. A null value leaves that row's existing counts untouched.
        /// </summary>
        private void RefreshProgressState(Normezo.Punchline.Feature.ImportResult result)
        {
            if (result == null)
            {
                return;
            }
            foreach (var pair in result.Results)
            {
                ImportFromCsvResultItem item = ImportResults.FirstOrDefault(p => p.EntityType == pair.Key);
                if (item == null)
                {
                    item = new ImportFromCsvResultItem();
                    item.EntityType = pair.Key;
                    ImportResults.Add(item);
                }
                if (pair.Value != null)
                {
                    item.TotalCount = pair.Value.TotalCount;
                    item.AddedCount = pair.Value.AddedCount;
                    item.EditedCount = pair.Value.EditedCount;
                    item.SuccessCount = pair.Value.SuccessCount;
                    item.FailedCount = pair.Value.FailedCount;
                }
            }
        }
        /// <summary>
        /// 更新进度条相关的显示内容
        /// </summary>
        /// <param name="args"></param>
        private void RefreshProgressValue(ImportProgressedEventArgs args)
        {
            // Handles one progress event. The reading and reporting phases carry no counts, so
            // each event moves the bar a fixed fifth of its band. The importing phase derives the
            // position from the number of processed rows.
            double start;
            double end;
            double length;
            switch (args.Phase)
            {
                case UploadPhase.Reading:
                    //初始阶段
                    CurrentStepInfo = "正在解析文件...";
                    start = _readingStartProgressValue;
                    end = _importingStartProgressVlaue;
                    length = end - start;

                    // Band length is 20 − 10 = 10, so each reading event adds 2: 10 → 12 → 14, and
                    // so on; the cap holds the bar at 20 from the fifth event onward.
                    double readingValue = length / 5;

                    double currentProgressValue1 = ProgressValue + readingValue;

                    if (currentProgressValue1 > end)
                    {
                        currentProgressValue1 = end;
                    }
                    ProgressValue = currentProgressValue1;
                    break;
                case UploadPhase.Importing:
                    CurrentStepInfo = string.Format("正在处理{0}...", DisplayNameProvider.GetEntityTypeDisplayName(args.EntityType));
                    start = _importingStartProgressVlaue;
                    end = _reportingStartProgressVlaue;
                    length = end - start;
                    if (args.CurrentResult != null)
                    {
                        // Failed plus succeeded rows are the processed rows; the sums run over
                        // every entity type in the current result.
                        int totalFail = args.CurrentResult.Results.Sum(p => p.Value.FailedCount);
                        int totalSuccess = args.CurrentResult.Results.Sum(p => p.Value.SuccessCount);
                        int totalCount = args.CurrentResult.Results.Sum(p => p.Value.TotalCount);
                        double currentValue = 0.0;
                        // With no rows counted yet the bar stays at the band start, and the check
                        // also keeps the division below from dividing by zero.
                        if (totalCount == 0)
                        {
                            currentValue = start;
                        }
                        else

                            currentValue = (double)(totalFail + totalSuccess) / (double)totalCount * length + start;
                        ProgressValue = currentValue;
                    }
                    // Updates the result rows on every importing event, so the counts grow while
                    // the import runs.
                    RefreshProgressState(args.CurrentResult);
                    break;
                case UploadPhase.Reporting:
                    CurrentStepInfo = ("正在生成结果...");
                    start = _reportingStartProgressVlaue;
                    end = _endProgressValue;
                    length = end - start;

                    // Adds 2 per event starting from the current bar value, not from 90, and is
                    // capped at 100; for example, 90 goes to 92.
                    double reporingValue = length / 5;
                    double currentProgressValue2 = ProgressValue + reporingValue;

                    if (currentProgressValue2 > end)
                    {
                        currentProgressValue2 = end;
                    }
                    ProgressValue = currentProgressValue2;
                    break;
                default:
                    Debug.WriteLine("未处理的类型！");
                    break;

            }

        }

        /// <summary>
        /// Once the import is finished the button acts as close and raises Cancel at once; while it
        /// is still running, the user must first confirm in a dialog. In both cases this method
        /// only raises the event, and its subscribers decide what happens next.
        /// </summary>
        private void OnCancel()
        {
            if (_isCompleted)
            {
                RaiseCancelEvent();
            }
            else
            {
                if (MessageBox.Show("确定取消?", "取消导入", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    RaiseCancelEvent();
                }
            }
        }

        public event EventHandler Cancel;
        /// <summary>
        /// The null check covers the case where no handler is attached, so raising the event with
        /// no subscribers does nothing.
        /// </summary>
        private void RaiseCancelEvent()
        {
            if (Cancel != null)
            {
                Cancel(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Checks that the file still exists right before opening it, because it could have been
        /// removed after the completion handler set HasResultFile.
        /// </summary>
        private void OnOpenResultFile()
        {
            if (_importResult != null)
            {
                if (!string.IsNullOrEmpty(_importResult.ResultFileName) && File.Exists(_importResult.ResultFileName))
                {
                    Process.Start(_importResult.ResultFileName);
                }
            }
        }

        /// <summary>
        /// Asks for a destination limited to .csv files and copies the result file there on an
        /// AsyncWorker, so the copy runs off the calling thread. The overwrite flag lets the copy
        /// replace a file the user chose in the dialog.
        /// </summary>
        private void OnSaveResult()
        {
            if (_importResult != null)
            {
                if (!string.IsNullOrEmpty(_importResult.ResultFileName) && File.Exists(_importResult.ResultFileName))
                {
                    SaveFileDialog sfg = new SaveFileDialog();
                    sfg.Filter = "csv file|*.csv";
                    sfg.Title = "导入结果另存为";
                    if (sfg.ShowDialog() == true)
                    {
                        //保存文件
                        string fileAddress = sfg.FileName;
                        AsyncWorker worker = new AsyncWorker(true);
                        // The lambda reads the _importResult field when the worker runs, not when
                        // it is created.
                        worker.DoWork += (p1, p2) => File.Copy(_importResult.ResultFileName, fileAddress, true);
                        worker.Run();

                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Assigned from outside; ShowResult only uses it when it is an
        /// ImportFromCsvProgressViewSwitcher.
        /// </summary>
        public IViewSwitcher ViewSwitcher { get; set; }
        /// <summary>
        /// The as cast gives null when the assigned switcher has any other type, and ShowResult
        /// then skips the switch to the result state.
        /// </summary>
        public ImportFromCsvProgressView.ImportFromCsvProgressViewSwitcher ImportFromCsvProgressViewSwitcher
        {
            get
            {
                return ViewSwitcher as ImportFromCsvProgressView.ImportFromCsvProgressViewSwitcher;
            }
        }
    }

    /// <summary>
    /// One bindable row of import counts for a single entity type. Each setter raises a change
    /// notification only when its value actually changes, so RefreshProgressState can reassign
    /// unchanged counts without causing extra UI updates.
    /// </summary>
    public class ImportFromCsvResultItem : BaseModel
    {
        private int _addedCount;
        private int _editedCount;
        private int _failedCount;
        private int _successCount;
        private int _totalCount;
        private EntityType _entityType;

        /// <summary>
        /// Total rows of this entity type; the importing phase sums these totals across all types
        /// to place the progress bar.
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                if (_totalCount != value)
                {
                    _totalCount = value;
                    OnPropertyChanged("TotalCount");
                }
            }
        }

        public int AddedCount
        {
            get { return _addedCount; }
            set
            {
                if (_addedCount != value)
                {
                    _addedCount = value;
                    OnPropertyChanged("AddedCount");
                }
            }
        }

        public int EditedCount
        {
            get { return _editedCount; }
            set
            {
                if (_editedCount != value)
                {
                    _editedCount = value;
                    OnPropertyChanged("EditedCount");
                }
            }
        }

        public int SuccessCount
        {
            get { return _successCount; }
            set
            {
                if (_successCount != value)
                {
                    _successCount = value;
                    OnPropertyChanged("SuccessCount");
                }
            }
        }

        public int FailedCount
        {
            get { return _failedCount; }
            set
            {
                if (_failedCount != value)
                {
                    _failedCount = value;
                    OnPropertyChanged("FailedCount");
                }
            }
        }

        public EntityType EntityType
        {
            get { return _entityType; }
            set
            {
                if (_entityType != value)
                {
                    _entityType = value;
                    OnPropertyChanged("EntityType");
                }
            }
        }

    }
}
