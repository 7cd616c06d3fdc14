/*
 * Counts the account, campaign, ad group, keyword and ad entities in a chosen range whose sync
 * status is non-zero, then uploads them and reports progress. Check stores the range selector and
 * starts one asynchronous count query for each entity kind. Each result handler removes its kind
 * from a pending list, and the handler that empties the list marks the check finished, which
 * drives the confirm command. Confirming switches the view state and calls Upload. Upload builds
 * one upload manager, for a full account or for selected campaigns, and routes its Uploading and
 * UploadCompleted events into per-kind UploadResult rows, a staged progress value and a
 * stopwatch-driven elapsed time. Check must run before Upload, the queries and the change-password
 * command, because they all read the stored selector.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Controls.Primitives;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.UICommon;
using IFilter = Ralnotro.Lannemex.Punchline.EntityQuery.IFilter;
using System.Windows.Threading;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// View model for the check-then-upload window; it implements IViewSwitchable through the
    /// ViewSwitcher property and a Closed event that both close commands raise.
    /// </summary>
    public class UploadProcessViewModel : BaseViewModel, IViewSwitchable
    {
        #region Private Fields

        /// <summary>
        /// Bound rows for the result grid. The constructor adds the five per-kind UploadResult
        /// fields once; after that the rows are updated in place through those fields and never
        /// re-added or removed.
        /// </summary>
        private readonly ObservableCollection<UploadResult> _uploadResults = new ObservableCollection<UploadResult>();
        private int _accountCountNotToBeUpload;
        private int _accountCountToBeUpload;
        /// <summary>
        /// Stored by Check and read by the queries, Upload and the change-password command; it
        /// stays null until Check has run.
        /// </summary>
        private AccountRangeSelectorViewModel _accountRangeSelectorViewModel;
        private int _accountTotalCount;
        /// <summary>
        /// Each of the five per-kind result fields is the same instance that is placed in
        /// UploadResults, so writing counts to it updates the matching grid row; Name holds a fixed
        /// display label.
        /// </summary>
        private UploadResult _accountUploadResult = new UploadResult() { Name = "账户" };
        private int _adCountNotToBeUpload;
        private int _adCountToBeUpload;
        private int _adGroupCountNotToBeUpload;
        private int _adGroupCountToBeUpload;
        private int _adGroupTotalCount;
        private UploadResult _adGroupUploadResult = new UploadResult() { Name = "推广组" };
        private int _adTotalCount;
        private UploadResult _adUploadResult = new UploadResult() { Name = "创意" };
        private int _campaignCountNotToBeUpload;
        private int _campaignCountToBeUpload;
        private int _campaignTotalCount;
        private VisualCommand _checkClosedCommand;
        private VisualCommand _checkConfirmedCommand;
        /// <summary>
        /// Check progress is never set to an intermediate value; it goes from its initial value
        /// straight to 100 when the last count handler runs.
        /// </summary>
        private double _checkProgressValue;
        private VisualCommand _exportErrorCommand;
        private bool _isCheckFinished;
        private int _keywordCountNotToBeUpload;
        private int _keywordCountToBeUpload;
        private int _keywordTotalCount;
        /// <summary>
        /// Measures elapsed upload time: Upload starts it, OnUploadCompleted stops it, and every
        /// timer tick reads it.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private VisualCommand _processCloseCommand;
        private int _totalCountNotToBeUpload;
        private int _totalCountToBeUpload;
        private UploadResult _campaignUploadResult = new UploadResult() { Name = "推广计划" };
        private UploadResult _keywordUploadResult = new UploadResult() { Name = "关键词" };
        /// <summary>
        /// Holds the one manager created by Upload; BeforeProcessClose cancels it when it is set.
        /// </summary>
        private BaseUploadManager _uploadManager;
        private double _uploadProgressValue;
        private IViewSwitcher _viewSwitcher;
        private bool _isUploadFinished;
        private EntityType _currentProcessingEntityType;
        private string _downloadRangeDescription;
        private string _currentCheckStepInfo;
        private string _currentUploadStepInfo;
        /// <summary>
        /// Set true only when the upload error is an AuthorizationException, set false for any
        /// other error, and left unchanged on success.
        /// </summary>
        private bool _isPasswordWrong;
        private VisualCommand _changePasswordCommand;
        private string _uploadResultErrorMessage;
        /// <summary>
        /// Copied from the stopwatch on each timer tick while the upload runs.
        /// </summary>
        private TimeSpan _costTime;
        private string _accountResultNote;
        private string _campaignResultNote;
        private string _adgroupResultNote;
        private string _keywordResultNote;
        private string _adResultNote;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread it was created on, so Timer_Tick
        /// can set the bound CostTime property directly.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        #endregion

        #region Ctor

        /// <summary>
        /// Fills the five result rows and configures the elapsed-time timer; the timer is not
        /// started here.
        /// </summary>
        public UploadProcessViewModel()
        {
            InitUploadResults();
            this.Init();
        }

        private void Init()
        {
            // 500000 ticks of 100 ns each is 50 ms, so once the timer starts, CostTime refreshes
            // about twenty times a second.
            Timer.Interval = new TimeSpan(500000);
            // The handler is attached only here, and Start and Stop only toggle the timer, so the
            // handler never runs twice per tick.
            Timer.Tick += new EventHandler(Timer_Tick);
        }
        private void InitUploadResults()
        {
            // The order of these calls sets the row order in the grid: account, campaign, ad
            // group, keyword, ad.
            UploadResults.Add(_accountUploadResult);
            UploadResults.Add(_campaignUploadResult);
            UploadResults.Add(_adGroupUploadResult);
            UploadResults.Add(_keywordUploadResult);
            UploadResults.Add(_adUploadResult);
        }

        /// <summary>
        /// Computed from the stored selector, so it raises no change of its own; Check raises
        /// CurrentAccountName after it stores the selector. The property returns an empty string
        /// before Check has run or when the selector has no account object.
        /// </summary>
        public string CurrentAccountName
        {
            get
            {
                return _accountRangeSelectorViewModel == null || _accountRangeSelectorViewModel.AccountObject == null ? string.Empty : _accountRangeSelectorViewModel.AccountObject.Name;
            }
        }
        public string CurrentCheckStepInfo
        {
            get
            {
                return _currentCheckStepInfo;
            }
            set
            {
                if (_currentCheckStepInfo != value)
                {
                    _currentCheckStepInfo = value;
                    OnPropertyChanged("CurrentCheckStepInfo");
                }
            }
        }
        /// <summary>
        /// Changing this also refreshes the confirm command, although that command's state depends
        /// only on IsCheckFinished.
        /// </summary>
        public int TotalCountToBeUpload
        {
            get
            {
                return _totalCountToBeUpload;
            }
            set
            {
                if (_totalCountToBeUpload != value)
                {
                    _totalCountToBeUpload = value;
                    OnPropertyChanged("TotalCountToBeUpload");
                    RefreshCheckConfirmedCommandStatus();
                }
            }
        }
        public int TotalCountNotToBeUpload
        {
            get
            {
                return _totalCountNotToBeUpload;
            }
            set
            {
                if (_totalCountNotToBeUpload != value)
                {
                    _totalCountNotToBeUpload = value;
                    OnPropertyChanged("TotalCountNotToBeUpload");
                }
            }
        }
        public ObservableCollection<UploadResult> UploadResults
        {
            get
            {
                return _uploadResults;
            }
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Assigned once per instance by one of the two upload paths; it is null before Upload, and
        /// BeforeProcessClose tests for that.
        /// </summary>
        protected BaseUploadManager UploadManager
        {
            get
            {
                return _uploadManager;
            }
            set
            {
                _uploadManager = value;
            }
        }


        #endregion

        #region Binding Properties

        #region CheckProgress Related

        public double CheckProgressValue
        {
            get
            {
                return _checkProgressValue;
            }
            set
            {
                if (_checkProgressValue != value)
                {
                    _checkProgressValue = value;
                    OnPropertyChanged("CheckProgressValue");
                }
            }
        }

        /// <summary>
        /// Setting this true is what makes RefreshCheckConfirmedCommandStatus pass true to the
        /// confirm command.
        /// </summary>
        public bool IsCheckFinished
        {
            get
            {
                return _isCheckFinished;
            }
            set
            {
                if (_isCheckFinished != value)
                {
                    _isCheckFinished = value;
                    OnPropertyChanged("IsCheckFinished");

                    RefreshCheckConfirmedCommandStatus();
                }
            }
        }

        #endregion CheckProgress Related

        #region UploadProgress Related


        public string CurrentUploadStepInfo
        {
            get
            {
                return _currentUploadStepInfo;
            }
            set
            {
                if (_currentUploadStepInfo != value)
                {
                    _currentUploadStepInfo = value;
                    OnPropertyChanged("CurrentUploadStepInfo");
                }
            }
        }

        /// <summary>
        /// Set to an empty string after an upload with no failures and to a fixed hint when any row
        /// reports failures. It is not touched when the upload ends with an error.
        /// </summary>
        public string UploadResultErrorMessage
        {
            get
            {
                return _uploadResultErrorMessage;
            }
            set
            {
                if (_uploadResultErrorMessage != value)
                {
                    _uploadResultErrorMessage = value;
                    OnPropertyChanged("UploadResultErrorMessage");
                }
            }
        }
        /// <summary>
        /// Progress moves in stages: 10 at begin, 10 to 20 while calculating, 20 to 30 after
        /// calculation, and 30 to 100 while processing. OnUploadCompleted then forces it to 100.
        /// </summary>
        public double UploadProgressValue
        {
            get
            {
                return _uploadProgressValue;
            }
            set
            {
                if (_uploadProgressValue != value)
                {
                    _uploadProgressValue = value;
                    OnPropertyChanged("UploadProgressValue");
                }
            }
        }

        /// <summary>
        /// Once this is true, RefreshProgress ignores further Uploading events, so a late event
        /// cannot move the bar back from 100.
        /// </summary>
        public bool IsUploadFinished
        {
            get
            {
                return _isUploadFinished;
            }
            set
            {
                if (_isUploadFinished != value)
                {
                    _isUploadFinished = value;
                    OnPropertyChanged("IsUploadFinished");
                }
            }
        }

        /// <summary>
        /// EntityType.None during the begin and calculating stages; otherwise the kind reported by
        /// the latest Processing event.
        /// </summary>
        protected EntityType CurrentProcessingEntityType
        {
            get
            {
                return _currentProcessingEntityType;
            }
            set
            {
                if (_currentProcessingEntityType != value)
                {
                    _currentProcessingEntityType = value;
                    OnPropertyChanged("CurrentProcessingEntityType");
                }
            }
        }
        /// <summary>
        /// Text summary of the range chosen in Check: the full account, none, or the first campaign
        /// name with a count.
        /// </summary>
        public string DownloadRangeDescription
        {
            get
            {
                return _downloadRangeDescription;
            }
            set
            {
                if (_downloadRangeDescription != value)
                {
                    _downloadRangeDescription = value;
                    OnPropertyChanged("DownloadRangeDescription");
                }
            }
        }


        public bool IsPasswordWrong
        {
            get
            {
                return _isPasswordWrong;
            }
            set
            {
                if (_isPasswordWrong != value)
                {
                    _isPasswordWrong = value;
                    OnPropertyChanged("IsPasswordWrong");
                }
            }
        }

        public TimeSpan CostTime
        {
            get
            {
                return _costTime;
            }
            set
            {
                if (_costTime != value)
                {
                    _costTime = value;
                    OnPropertyChanged("CostTime");
                }
            }
        }

        protected Stopwatch Stopwatch
        {
            get
            {
                return _stopwatch;
            }
        }
        /// <summary>
        /// The stopwatch and this timer are toggled together by StartCalculatedCostTime and
        /// StopCalculateCostTime so that CostTime follows the elapsed upload time.
        /// </summary>
        protected DispatcherTimer Timer
        {
            get
            {
                return _timer;
            }
        }
        #endregion UploadProgress Related

        #region Command

        /// <summary>
        /// Created disabled on first read. The refresh called right after creation reads this
        /// getter again; that call does not recurse because the field is already assigned, so the
        /// second read simply returns it.
        /// </summary>
        public VisualCommand CheckConfirmedCommand
        {
            get
            {
                if (_checkConfirmedCommand == null)
                {
                    _checkConfirmedCommand = new VisualCommand(OnCheckConfirm, false);
                    RefreshCheckConfirmedCommandStatus();
                }

                return _checkConfirmedCommand;
            }
            set
            {
                if (_checkConfirmedCommand != value)
                {
                    _checkConfirmedCommand = value;
                    OnPropertyChanged("CheckConfirmedCommand");
                }
            }
        }

        public VisualCommand CheckClosedCommand
        {
            get
            {
                return _checkClosedCommand ?? (_checkClosedCommand = new VisualCommand(OnCheckClosed));
            }
            set
            {
                if (_checkClosedCommand != value)
                {
                    _checkClosedCommand = value;
                    OnPropertyChanged("CheckClosedCommand");
                }
            }
        }
        /// <summary>
        /// Created disabled; OnUploadCompleted passes true to it once the upload has finished,
        /// whether it succeeded or failed.
        /// </summary>
        public VisualCommand ExportErrorCommand
        {
            get
            {
                if (_exportErrorCommand == null)
                {
                    _exportErrorCommand = new VisualCommand(OnExportResult, false);
                    RefreshExportErrorCommandStatus(false);
                }
                return _exportErrorCommand;
            }
            set
            {
                if (_exportErrorCommand != value)
                {
                    _exportErrorCommand = value;
                    OnPropertyChanged("ExportErrorCommand");
                }
            }
        }
        /// <summary>
        /// Close command for the upload stage; see OnProcessClosed for the cleanup it does.
        /// </summary>
        public VisualCommand ProcessCloseCommand
        {
            get
            {
                return _processCloseCommand ?? (_processCloseCommand = new VisualCommand(OnProcessClosed));
            }
            set
            {
                if (_processCloseCommand != value)
                {
                    _processCloseCommand = value;
                    OnPropertyChanged("ProcessCloseCommand");
                }
            }
        }

        /// <summary>
        /// Opens the account edit window for the checked account. It reads the stored selector, so
        /// Check must have run first.
        /// </summary>
        public VisualCommand ChangePasswordCommand
        {
            get
            {
                return _changePasswordCommand ?? (_changePasswordCommand = new VisualCommand(OnChangePassword));
            }
            set
            {
                if (_changePasswordCommand != value)
                {
                    _changePasswordCommand = value;
                    OnPropertyChanged("ChangePasswordCommand");
                }
            }
        }

        #endregion Command

        /// <summary>
        /// Unlike most properties here, each result-note setter raises a change on every
        /// assignment, even when the value is the same.
        /// </summary>
        public string AccountResultNote
        {
            get
            {
                return _accountResultNote;
            }
            set
            {
                _accountResultNote = value;
                OnPropertyChanged("AccountResultNote");
            }
        }


        public string CampaignResultNote
        {
            get
            {
                return _campaignResultNote;
            }
            set
            {
                _campaignResultNote = value;
                OnPropertyChanged("CampaignResultNote");
            }
        }


        public string AdgroupResultNote
        {
            get
            {
                return _adgroupResultNote;
            }
            set
            {
                _adgroupResultNote = value;
                OnPropertyChanged("AdgroupResultNote");
            }
        }


        public string KeywordResultNote
        {
            get
            {
                return _keywordResultNote;
            }
            set
            {
                _keywordResultNote = value;
                OnPropertyChanged("KeywordResultNote");
            }
        }


        public string AdResultNote
        {
            get
            {
                return _adResultNote;
            }
            set
            {
                _adResultNote = value;
                OnPropertyChanged("AdResultNote");
            }
        }


        /// <summary>
        /// Each count-to-upload property is written by its handler in DoCheck from the count
        /// query's TotalCount; a positive value also starts the matching conflict query.
        /// </summary>
        public int AccountCountToBeUpload
        {
            get
            {
                return _accountCountToBeUpload;
            }
            set
            {
                if (_accountCountToBeUpload != value)
                {
                    _accountCountToBeUpload = value;
                    OnPropertyChanged("AccountCountToBeUpload");
                }
            }
        }

        public int CampaignCountToBeUpload
        {
            get
            {
                return _campaignCountToBeUpload;
            }
            set
            {
                if (_campaignCountToBeUpload != value)
                {
                    _campaignCountToBeUpload = value;
                    OnPropertyChanged("CampaignCountToBeUpload");
                }
            }
        }

        public int AdGroupCountToBeUpload
        {
            get
            {
                return _adGroupCountToBeUpload;
            }
            set
            {
                if (_adGroupCountToBeUpload != value)
                {
                    _adGroupCountToBeUpload = value;
                    OnPropertyChanged("AdGroupCountToBeUpload");
                }
            }
        }

        public int KeywordCountToBeUpload
        {
            get
            {
                return _keywordCountToBeUpload;
            }
            set
            {
                if (_keywordCountToBeUpload != value)
                {
                    _keywordCountToBeUpload = value;
                    OnPropertyChanged("KeywordCountToBeUpload");
                }
            }
        }

        public int AdCountToBeUpload
        {
            get
            {
                return _adCountToBeUpload;
            }
            set
            {
                if (_adCountToBeUpload != value)
                {
                    _adCountToBeUpload = value;
                    OnPropertyChanged("AdCountToBeUpload");
                }
            }
        }

        public int AccountCountNotToBeUpload
        {
            get
            {
                return _accountCountNotToBeUpload;
            }
            set
            {
                if (_accountCountNotToBeUpload != value)
                {
                    _accountCountNotToBeUpload = value;
                    OnPropertyChanged("AccountCountNotToBeUpload");
                }
            }
        }

        public int CampaignCountNotToBeUpload
        {
            get
            {
                return _campaignCountNotToBeUpload;
            }
            set
            {
                if (_campaignCountNotToBeUpload != value)
                {
                    _campaignCountNotToBeUpload = value;
                    OnPropertyChanged("CampaignCountNotToBeUpload");
                }
            }
        }

        public int AdGroupCountNotToBeUpload
        {
            get
            {
                return _adGroupCountNotToBeUpload;
            }
            set
            {
                if (_adGroupCountNotToBeUpload != value)
                {
                    _adGroupCountNotToBeUpload = value;
                    OnPropertyChanged("AdGroupCountNotToBeUpload");
                }
            }
        }

        public int KeywordCountNotToBeUpload
        {
            get
            {
                return _keywordCountNotToBeUpload;
            }
            set
            {
                if (_keywordCountNotToBeUpload != value)
                {
                    _keywordCountNotToBeUpload = value;
                    OnPropertyChanged("KeywordCountNotToBeUpload");
                }
            }
        }

        public int AdCountNotToBeUpload
        {
            get
            {
                return _adCountNotToBeUpload;
            }
            set
            {
                if (_adCountNotToBeUpload != value)
                {
                    _adCountNotToBeUpload = value;
                    OnPropertyChanged("AdCountNotToBeUpload");
                }
            }
        }

        public int AccountTotalCount
        {
            get
            {
                return _accountTotalCount;
            }
            set
            {
                if (_accountTotalCount != value)
                {
                    _accountTotalCount = value;
                    OnPropertyChanged("AccountTotalCount");
                }
            }
        }

        public int CampaignTotalCount
        {
            get
            {
                return _campaignTotalCount;
            }
            set
            {
                if (_campaignTotalCount != value)
                {
                    _campaignTotalCount = value;
                    OnPropertyChanged("CampaignTotalCount");
                }
            }
        }

        public int AdGroupTotalCount
        {
            get
            {
                return _adGroupTotalCount;
            }
            set
            {
                if (_adGroupTotalCount != value)
                {
                    _adGroupTotalCount = value;
                    OnPropertyChanged("AdGroupTotalCount");
                }
            }
        }

        public int KeywordTotalCount
        {
            get
            {
                return _keywordTotalCount;
            }
            set
            {
                if (_keywordTotalCount != value)
                {
                    _keywordTotalCount = value;
                    OnPropertyChanged("KeywordTotalCount");
                }
            }
        }

        public int AdTotalCount
        {
            get
            {
                return _adTotalCount;
            }
            set
            {
                if (_adTotalCount != value)
                {
                    _adTotalCount = value;
                    OnPropertyChanged("AdTotalCount");
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns null when ViewSwitcher is unset or is of another type, so callers test for null
        /// before using it.
        /// </summary>
        public UploadProcessView.UploadProcessViewSwitcher UploadProcessViewSwitcher
        {
            get
            {
                return ViewSwitcher as UploadProcessView.UploadProcessViewSwitcher;
            }
        }

        /// <summary>
        /// Assigned by the owner of this view model; this class only reads it through
        /// UploadProcessViewSwitcher.
        /// </summary>
        public IViewSwitcher ViewSwitcher
        {
            get
            {
                return _viewSwitcher;
            }
            set
            {
                if (_viewSwitcher != value)
                {
                    _viewSwitcher = value;
                    OnPropertyChanged("ViewSwitcher");
                }
            }
        }

        #region IViewSwitchable

        /// <summary>
        /// Raised by both close commands, with this view model as the sender.
        /// </summary>
        public event EventHandler Closed;


        private void RaiseClosedEvent()
        {
            // Closed is null when nobody has subscribed, and invoking a null delegate would throw
            // NullReferenceException.
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Event Handlers

        #region Check Event Handlers

        /// <summary>
        /// Moves the view to its upload state when the switcher is the upload-specific kind, then
        /// starts the upload; Upload runs even when no such switcher is present.
        /// </summary>
        private void OnCheckConfirm()
        {
            if (UploadProcessViewSwitcher != null)
            {
                UploadProcessViewSwitcher.GoToUploadVisualState();
            }
            Upload();
        }

        /// <summary>
        /// Check-stage close: runs BeforeCheckClose, then raises Closed; nothing is cleared and no
        /// manager is cancelled on this path.
        /// </summary>
        private void OnCheckClosed()
        {
            BeforeCheckClose();
            RaiseClosedEvent();
        }
        #endregion

        #region Upload Event Handler

        private void OnExportResult()
        {
            ExportError();
        }

        /// <summary>
        /// Upload-stage close. The entity cache and the current account are cleared before
        /// AccountStructureChanged is sent, so listeners handling that message see an empty cache
        /// and no current account. The method then cancels any upload manager and raises Closed.
        /// </summary>
        private void OnProcessClosed()
        {
            EntityObjectCache.Clear();
            if (CurrentContext.CurrentAccount != null)
            {
                CurrentContext.ClearCurrentAccount();
            }
            // The notification goes out on every upload-stage close, whether or not a current
            // account had been set.
            CurrentContext.NotifyProvider.Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
            BeforeProcessClose();
            RaiseClosedEvent();
        }

        #endregion

        #region Window Events

        private void BeforeCheckClose()
        {

        }

        /// <summary>
        /// Cancels only when Upload has created a manager; if not, closing does nothing more here.
        /// </summary>
        private void BeforeProcessClose()
        {
            if (UploadManager != null)
            {
                UploadManager.Cancel();
            }
        }

        #endregion

        private void ExportError()
        {

        }

        private void OnChangePassword()
        {
            // Precondition: Check has stored the selector, because its AccountObject is passed
            // straight to the edit window.
            ManageAccountWindowProvider.ShowEditAccountWindow(_accountRangeSelectorViewModel.AccountObject);
        }

        /// <summary>
        /// Runs on the dispatcher every 50 ms while the timer is on. The stopwatch keeps counting
        /// between ticks, so CostTime trails the real elapsed time by at most one interval.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            CostTime = Stopwatch.Elapsed;
        }
        /// <summary>
        /// Called at the start of Upload. The stopwatch is not reset here, so starting it again
        /// would continue from the previous total.
        /// </summary>
        protected void StartCalculatedCostTime()
        {
            Stopwatch.Start();
            Timer.Start();
        }
        /// <summary>
        /// Called from OnUploadCompleted. No final copy is made after stopping, so CostTime can
        /// fall short of the stopwatch's final Elapsed by up to one tick interval.
        /// </summary>
        protected void StopCalculateCostTime()
        {
            Stopwatch.Stop();
            Timer.Stop();
        }

        #endregion

        #region BisinessLogic

        #region Check

        /// <summary>
        /// Entry point for the check phase. It stores the selector, publishes the account name and
        /// a range description, then starts the asynchronous count queries. The check is finished
        /// when IsCheckFinished turns true, not when this method returns.
        /// </summary>
        public void Check(AccountRangeSelectorViewModel accountRangeSelectorViewModel)
        {
            _accountRangeSelectorViewModel = accountRangeSelectorViewModel;
            OnPropertyChanged("CurrentAccountName");

            if (_accountRangeSelectorViewModel.IsDownloadFullAccount)
            {
                DownloadRangeDescription = "全账户";
            }
            else
            {
                if (accountRangeSelectorViewModel.SelectedCampaigns == null || accountRangeSelectorViewModel.SelectedCampaigns.Count == 0)
                {
                    DownloadRangeDescription = "无";
                }
                else
                {
                    // Only the first selected campaign's name is shown. For example, with three
                    // selected campaigns whose first is named A, the text combines A and 3.
                    DownloadRangeDescription = string.Format("{0} 等 {1} 个推广计划", accountRangeSelectorViewModel.SelectedCampaigns[0].Name, accountRangeSelectorViewModel.SelectedCampaigns.Count);
                }
            }
            CurrentCheckStepInfo = "正在检查...";
            DoCheck();
        }

        /// <summary>
        /// Writes the conflict note for one entity kind. A count of zero leaves the previous note
        /// as it was instead of clearing it, and any kind other than the five listed throws.
        /// </summary>
        private void SetResultNote(int invalid, EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Ad:
                    if (invalid > 0)
                        AdResultNote = string.Format("      其中{0}个创意存在冲突，暂不上传", invalid);
                    break;
                case EntityType.Account:
                    if (invalid > 0)
                        AccountResultNote = string.Format("     其中{0}个账户存在冲突，暂不上传", invalid);
                    break;
                case EntityType.AdGroup:
                    if (invalid > 0)
                        AdgroupResultNote = string.Format("     其中{0}个分组存在冲突，暂不上传", invalid);
                    break;
                case EntityType.Campaign:
                    if (invalid > 0)
                        CampaignResultNote = string.Format("        其中{0}个计划存在冲突，暂不上传", invalid);
                    break;
                case EntityType.Keyword:
                    if (invalid > 0)
                        KeywordResultNote = string.Format("     其中{0}个关键词存在冲突，暂不上传", invalid);
                    break;
                default:
                    throw new Exception("错误的实体类型！");

            }
        }
        /// <summary>
        /// Starts one count query per entity kind and treats the check as complete once all five
        /// result handlers have run, whether they ran for a real query or synchronously for a kind
        /// that was skipped.
        /// </summary>
        private void DoCheck()
        {
            // Pending kinds. Each handler removes its own kind, and the handler that empties this
            // list triggers DoCheckCompleted.
            List<EntityType> entityTypes = new List<EntityType>()
                {
                    EntityType.Account,
                    EntityType.Campaign,
                    EntityType.AdGroup,
                    EntityType.Keyword,
                    EntityType.Ad
                };

            // Completion gate shared by all handlers. For example, after the account, campaign, ad
            // group and keyword handlers have run, one entry remains and nothing happens; the ad
            // handler then removes the last entry and completion fires. It does not wait for the
            // conflict queries those handlers may have started.
            Action checkAction = () =>
                                     {
                                         if (entityTypes.Count == 0)
                                         {
                                             DoCheckCompleted();
                                         }
                                     };

            // Per-kind result handlers. Each stores TotalCount as that kind's count to upload,
            // starts a conflict-count query when the count is positive, then removes its kind from
            // the list and calls the gate.
            Dictionary<EntityType, Action<DistributeQueryResultEventArgs>> entityTypeActionsDic =
                new Dictionary<EntityType, Action<DistributeQueryResultEventArgs>>
                    {
                        {
                            EntityType.Account, e =>
                                                    {
                                                        AccountCountToBeUpload = e.Result.TotalCount;
                                                        if (AccountCountToBeUpload > 0)
                                                            QueryInvalidEntity(EntityType.Account);
                                                        entityTypes.Remove(EntityType.Account);
                                                            checkAction();
                                                    }
                                                },
                        {
                            EntityType.Campaign, e =>
                                                     {
                                                         CampaignCountToBeUpload = e.Result.TotalCount;
                                                         if (CampaignCountToBeUpload > 0)
                                                         {
                                                             QueryInvalidEntity(EntityType.Campaign);
                                                         }
                                                         entityTypes.Remove(EntityType.Campaign);
                                                         checkAction();
                                                     }
                                                 },
                        {
                            EntityType.AdGroup, e =>
                                                    {
                                                        AdGroupCountToBeUpload = e.Result.TotalCount;
                                                        if (AdGroupCountToBeUpload > 0)
                                                        {
                                                            QueryInvalidEntity(EntityType.AdGroup);
                                                        }
                                                        entityTypes.Remove(EntityType.AdGroup);
                                                        checkAction();
                                                    }
                                                },
                        {
                            EntityType.Keyword, e =>
                                                    {
                                                        KeywordCountToBeUpload = e.Result.TotalCount;
                                                        if (KeywordCountToBeUpload > 0)
                                                        {
                                                            QueryInvalidEntity(EntityType.Keyword);
                                                        }
                                                        entityTypes.Remove(EntityType.Keyword);
                                                        checkAction();
                                                    }
                                                },
                        {
                            EntityType.Ad, e =>
                                               {
                                                   AdCountToBeUpload = e.Result.TotalCount;
                                                   if (AdCountToBeUpload > 0)
                                                   {
                                                       QueryInvalidEntity(EntityType.Ad);
                                                   }
                                                   entityTypes.Remove(EntityType.Ad);
                                                   checkAction();
                                               }
                                          },
                    };
            // Query scope: the account object for a full-account check, otherwise the selected
            // campaigns. The scope's own kind is recorded for the comparison in the loop below.
            List<BaseEntityObject> rootAccounts = new List<BaseEntityObject>();

            EntityType rootAccountsEntityType = EntityType.Account;
            if (_accountRangeSelectorViewModel.IsDownloadFullAccount)
            {
                rootAccounts.Add(_accountRangeSelectorViewModel.AccountObject);
                rootAccountsEntityType = EntityType.Account;
            }
            else if (_accountRangeSelectorViewModel.IsDownloadCampaignFromExsitingList)
            {
                // Copies the selected campaigns into the base-typed scope list; both campaign
                // modes build the same scope.
                rootAccounts.AddRange(_accountRangeSelectorViewModel.SelectedCampaigns.Select(p => p).ToList());
                rootAccountsEntityType = EntityType.Campaign;
            }
            else if (_accountRangeSelectorViewModel.IsDownloadCampaignFromNewestList)
            {
                rootAccounts.AddRange(_accountRangeSelectorViewModel.SelectedCampaigns.Select(p => p).ToList());
                rootAccountsEntityType = EntityType.Campaign;
            }

            foreach (var kvp in entityTypeActionsDic)
            {
                var entityType = kvp.Key;
                // Kinds for which EntityUtility.HigherThan holds against the scope kind are not
                // queried.
                if (EntityUtility.HigherThan(entityType, rootAccountsEntityType))
                {
                    // The handler runs at once, inside this loop, with a newly constructed empty
                    // result, so that kind still counts toward the completion gate.
                    entityTypeActionsDic[entityType](new DistributeQueryResultEventArgs() { Result = new DistributeQueryResult() { } });
                }
                else
                {
                    // Gets a query manager for this kind from the factory and builds a query over
                    // the same scope, with a filter that keeps only entities whose sync status is
                    // non-zero.
                    var queryManager = EntityQueryManagerFactory.GetQueryManager(kvp.Key);
                    EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(kvp.Key, rootAccounts);
                    // No fields are requested back; only the total count is asked for.
                    query.ReturnFieldNames = new List<string>() { };
                    query.GetTotalCount = true;
                    query.Filter = GetFilter(kvp.Key);

                    // The lambda captures entityType, which is declared inside the loop body, so
                    // each handler dispatches to its own kind. It is attached before Query is
                    // called.
                    queryManager.QueryCompleted += (sender, e) => { entityTypeActionsDic[entityType](e); };
                    queryManager.Query(query, true);
                }
            }
        }

        /// <summary>
        /// Counts entities of one kind whose sync status and conflict status are both non-zero,
        /// within the same scope DoCheck uses, and passes that count to SetResultNote when the
        /// query finishes.
        /// </summary>
        private void QueryInvalidEntity(EntityType entityType)
        {
            // Rebuilds the scope exactly as DoCheck does; the two must stay in step, or the note
            // would count a different set of entities than the total.
            List<BaseEntityObject> rootAccounts = new List<BaseEntityObject>();

            EntityType rootAccountsEntityType = EntityType.Account;
            if (_accountRangeSelectorViewModel.IsDownloadFullAccount)
            {
                rootAccounts.Add(_accountRangeSelectorViewModel.AccountObject);
                rootAccountsEntityType = EntityType.Account;
            }
            else if (_accountRangeSelectorViewModel.IsDownloadCampaignFromExsitingList)
            {
                rootAccounts.AddRange(_accountRangeSelectorViewModel.SelectedCampaigns.Select(p => p).ToList());
                rootAccountsEntityType = EntityType.Campaign;
            }
            else if (_accountRangeSelectorViewModel.IsDownloadCampaignFromNewestList)
            {
                rootAccounts.AddRange(_accountRangeSelectorViewModel.SelectedCampaigns.Select(p => p).ToList());
                rootAccountsEntityType = EntityType.Campaign;
            }

            var queryManager = EntityQueryManagerFactory.GetQueryManager(entityType);
            EntityDistributeQuery query = DistributeQueryBuilder.BuildQuery(entityType, rootAccounts);
            query.ReturnFieldNames = new List<string>() { };
            query.GetTotalCount = true;
            query.Filter = GetInvalidFilter(entityType);

            // Sets the note whenever this query completes, which can be after DoCheckCompleted has
            // already run.
            queryManager.QueryCompleted += (sender, e) =>
            {
                SetResultNote(e.Result.TotalCount, entityType);
            };
            queryManager.Query(query, true);
        }

        /// <summary>
        /// Builds the filter And(Or(And(SyncStatus != 0, ConflictStatus != 0))). The two outer
        /// groups each hold a single child, so the result is the same as the inner conjunction.
        /// </summary>
        private FilterGroup GetInvalidFilter(EntityType entityType)
        {
            FilterGroup totalFilterGroup = new FilterGroup();
            totalFilterGroup.FilterType = FilterType.And;

            FilterGroup rootFilterGroup = new FilterGroup();
            rootFilterGroup.FilterType = FilterType.Or;

            FilterGroup allFilterGroup = new FilterGroup();
            allFilterGroup.FilterType = FilterType.And;
            allFilterGroup.Filters = new List<IFilter>();

            // The field name is qualified by the entity kind, for example Keyword.SyncStatus for
            // keywords.
            string fieldSyncStatus = string.Empty;
            switch (entityType)
            {
                case EntityType.Account:
                    fieldSyncStatus = "Account.SyncStatus";
                    break;
                case EntityType.Campaign:
                    fieldSyncStatus = "Campaign.SyncStatus";
                    break;
                case EntityType.AdGroup:
                    fieldSyncStatus = "AdGroup.SyncStatus";
                    break;
                case EntityType.Keyword:
                    fieldSyncStatus = "Keyword.SyncStatus";
                    break;
                case EntityType.Ad:
                    fieldSyncStatus = "Ad.SyncStatus";
                    break;
                default:
                    fieldSyncStatus = string.Empty;
                    break;
            }

            IFilter filter1 = null;
            // The returned filter is cast to NotEqualFilter so its comparison value can be set to
            // a byte zero; filter1, returned through the out parameter, is the filter added to the
            // group below.
            NotEqualFilter equalFilter1 = UIFilterFactory.Get(CompareType.NotEqual, fieldSyncStatus, out filter1) as NotEqualFilter;
            equalFilter1.Value = (byte)0;


            string fieldConflictStatus = string.Empty;
            switch (entityType)
            {
                case EntityType.Account:
                    fieldConflictStatus = "Account.ConflictStatus";
                    break;
                case EntityType.Campaign:
                    fieldConflictStatus = "Campaign.ConflictStatus";
                    break;
                case EntityType.AdGroup:
                    fieldConflictStatus = "AdGroup.ConflictStatus";
                    break;
                case EntityType.Keyword:
                    fieldConflictStatus = "Keyword.ConflictStatus";
                    break;
                case EntityType.Ad:
                    fieldConflictStatus = "Ad.ConflictStatus";
                    break;
                default:
                    fieldConflictStatus = string.Empty;
                    break;
            }

            IFilter filter2 = null;
            // Same construction for the conflict-status field.
            NotEqualFilter equalFilter2 = UIFilterFactory.Get(CompareType.NotEqual, fieldConflictStatus, out filter2) as NotEqualFilter;
            equalFilter2.Value = (byte)0;


            // Both conditions go into the And group, so an entity is counted only when both
            // statuses are non-zero.
            allFilterGroup.Filters.Add(filter1);
            allFilterGroup.Filters.Add(filter2);

            rootFilterGroup.Filters = new List<IFilter>();
            rootFilterGroup.Filters.Add(allFilterGroup);

            totalFilterGroup.Filters = new List<IFilter>();
            totalFilterGroup.Filters.Add(rootFilterGroup);

            return totalFilterGroup;

        }

        /// <summary>
        /// Same nested shape as GetInvalidFilter, but with only the sync-status condition, so it
        /// counts every entity of the kind whose sync status is non-zero, in conflict or not.
        /// </summary>
        private FilterGroup GetFilter(EntityType entityType)
        {
            FilterGroup totalFilterGroup = new FilterGroup();
            totalFilterGroup.FilterType = FilterType.And;

            FilterGroup rootFilterGroup = new FilterGroup();
            rootFilterGroup.FilterType = FilterType.Or;

            FilterGroup allFilterGroup = new FilterGroup();
            allFilterGroup.FilterType = FilterType.And;
            allFilterGroup.Filters = new List<IFilter>();

            string fieldSyncStatus = string.Empty;
            switch (entityType)
            {
                case EntityType.Account:
                    fieldSyncStatus = "Account.SyncStatus";
                    break;
                case EntityType.Campaign:
                    fieldSyncStatus = "Campaign.SyncStatus";
                    break;
                case EntityType.AdGroup:
                    fieldSyncStatus = "AdGroup.SyncStatus";
                    break;
                case EntityType.Keyword:
                    fieldSyncStatus = "Keyword.SyncStatus";
                    break;
                case EntityType.Ad:
                    fieldSyncStatus = "Ad.SyncStatus";
                    break;
                default:
                    fieldSyncStatus = string.Empty;
                    break;
            }

            IFilter filter1 = null;
            NotEqualFilter equalFilter1 = UIFilterFactory.Get(CompareType.NotEqual, fieldSyncStatus, out filter1) as NotEqualFilter;
            equalFilter1.Value = (byte)0;

            allFilterGroup.Filters.Add(filter1);

            rootFilterGroup.Filters = new List<IFilter>();
            rootFilterGroup.Filters.Add(allFilterGroup);

            totalFilterGroup.Filters = new List<IFilter>();
            totalFilterGroup.Filters.Add(rootFilterGroup);

            return totalFilterGroup;

        }

        /// <summary>
        /// Called once, by the handler that empties the pending list. It sets check progress to 100
        /// and sets IsCheckFinished, which refreshes the confirm command.
        /// </summary>
        private void DoCheckCompleted()
        {
            CheckProgressValue = 100;
            IsCheckFinished = true;

            CurrentCheckStepInfo = "检查完毕!";
        }

        /// <summary>
        /// Passes IsCheckFinished to the confirm command, so the command follows the check state
        /// and nothing else.
        /// </summary>
        private void RefreshCheckConfirmedCommandStatus()
        {
            CheckConfirmedCommand.RaiseCanExecute(IsCheckFinished);
        }

        #endregion Check

        #region Upload

        /// <summary>
        /// Starts the cost timer, then chooses the upload path by range mode: full account or
        /// selected existing campaigns.
        /// </summary>
        public void Upload()
        {
            StartCalculatedCostTime();
            if (_accountRangeSelectorViewModel.IsDownloadFullAccount)
            {
                UploadFullAccount();
            }
            else if (_accountRangeSelectorViewModel.IsDownloadCampaignFromExsitingList)
            {
                UploadFromExsitingCampaigns(_accountRangeSelectorViewModel.SelectedCampaigns);
            }
            else
            {
                // Any other range mode ends here with InvalidOperationException.
                throw new InvalidOperationException("不支持的类型！");
            }
        }

        /// <summary>
        /// Uploads only the given campaigns. It creates a CommonUploadManager, attaches its events,
        /// and passes an UploadQuery that names the account, the campaign keys and Campaign as the
        /// source kind.
        /// </summary>
        private void UploadFromExsitingCampaigns(List<CampaignObject> selectedCampaigns)
        {
            CommonUploadManager uploadManager = new CommonUploadManager();
            // Only one upload is expected per view model instance; a second call to Upload fails
            // this assertion in debug builds.
            Debug.Assert(UploadManager == null);
            UploadManager = uploadManager;

            // All three handlers are attached before the upload starts; OperationCanceled gets a
            // handler that does nothing.
            UploadManager.Uploading += (sender, e) =>
                                           {
                                               OnUploadProcessing(e);
                                           };
            UploadManager.OperationCanceled += (param0, param1) =>
                                                   {
                                                   };
            UploadManager.UploadCompleted += (sender, e) => OnUploadCompleted(e);

            UploadQuery uploadQuery = new UploadQuery();
            uploadQuery.AccountKey = _accountRangeSelectorViewModel.AccountObject.Key;
            uploadQuery.SourceKeys = selectedCampaigns.Select(p => p.Key).ToList();
            uploadQuery.SourceType = EntityType.Campaign;
            // Copies the account's save-password flag onto the manager before the upload starts.
            uploadManager.IsSavePassword = _accountRangeSelectorViewModel.AccountObject.AccountEntity.IsSavePassword;

            uploadManager.Upload(uploadQuery);
        }

        /// <summary>
        /// Same wiring as the campaign path, but with UploadAllManager and an UploadAllQuery that
        /// carries only the account key.
        /// </summary>
        private void UploadFullAccount()
        {
            UploadAllManager uploadManager = new UploadAllManager();
            Debug.Assert(UploadManager == null);
            UploadManager = uploadManager;

            UploadManager.Uploading += (sender, e) =>
                                           {
                                               OnUploadProcessing(e);
                                           };
            UploadManager.OperationCanceled += (param0, param1) =>
                                                   {
                                                   };
            UploadManager.UploadCompleted += (sender, e) => OnUploadCompleted(e);

            UploadAllQuery uploadAllQuery = new UploadAllQuery();
            uploadAllQuery.AccountKey = _accountRangeSelectorViewModel.AccountObject.Key;
            uploadManager.IsSavePassword = _accountRangeSelectorViewModel.AccountObject.AccountEntity.IsSavePassword;

            uploadManager.Upload(uploadAllQuery);
        }

        /// <summary>
        /// Runs when the manager reports completion. It stops the cost timer and sets the step text
        /// and error flags. It marks the upload finished before forcing progress to 100, so
        /// RefreshProgress can no longer change the value, and then passes true to the export
        /// command.
        /// </summary>
        private void OnUploadCompleted(AsyncCompletedEventArgs args)
        {
            StopCalculateCostTime();
            if (args.Error == null)
            {
                // Uses the failed counts from the last Processing event. For example, 2 failed
                // keywords and 0 failures elsewhere sum to 2, so the error hint is shown.
                if (_accountUploadResult.UploadFailedCount + _campaignUploadResult.UploadFailedCount
                    + _adGroupUploadResult.UploadFailedCount + _keywordUploadResult.UploadFailedCount
                    + _adUploadResult.UploadFailedCount > 0)
                {
                    CurrentUploadStepInfo = "上传完毕!";
                    UploadResultErrorMessage = "(包含了错误，请到对应的实体页面查看具体错误!)";
                }
                else
                {
                    CurrentUploadStepInfo = "上传完毕!";
                    UploadResultErrorMessage = string.Empty;
                }
            }
            else
            {
                // Error path: the step text includes a friendly message for the exception, and
                // UploadResultErrorMessage keeps its earlier value.
                CurrentUploadStepInfo = string.Format("发生了错误!({0})", ExceptionFriendlyMessageProvider.GetFriendlyMessage(args.Error));
                // Only an AuthorizationException sets IsPasswordWrong; any other error resets it
                // to false.
                if (args.Error is AuthorizationException)
                {
                    IsPasswordWrong = true;
                }
                else
                {
                    IsPasswordWrong = false;
                }
            }
            IsUploadFinished = true;
            UploadProgressValue = 100;
            RefreshExportErrorCommandStatus(true);
        }

        /// <summary>
        /// Maps each Uploading event to step text. For Processing it also copies all five progress
        /// snapshots into the result rows, whichever kind is current. It then updates the progress
        /// value.
        /// </summary>
        private void OnUploadProcessing(UploadProcessingEventArgs args)
        {
            switch (args.UploadStage)
            {
                case UploadStageType.Begin:
                    CurrentUploadStepInfo = "开始上传...";
                    CurrentProcessingEntityType = EntityType.None;
                    break;
                case UploadStageType.Calculating:
                    CurrentUploadStepInfo = "正在计算需要上传的数量...";
                    CurrentProcessingEntityType = EntityType.None;
                    break;
                case UploadStageType.CalculateCompleted:
                    CurrentUploadStepInfo = "计算需要上传的数量完毕!";
                    CurrentProcessingEntityType = EntityType.None;
                    break;
                case UploadStageType.Processing:
                    CurrentProcessingEntityType = args.EntityType;
                    CurrentUploadStepInfo = string.Format("正在上传{0}...", DisplayNameProvider.GetEntityTypeDisplayName(CurrentProcessingEntityType));
                    _accountUploadResult.UploadTotalCount = args.AccountUploadProgress.TotalCount;
                    // The uploaded count includes both outcomes. For example, 8 completed plus 2
                    // failed gives 10 uploaded, 8 successful and 2 failed.
                    _accountUploadResult.UploadedCount = args.AccountUploadProgress.TotalChangeCompletedCount + args.AccountUploadProgress.TotalChangeFailedCount;
                    _accountUploadResult.UploadSuccessfulCount = args.AccountUploadProgress.TotalChangeCompletedCount;
                    _accountUploadResult.UploadFailedCount = args.AccountUploadProgress.TotalChangeFailedCount;

                    _campaignUploadResult.UploadTotalCount = args.CampaignUploadProgress.TotalCount;
                    _campaignUploadResult.UploadedCount = args.CampaignUploadProgress.TotalChangeCompletedCount + args.CampaignUploadProgress.TotalChangeFailedCount;
                    _campaignUploadResult.UploadSuccessfulCount = args.CampaignUploadProgress.TotalChangeCompletedCount;
                    _campaignUploadResult.UploadFailedCount = args.CampaignUploadProgress.TotalChangeFailedCount;

                    _adGroupUploadResult.UploadTotalCount = args.AdGroupUploadProgress.TotalCount;
                    _adGroupUploadResult.UploadedCount = args.AdGroupUploadProgress.TotalChangeCompletedCount + args.AdGroupUploadProgress.TotalChangeFailedCount;
                    _adGroupUploadResult.UploadSuccessfulCount = args.AdGroupUploadProgress.TotalChangeCompletedCount;
                    _adGroupUploadResult.UploadFailedCount = args.AdGroupUploadProgress.TotalChangeFailedCount;

                    _keywordUploadResult.UploadTotalCount = args.KeywordUploadProgress.TotalCount;
                    _keywordUploadResult.UploadedCount = args.KeywordUploadProgress.TotalChangeCompletedCount + args.KeywordUploadProgress.TotalChangeFailedCount;
                    _keywordUploadResult.UploadSuccessfulCount = args.KeywordUploadProgress.TotalChangeCompletedCount;
                    _keywordUploadResult.UploadFailedCount = args.KeywordUploadProgress.TotalChangeFailedCount;

                    _adUploadResult.UploadTotalCount = args.AdUploadProgress.TotalCount;
                    _adUploadResult.UploadedCount = args.AdUploadProgress.TotalChangeCompletedCount + args.AdUploadProgress.TotalChangeFailedCount;
                    _adUploadResult.UploadSuccessfulCount = args.AdUploadProgress.TotalChangeCompletedCount;
                    _adUploadResult.UploadFailedCount = args.AdUploadProgress.TotalChangeFailedCount;

                    break;
            }
            // Runs for every stage, including any stage the switch above does not list.
            RefreshProgress(args);
        }

        /// <summary>
        /// Maps stages to bands of the progress bar. The value only moves within a band, never
        /// below the band's start, and is ignored once the upload has finished.
        /// </summary>
        private void RefreshProgress(UploadProcessingEventArgs args)
        {
            if (!IsUploadFinished)
            {
                switch (args.UploadStage)
                {
                    case UploadStageType.Begin:
                        UploadProgressValue = 10;
                        break;
                    case UploadStageType.Calculating:
                        {
                            // Each Calculating event adds 2 within the 10 to 20 band. For example,
                            // starting at 10 the values go 12, 14, 16, 18, 20, and then stay at
                            // 20.
                            int minValue = 10;
                            int maxValue = 20;
                            int step = 2;

                            if (UploadProgressValue < minValue)
                            {
                                UploadProgressValue = minValue;
                            }
                            double newValue = UploadProgressValue + step;
                            UploadProgressValue = newValue > maxValue ? maxValue : newValue;
                        }
                        break;
                    case UploadStageType.CalculateCompleted:
                        {
                            // Same stepping within 20 to 30. A value still below 20 is first
                            // raised to 20, so the first event here shows 22.
                            int minValue = 20;
                            int maxValue = 30;
                            int step = 2;

                            if (UploadProgressValue < minValue)
                            {
                                UploadProgressValue = minValue;
                            }
                            double newValue = UploadProgressValue + step;
                            UploadProgressValue = newValue > maxValue ? maxValue : newValue;
                        }
                        break;
                    case UploadStageType.Processing:
                        {
                            // Processing maps the ratio of completed to total onto the 30 to 100
                            // band.
                            int minValue = 30;
                            int maxValue = 100;
                            int range = maxValue - minValue;
                            if (UploadProgressValue < minValue)
                            {
                                UploadProgressValue = minValue;
                            }

                            // Account progress is left out, and failed changes are not counted as
                            // completed, so the bar can stay below 100 until OnUploadCompleted
                            // sets it.
                            int completed = args.CampaignUploadProgress.TotalChangeCompletedCount + args.AdGroupUploadProgress.TotalChangeCompletedCount
                                + args.KeywordUploadProgress.TotalChangeCompletedCount + args.AdUploadProgress.TotalChangeCompletedCount;
                            int total = args.CampaignUploadProgress.TotalCount + args.AdGroupUploadProgress.TotalCount + args.KeywordUploadProgress.TotalCount + args.AdUploadProgress.TotalCount;

                            // For example, 35 completed out of 70 gives 30 + 70 * 0.5 = 65. When
                            // the total is 0, the ratio is taken as 1, giving 100.
                            double newValue = minValue + (range * (total == 0 ? 1 : (1.0 * completed / total)));
                            UploadProgressValue = newValue > maxValue ? maxValue : newValue;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Passes the flag straight to the command; it is called with false when the command is
        /// created and with true after the upload completes.
        /// </summary>
        private void RefreshExportErrorCommandStatus(bool canExecute)
        {
            ExportErrorCommand.RaiseCanExecute(canExecute);
        }

        #endregion Upload

        #endregion
    }
}
