/*
 * Drives a download-progress view for account data. Download picks one of three abstract download
 * methods from the range selector, and a subclass reports each stage back through
 * OnDownloadProcessing, which updates the step text, the per-entity counts and a staged progress
 * percentage. When a download completes or is canceled, a conflict check runs first: a query for
 * entities with a nonzero conflict status, then, if none match, a subset conflict check. Only
 * after that check does the deferred action set the final state, enable the export-error command
 * and send an account-structure-changed notice. A Stopwatch, read every 50 ms by a
 * DispatcherTimer, feeds CostTime, and the conflict commands open a resolve window scoped to the
 * same account or selected campaigns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityConflict;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using IFilter = Ralnotro.Lannemex.Punchline.EntityQuery.IFilter;
using Ralnotro.Lannemex.Punchline.EntitySynchronization;
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.DataAccess;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 账户下载进度窗体的ViewModel。
    /// </summary>
    public abstract class AccountInfoDownloadProcessViewModel:BaseViewModel, INotifyProvider<NotifyMessage>
    {
        #region Constructor

        /// <summary>
        /// 构造 <see cref="AccountInfoDownloadProcessViewModel"/>.
        /// </summary>
        protected AccountInfoDownloadProcessViewModel()
        {
            // Registers this instance with the context's notify manager before any download can
            // start, so the registration is in place from construction.
            CurrentContext.NotifyManager.RegisterNotifyProvider(this);

            // The _timer field initializer has already run, so Timer is non-null here and Init can
            // configure it.
            Init();
        }

        private void Init()
        {
            // At 50 ms the elapsed time shown through CostTime refreshes about twenty times a
            // second, and ticks are raised on the dispatcher that created the timer.
            Timer.Interval = TimeSpan.FromMilliseconds(50D);
            // Subscribed once, in the constructor; Start and Stop only toggle the timer, so
            // repeated downloads on the same instance never add a second handler.
            Timer.Tick += Timer_Tick;
        }

        #endregion

        #region Fields

        /// <summary>
        /// 是否下载完成。
        /// </summary>
        private bool _isDownloadFinished = false;

        /// <summary>
        /// Total counts per entity type, filled from the Processing stage arguments and shown
        /// beside the matching downloaded counts.
        /// </summary>
        private int _allAdAmount, _allAdGroupAmount, _allCampaignAmount, _allKeywordAmount;

        private VisualCommand _closeCommand;

        /// <summary>
        /// 当前步骤的中文的描述。
        /// </summary>
        private string _currentStepInfo;

        /// <summary>
        /// Downloaded counts per entity type, taken from each progress object's
        /// TotalChangeCompletedCount during the Processing stage.
        /// </summary>
        private int _downloadedAdAmount, _downloadedAdGroupAmount, _downloadedCampaignAmount, _downloadedKeywordAmount;

        private VisualCommand _exportResultCommand;

        /// <summary>
        /// 下载的进度。
        /// </summary>
        private double _progress;

        /// <summary>
        /// 当前步骤处理的数据的类型。
        /// </summary>
        private EntityType _currentProcessingEntityType;

        /// <summary>
        /// 用于管理下载过程和取消等操作。
        /// </summary>
        private BaseDownloadManager _downloadManager;

        /// <summary>
        /// 下载范围描述。
        /// </summary>
        private string _downloadRangeDescription;

        /// <summary>
        /// 下载范围选择器VM。
        /// </summary>
        private AccountRangeSelectorViewModel _accountRangeSelectorViewModel;

        /// <summary>
        /// The two deal-timing choices start with the later option selected and the immediate one
        /// cleared.
        /// </summary>
        private bool _isDealNow = false;

        private bool _isDealLater = true;

        private VisualCommand _keepLocalCommand;

        private VisualCommand _takeServerCommand;

        /// <summary>
        /// 是否冲突
        /// </summary>
        private bool _hasConflict = false;

        /// <summary>
        /// Set only by the completion actions: true when the download error is an
        /// AuthorizationException, false for any other error.
        /// </summary>
        private bool _isPasswordWrong;

        private VisualCommand _changePasswordCommand;

        /// <summary>
        /// Account counts are shown but are left out of the Processing-stage percentage in
        /// RefreshProgress.
        /// </summary>
        private int _downloadedAccountAmount;

        private int _allAccountAmount;

        #endregion Fields

        #region Protected Properties

        /// <summary>
        /// 用于管理下载过程和取消等操作。
        /// </summary>
        protected BaseDownloadManager DownloadManager 
        {
            // The subclass assigns its download manager here; this class only stores it.
            get { return _downloadManager; }
            set { _downloadManager = value; }
        }

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// 当前步骤的中文的描述。
        /// </summary>
        public string CurrentStepInfo
        {
            get { return _currentStepInfo; }
            set
            {
                // Every bindable setter in this class follows the same rule: store and raise
                // PropertyChanged only when the value differs, so repeated stage reports with
                // equal values send no change notice.
                if (_currentStepInfo != value)
                {
                    _currentStepInfo = value;
                    OnPropertyChanged("CurrentStepInfo");
                }
            }
        }

        /// <summary>
        /// 下载的进度。
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                // Exact double comparison is enough here because RefreshProgress assigns computed
                // values, and any difference counts as a change to show.
                if (_progress != value)
                {
                    _progress = value;
                    OnPropertyChanged("Progress");
                }
            }
        }

        /// <summary>
        /// 已经下载的账户数。
        /// </summary>
        public int DownloadedAccountAmount
        {
            get { return _downloadedAccountAmount; }
            set
            {
                if (_downloadedAccountAmount != value)
                {
                    _downloadedAccountAmount = value;
                    OnPropertyChanged("DownloadedAccountAmount");
                }
            }
        }

        /// <summary>
        /// 已经下载的推广计划数。
        /// </summary>
        public int DownloadedCampaignAmount
        {
            get { return _downloadedCampaignAmount; }
            set
            {
                if (_downloadedCampaignAmount != value)
                {
                    _downloadedCampaignAmount = value;
                    OnPropertyChanged("DownloadedCampaignAmount");
                }
            }
        }

        /// <summary>
        /// 总的待下载的账户数。
        /// </summary>
        public int AllAccountAmount
        {
            get { return _allAccountAmount; }
            set
            {
                if (_allAccountAmount != value)
                {
                    _allAccountAmount = value;
                    OnPropertyChanged("AllAccountAmount");
                }
            }
        }

        /// <summary>
        /// 总的待下载的推广计划数。
        /// </summary>
        public int AllCampaignAmount
        {
            get { return _allCampaignAmount; }
            set
            {
                if (_allCampaignAmount != value)
                {
                    _allCampaignAmount = value;
                    OnPropertyChanged("AllCampaignAmount");
                }
            }
        }

        /// <summary>
        /// 已经下载的组数。
        /// </summary>
        public int DownloadedAdGroupAmount
        {
            get { return _downloadedAdGroupAmount; }
            set
            {
                if (_downloadedAdGroupAmount != value)
                {
                    _downloadedAdGroupAmount = value;
                    OnPropertyChanged("DownloadedAdGroupAmount");
                }
            }
        }

        /// <summary>
        /// 总的待下载的组数。
        /// </summary>
        public int AllAdGroupAmount
        {
            get { return _allAdGroupAmount; }
            set
            {
                if (_allAdGroupAmount != value)
                {
                    _allAdGroupAmount = value;
                    OnPropertyChanged("AllAdGroupAmount");
                }
            }
        }

        /// <summary>
        /// 已经下载的词数。
        /// </summary>
        public int DownloadedKeywordAmount
        {
            get { return _downloadedKeywordAmount; }
            set
            {
                if (_downloadedKeywordAmount != value)
                {
                    _downloadedKeywordAmount = value;
                    OnPropertyChanged("DownloadedKeywordAmount");
                }
            }
        }

        /// <summary>
        /// 总的待下载的词数。
        /// </summary>
        public int AllKeywordAmount
        {
            get { return _allKeywordAmount; }
            set
            {
                if (_allKeywordAmount != value)
                {
                    _allKeywordAmount = value;
                    OnPropertyChanged("AllKeywordAmount");
                }
            }
        }

        /// <summary>
        /// 已经下载的创意数。
        /// </summary>
        public int DownloadedAdAmount
        {
            get { return _downloadedAdAmount; }
            set
            {
                if (_downloadedAdAmount != value)
                {
                    _downloadedAdAmount = value;
                    OnPropertyChanged("DownloadedAdAmount");
                }
            }
        }

        /// <summary>
        /// 总的待下载的创意数。
        /// </summary>
        public int AllAdAmount
        {
            get { return _allAdAmount; }
            set
            {
                if (_allAdAmount != value)
                {
                    _allAdAmount = value;
                    OnPropertyChanged("AllAdAmount");
                }
            }
        }

        /// <summary>
        /// 当前的账户名。
        /// </summary>
        public string CurrentAccountName
        {
            // Empty until Download assigns the selector; afterwards it reads the name from the
            // selector's AccountObject on every get.
            get { return _accountRangeSelectorViewModel == null ? string.Empty : _accountRangeSelectorViewModel.AccountObject.Name; }
        }

        /// <summary>
        /// 当前步骤处理的数据的类型。
        /// </summary>
        public EntityType CurrentProcessingEntityType
        {
            get { return _currentProcessingEntityType; }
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
        /// 是不是下载完了
        /// </summary>
        public bool IsDownloadFinished
        {
            get { return _isDownloadFinished; }
            set
            {
                if (_isDownloadFinished != value)
                {
                    _isDownloadFinished = value;
                    OnPropertyChanged("IsDownloadFinished");
                }
            }
        }

        /// <summary>
        /// 下载范围描述。
        /// </summary>
        public string DownloadRangeDescription
        {
            get { return _downloadRangeDescription; }
            set
            {
                if (_downloadRangeDescription != value)
                {
                    _downloadRangeDescription = value;
                    OnPropertyChanged("DownloadRangeDescription");
                }
            }
        }

        /// <summary>
        /// 账户范围选择器的ViewModel。
        /// </summary>
        public AccountRangeSelectorViewModel AccountRangeSelectorViewModel
        {
            get { return _accountRangeSelectorViewModel; }
            protected set {
                if (_accountRangeSelectorViewModel != value)
                {
                    _accountRangeSelectorViewModel = value;
                    OnPropertyChanged("AccountRangeSelectorViewModel");
                    // CurrentAccountName has no field of its own, so its change notice must be
                    // raised here whenever the selector it is derived from changes.
                    OnPropertyChanged("CurrentAccountName");
                }
            }
        }

        /// <summary>
        /// 立即处理。
        /// </summary>
        public bool IsDealNow
        {
            get { return _isDealNow; }
            set {
                if (_isDealNow!=value)
                {
                    _isDealNow = value;
                    OnPropertyChanged("IsDealNow");
                }
            }
        }

        /// <summary>
        /// 稍后处理。
        /// </summary>
        public bool IsDealLater
        {
            get { return _isDealLater; }
            set
            {
                if (_isDealLater != value)
                {
                    _isDealLater = value;
                    OnPropertyChanged("IsDealLater");
                }
            }
        }

        /// <summary>
        /// 是否冲突
        /// </summary>
        public bool HasConflict
        {
            get { return _hasConflict; }
            set
            {
                if (_hasConflict != value)
                {
                    _hasConflict = value;
                    OnPropertyChanged("HasConflict");
                }
            }
        }

        /// <summary>
        /// Bound to the view so it can offer a password change after an authorization failure.
        /// </summary>
        public bool IsPasswordWrong
        {
            get { return _isPasswordWrong; }
            set {
                if (_isPasswordWrong != value)
                {
                    _isPasswordWrong = value;
                    OnPropertyChanged("IsPasswordWrong");
                }
            }
        }

        /// <summary>
        /// 耗时
        /// </summary>
        public TimeSpan CostTime
        {
            // Holds the last Stopwatch reading copied by Timer_Tick, not a live value.
            get { return _costTime; }
            set
            {
                if (_costTime != value)
                {
                    _costTime = value;
                    OnPropertyChanged("CostTime");
                }
            }
        }

        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// Stopwatch.Start resumes from the elapsed total, so a second Download on the same
        /// instance keeps adding to CostTime instead of starting from zero.
        /// </summary>
        protected Stopwatch Stopwatch
        {
            get { return _stopwatch; }
        }

        protected DispatcherTimer Timer
        {
            get { return _timer; }
        }

        /// <summary>
        /// 导出错误命令。
        /// </summary>
        public VisualCommand ExportErrorCommand
        {
            get
            {
                // Created lazily with execution disabled, because export only becomes available
                // once a download has finished or been canceled.
                if (_exportResultCommand == null)
                {
                    _exportResultCommand = new VisualCommand(OnExportError , false);
                    // This call reads ExportErrorCommand again, but the field is already set, so
                    // the getter returns the new command and does not recurse.
                    RefreshExportErrorCommandStatus(false);
                }
                return _exportResultCommand;
            }
            set
            {
                if (_exportResultCommand != value)
                {
                    _exportResultCommand = value;
                    OnPropertyChanged("ExportErrorCommand");
                }
            }
        }

        /// <summary>
        /// 关闭命令。
        /// </summary>
        public VisualCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    // Closing has no precondition and can run at any stage, including
                    // mid-download.
                    _closeCommand = new VisualCommand(OnClose);
                }
                return _closeCommand;
            }
            set
            {
                if (_closeCommand != value)
                {
                    _closeCommand = value;
                    OnPropertyChanged("CloseCommand");
                }
            }
        }

        /// <summary>
        /// 采取本地
        /// </summary>
        public VisualCommand KeepLocalCommand
        {
            get
            {
                if (_keepLocalCommand == null)
                {
                    _keepLocalCommand = new VisualCommand(OnKeepLocal);
                }
                return _keepLocalCommand;
            }
            set
            {
                if (_keepLocalCommand != value)
                {
                    _keepLocalCommand = value;
                    OnPropertyChanged("KeepLocalCommand");
                }
            }
        }

        /// <summary>
        /// 采取服务器
        /// </summary>
        public VisualCommand TakeServerCommand
        {
            get
            {
                if (_takeServerCommand == null)
                {
                    _takeServerCommand = new VisualCommand(OnTakeServer);
                }
                return _takeServerCommand;
            }
            set
            {
                if (_takeServerCommand != value)
                {
                    _takeServerCommand = value;
                    OnPropertyChanged("TakeServerCommand");
                }
            }
        }

        /// <summary>
        /// 按账户修改密码
        /// </summary>
        public VisualCommand ChangePasswordCommand
        {
            get
            {
                if (_changePasswordCommand == null)
                {
                    _changePasswordCommand = new VisualCommand(OnChangePassword);
                }
                return _changePasswordCommand;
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

        #endregion Protected Properties

        #region Event Handler

        private void OnExportError()
        {
            ExportError();
        }

        /// <summary>
        /// 窗口关闭事件。
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// BeforeClose runs first so the subclass's pre-close work finishes before any Closed
        /// listener reacts, for example by closing the window.
        /// </summary>
        private void OnClose()
        {
            BeforeClose();

            // With no subscriber, closing only runs BeforeClose.
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        private void OnKeepLocal()
        {
            // The command does nothing unless the last conflict check set HasConflict, and that
            // check needs the selector, so the selector is always set when this branch runs.
            if (HasConflict)
                DoResovleConflict(ConflictResolveOption.KeepLocal);
        }

        private void OnTakeServer()
        {
            if (HasConflict)
                DoResovleConflict(ConflictResolveOption.TakeServer);
        }

        private void DoResovleConflict(ConflictResolveOption option)
        {
            // After resolution both the conflict state and the local account structure may have
            // changed, so both notices are sent.
            Action operationComplete = () =>
                                           {
                                               NotifyConflictStatusChanged();
                                               NotifyAccountStructureChanged();//下载账户时冲突解决后，触发账户发生了变化
                                           };
            // The scope follows the same flags, in the same order, as Download: the whole account
            // as one entity, or the selected campaigns for either campaign mode; if no flag is
            // set, no window opens.
            if (_accountRangeSelectorViewModel.IsDownloadFullAccount)
            {
                OperationProgressWindowProvider.ShowConflictResolveWindow(EntityType.Account, new List<BaseEntityObject>
                                                                                                  {
                                                                                                      _accountRangeSelectorViewModel.AccountObject
                                                                                                  }, option,
                                                                          ConflictResolveScopeOption.CurrentFilter,
                                                                          operationComplete);
            }
            else if (_accountRangeSelectorViewModel.IsDownloadCampaignFromExsitingList)
            {
                // Both campaign modes resolve conflicts the same way, over the selected campaigns
                // converted to base entities and limited to the current filter.
                OperationProgressWindowProvider.ShowConflictResolveWindow(EntityType.Campaign,
                                                                          _accountRangeSelectorViewModel.
                                                                              SelectedCampaigns.ToList<BaseEntityObject>(),
                                                                          option,
                                                                          ConflictResolveScopeOption.CurrentFilter,
                                                                          operationComplete);
            }
            else if (_accountRangeSelectorViewModel.IsDownloadCampaignFromNewestList)
            {
                OperationProgressWindowProvider.ShowConflictResolveWindow(EntityType.Campaign,
                                                                          _accountRangeSelectorViewModel.
                                                                              SelectedCampaigns.ToList<BaseEntityObject>(),
                                                                          option,
                                                                          ConflictResolveScopeOption.CurrentFilter,
                                                                          operationComplete);
            }
        }

        private void OnChangePassword()
        {
            // Opens the account editor for the account in the current download range.
            ManageAccountWindowProvider.ShowEditAccountWindow(_accountRangeSelectorViewModel.AccountObject);
        }

        #endregion Event Hanlder

        #region Public Methods

        /// <summary>
        /// 下载。
        /// </summary>
        /// <param name="accountRangeSelectorViewModel">下载范围选择器的ViewModel。</param>
        /// <param name="downloadOption">下载来源。</param>
        public virtual void Download(AccountRangeSelectorViewModel accountRangeSelectorViewModel,
                                     DownloadOption downloadOption)
        {
            // Timing starts before the range is inspected, so CostTime includes the time the
            // subclass's download call itself takes.
            StartCalculateCostTime();

            // Assigned through the property so bindings to the selector and to CurrentAccountName
            // update.
            AccountRangeSelectorViewModel = accountRangeSelectorViewModel;

            // The flags are checked in a fixed order and the first true one wins, so the
            // whole-account mode takes priority over either campaign mode.
            if (accountRangeSelectorViewModel.IsDownloadFullAccount)
            {
                DownloadFullAccount(downloadOption);

                // The description is set after the subclass call returns, so any stage reported
                // during that call is shown before the range text.
                DownloadRangeDescription = "全账户";
            }
            else if (accountRangeSelectorViewModel.IsDownloadCampaignFromExsitingList)
            {
                DownloadFromExsitingCampaigns(accountRangeSelectorViewModel.SelectedCampaigns, downloadOption);

                // The list is passed to the subclass even when it is null or empty; only the
                // description handles that case, falling back to a fixed label.
                if (accountRangeSelectorViewModel.SelectedCampaigns == null ||
                    accountRangeSelectorViewModel.SelectedCampaigns.Count == 0)
                {
                    DownloadRangeDescription = "无";
                }
                else
                {
                    // Example: selected campaigns A, B and C give a description naming A as the
                    // first of 3 campaigns.
                    DownloadRangeDescription = string.Format("{0} 等 {1} 个推广计划",
                                                             accountRangeSelectorViewModel.SelectedCampaigns[0].Name,
                                                             accountRangeSelectorViewModel.SelectedCampaigns.Count);
                }
            }
            else if (accountRangeSelectorViewModel.IsDownloadCampaignFromNewestList)
            {
                DownloadFromNewestCampaigns(accountRangeSelectorViewModel.SelectedCampaigns, downloadOption);

                if (accountRangeSelectorViewModel.SelectedCampaigns == null ||
                    accountRangeSelectorViewModel.SelectedCampaigns.Count == 0)
                {
                    DownloadRangeDescription = "无";
                }
                else
                {
                    DownloadRangeDescription = string.Format("{0} 等 {1} 个推广计划",
                                                             accountRangeSelectorViewModel.SelectedCampaigns[0].Name,
                                                             accountRangeSelectorViewModel.SelectedCampaigns.Count);
                }
            }
            else
            {
                // Reached only when the selector enables none of the three modes; timing has
                // already started at that point.
                throw new InvalidOperationException("不支持的类型！");
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void ExportError()
        {
        }

        #endregion Private Methods

        #region Protected Methods

        /// <summary>
        /// 当下载进行的过程中的处理。
        /// </summary>
        protected void OnDownloadProcessing(DownloadProcessingEventArgs args)
        {
            // Maps each stage to step text and the entity type being processed; an unrecognized
            // stage changes neither, but RefreshProgress is still called.
            switch (args.DownloadStage)
            {
                case DownloadStageType.Downloading:
                    CurrentStepInfo = "正在下载账户文件...";
                    // The account file stage has no per-entity row to highlight, so the entity
                    // type is cleared, as in the other non-processing stages.
                    CurrentProcessingEntityType = EntityType.None;//账户不显示在这里

                    break;

                case DownloadStageType.Processing:
                    // Set before CurrentStepInfo because the step text uses the display name of
                    // this entity type.
                    CurrentProcessingEntityType = args.EntityType;
                    CurrentStepInfo = string.Format("正在下载{0}...", DisplayNameProvider.GetEntityTypeDisplayName(CurrentProcessingEntityType));

                    // Each Processing report copies the totals and completed counts from the five
                    // progress objects, replacing the previous values rather than adding to them.
                    AllAccountAmount = args.AccountDownloadProgress.TotalCount;//账户
                    DownloadedAccountAmount = args.AccountDownloadProgress.TotalChangeCompletedCount;//账户

                    AllCampaignAmount = args.CampaignDownloadProgress.TotalCount;//计划
                    DownloadedCampaignAmount = args.CampaignDownloadProgress.TotalChangeCompletedCount;//计划

                    AllAdGroupAmount = args.AdGroupDownloadProgress.TotalCount;//组
                    DownloadedAdGroupAmount = args.AdGroupDownloadProgress.TotalChangeCompletedCount;//组

                    AllKeywordAmount = args.KeywordDownloadProgress.TotalCount;//词
                    DownloadedKeywordAmount = args.KeywordDownloadProgress.TotalChangeCompletedCount;//词

                    AllAdAmount = args.AdDownloadProgress.TotalCount;//创意
                    DownloadedAdAmount = args.AdDownloadProgress.TotalChangeCompletedCount;//创意
                    break;

                case DownloadStageType.CalculateCompleted:
                    CurrentStepInfo = "计算需要同步的数量完毕!";
                    CurrentProcessingEntityType = EntityType.None;
                    break;

                case DownloadStageType.Calculating:
                    CurrentStepInfo = "正在计算需要同步的数量...";
                    CurrentProcessingEntityType = EntityType.None;
                    break;
                case DownloadStageType.Begin:
                    CurrentStepInfo = "开始下载...";
                    CurrentProcessingEntityType = EntityType.None;
                    break;
            }

            // Progress is refreshed for every stage, after the text and counts are updated.
            RefreshProgress(args);
        }

        /// <summary>
        /// Maps stages to percentage bands: Begin 5, Downloading 5–10, Calculating 10–20,
        /// CalculateCompleted 20–30 and Processing 30–100. The three middle bands raise Progress to
        /// their floor and then step it by 2 up to their ceiling.
        /// </summary>
        private void RefreshProgress(DownloadProcessingEventArgs args)
        {
            // Once finished, late stage reports are ignored so the bar stays at the 100 set by the
            // completion or cancel action.
            if (IsDownloadFinished)
                return;

            switch (args.DownloadStage)
            {
                case DownloadStageType.Downloading:
                    {
                        int minPersent = 5;
                        int maxPersent = 10;
                        int add = 2;
                        // Example: from 0, Progress is raised to 5 and then becomes 7; the next
                        // reports give 9 and then 10, where it stays.
                        if (Progress < minPersent)
                            Progress = minPersent;

                        double newPersent = Progress + add;
                        Progress = newPersent > maxPersent ? maxPersent : newPersent;
                        break;
                    }
                case DownloadStageType.Processing:
                    {
                        int minPersent = 30;
                        int maxPersent = 100;

                        int addScale = maxPersent - minPersent;

                        // Raising to the floor keeps a jump from an earlier band visible even when
                        // no entity has been downloaded yet.
                        if (Progress < minPersent)
                            Progress = minPersent;

                        // Only the campaign, group, keyword and ad counts are summed; account
                        // counts do not affect the bar.
                        int totalDownloaded = args.CampaignDownloadProgress.TotalChangeCompletedCount +
                                              args.AdGroupDownloadProgress.TotalChangeCompletedCount +
                                              args.KeywordDownloadProgress.TotalChangeCompletedCount +
                                              args.AdDownloadProgress.TotalChangeCompletedCount;
                        int total = args.CampaignDownloadProgress.TotalCount + args.AdGroupDownloadProgress.TotalCount +
                                    args.KeywordDownloadProgress.TotalCount + args.AdDownloadProgress.TotalCount;

                        // Example: 150 of 600 done gives 30 + 0.25 × 70 = 47.5. With a total of 0,
                        // the ratio is taken as 1, which gives 100. The value is computed fresh
                        // from counts rather than added to Progress, so growing totals can move
                        // the bar back.
                        double newPersent = minPersent + ((total == 0) ? 1 : ((double)totalDownloaded / (double)total)) * addScale;

                        // Caps the value at 100 when completed counts exceed totals.
                        Progress = newPersent > maxPersent ? maxPersent : newPersent;
                        break;
                    }

                case DownloadStageType.CalculateCompleted:
                    {
                        int minPersent = 20;
                        int maxPersent = 30;
                        int add = 2;

                        // Example: coming from Downloading at 10, this stage first gives 22; later
                        // reports add 2 each time up to 30.
                        if (Progress < minPersent)
                            Progress = minPersent;

                        double newPersent = Progress + add;
                        Progress = newPersent > maxPersent ? maxPersent : newPersent;

                        break;
                    }

                case DownloadStageType.Calculating:
                    {
                        int minPersent = 10;
                        int maxPersent = 20;
                        int add = 2;

                        // Example: from 7, Progress is raised to 10 and then becomes 12; it stops
                        // at 20.
                        if (Progress < minPersent)
                            Progress = minPersent;

                        double newPersent = Progress + add;

                        Progress = newPersent > maxPersent ? maxPersent : newPersent;
                        break;
                    }

                case DownloadStageType.Begin:
                    // Begin sets 5 outright, even if Progress was higher from an earlier run.
                    Progress = 5;
                    break;
            }
        }

        /// <summary>
        /// 当下载完成后的处理。
        /// </summary>
        protected void OnDownloadCompleted(AsyncCompletedEventArgs args)
        {
            // Timing stops before the conflict check, so the check's duration is not counted;
            // CostTime keeps the value from the last tick, which can lag the Stopwatch by up to
            // one 50 ms interval.
            StopCalculateCostTime();

            // Deferred until the conflict check finishes, so the finished state and the notice
            // appear only after HasConflict is known.
            Action afterAction = () =>
                                     {
                                         if (args.Error == null)
                                         {
                                             CurrentStepInfo = "下载完毕!";
                                         }
                                         else
                                         {
                                             // The error text comes from the friendly-message
                                             // provider, so the raw exception message is not
                                             // shown.
                                             CurrentStepInfo = string.Format("发生了错误!({0})", ExceptionFriendlyMessageProvider.GetFriendlyMessage(args.Error));
                                             // Only an authorization failure marks the password as
                                             // wrong; any other error clears the flag, so a stale
                                             // mark from an earlier run is removed.
                                             if (args.Error is AuthorizationException)
                                             {
                                                 IsPasswordWrong = true;
                                             }
                                             else
                                             {
                                                 IsPasswordWrong = false;
                                             }
                                         }

                                         // IsDownloadFinished is set before Progress so that
                                         // RefreshProgress ignores later stage reports; Progress
                                         // itself is assigned directly, which the guard does not
                                         // block.
                                         IsDownloadFinished = true;
                                         Progress = 100;
                                         // Export becomes available only now, at the end of the
                                         // run.
                                         RefreshExportErrorCommandStatus(true);

                                         NotifyAccountStructureChanged();//账户结构发生了变化，因为本地数据库发生了更改
                                     };

            // Runs the account-or-campaign conflict check, which calls afterAction when it
            // finishes.
            CheckConflict(afterAction);

        }

        /// <summary>
        /// 当下载取消后的处理。
        /// </summary>
        protected void OnDownloadCanceled()
        {
            // Cancellation shows a cancel message instead of success or error text, and it leaves
            // IsPasswordWrong unchanged.
            Action afterAction = () =>
                                     {
                                         IsDownloadFinished = true;
                                         CurrentStepInfo = "操作已取消!";
                                         Progress = 100;
                                         RefreshExportErrorCommandStatus(true);

                                         NotifyAccountStructureChanged();//账户结构发生了变化，因为本地数据库发生了更改
                                     };

            // The conflict check runs even after cancellation, because data already written
            // locally may be in conflict.
            CheckConflict(afterAction);
        }

        #endregion Protected Methods

        #region Protected Abstract Methods

        /// <summary>
        /// 关闭前执行。
        /// </summary>
        protected abstract void BeforeClose();

        /// <summary>
        /// 下载类型，全账户、推广计划列表、选中的推广计划列表
        /// </summary>
        protected abstract AccountInfoDownloadType DownloadType { get; }

        /// <summary>
        /// 从新建的推广计划中下载
        /// </summary>
        protected abstract void DownloadFromNewestCampaigns(List<CampaignObject> selectedCampaigns, DownloadOption downloadOption);

        /// <summary>
        /// 从用户手动输入ID的列表下载
        /// </summary>
        protected abstract void DownloadFromExsitingCampaigns(List<CampaignObject> selectedCampaigns, DownloadOption downloadOption);
        

        /// <summary>
        /// 下载整个账户。
        /// </summary>
        protected abstract void DownloadFullAccount(DownloadOption downloadOption);

        #endregion Protected Abstract Methods

        #region Private Methods

        /// <summary>
        /// Raises the command's can-execute state so bound buttons enable or disable.
        /// </summary>
        private void RefreshExportErrorCommandStatus(bool canExecute)
        {
            ExportErrorCommand.RaiseCanExecute(canExecute);
        }

        private void NotifyAccountStructureChanged()
        {
            // Sent after any step that may have changed the local database, so listeners can
            // reload the account tree.
            Notify(new NotifyMessage(NotifyMessageType.AccountStructureChanged));
        }

        private void NotifyConflictStatusChanged()
        {
            Notify(new NotifyMessage(NotifyMessageType.ConflictStatusChanged));
        }

        #endregion Private Methods

        /// <summary>
        /// Delegates to the current-level check, which chains to the subset check only when the
        /// selected entities themselves show no conflict.
        /// </summary>
        private void CheckConflict(Action afterCheck)
        {
            CheckCurrentConflict(afterCheck);//只检查当前冲突
        }

        /// <summary>
        /// 检查当前冲突
        /// </summary>
        /// <param name="afterCheck">检查结束后执行的操作</param>
        private void CheckCurrentConflict(Action afterCheck)
        {
            CurrentStepInfo = "正在检查是否有冲突...";
            // Both campaign modes map to Campaign; only the whole-account mode checks the Account
            // entity.
            EntityType entityType = _accountRangeSelectorViewModel.IsDownloadFullAccount
                                        ? EntityType.Account
                                        : EntityType.Campaign; //账户还是推广计划
            // In whole-account mode the list holds just the account; otherwise it holds the
            // selected campaigns cast to the base entity type.
            List<BaseEntityObject> entitys = _accountRangeSelectorViewModel.IsDownloadFullAccount
                                                 ? new List<BaseEntityObject>()
                                                       {
                                                           _accountRangeSelectorViewModel.AccountObject
                                                       } //账户冲突个数，就是它自己
                                                 : _accountRangeSelectorViewModel.SelectedCampaigns.Select(
                                                     p => p as BaseEntityObject).ToList();//选择的推广计划冲突个数


            var queryManager = EntityQueryManagerFactory.GetQueryManager(entityType);
            var query = DistributeQueryBuilder.BuildQuery(entityType, entitys);//检查是否有冲突
            // The query's Filter is set to a new And group, which receives the conflict condition
            // built below.
            query.Filter = new FilterGroup
            {
                FilterType = FilterType.And,
                Filters = new List<IFilter>()
            };

            // The nesting root And → Or → And → ConflictStatus ≠ 0 has one member at each level,
            // so in effect it matches rows whose conflict status is nonzero.
            FilterGroup andFilterGroup = new FilterGroup() { FilterType = FilterType.And, Filters = new List<IFilter>() },
                        orFilterGroup = new FilterGroup() { FilterType = FilterType.Or, Filters = new List<IFilter>() };

            string columnName = string.Empty;
            // entityType is only ever Account or Campaign here, so only those two cases are
            // reached; each picks that type's conflict-status column.
            switch (entityType)
            {
                case EntityType.Account:
                    columnName = "Account.ConflictStatus";
                    break;
                case EntityType.Campaign:
                    columnName = "Campaign.ConflictStatus";
                    break;

                case EntityType.AdGroup:
                    columnName = "AdGroup.ConflictStatus";
                    break;
                case EntityType.Keyword:
                    columnName = "Keyword.ConflictStatus";
                    break;
                case EntityType.Ad:
                    columnName = "Ad.ConflictStatus";
                    break;
            }

            // A ConflictStatus of 0 is treated as no conflict; any other value counts as a
            // conflict.
            andFilterGroup.Filters.Add(new NotEqualFilter { FieldName = columnName, Value = 0 });

            orFilterGroup.Filters.Add(andFilterGroup);

            query.Filter.Filters.Add(orFilterGroup);

            // Any matching row means a conflict, judged from the result's TotalCount.
            queryManager.QueryCompleted += (sender, e) =>
            {
                HasConflict = e.Result.TotalCount > 0;

                // A direct conflict skips the subset check, and afterCheck runs right away.
                if (HasConflict)
                {
                    NotifyConflictStatusChanged();

                    if (afterCheck != null)
                        afterCheck();
                }
                else
                {
                    // The subset check takes over and runs afterCheck itself, so the callback runs
                    // exactly once on either path.
                    CheckSubsetConflict(afterCheck);//没有冲突检查子集
                }
            };

            // The handler is attached before Query, so a result raised during the call itself is
            // not missed.
            queryManager.Query(query, false);
        }

        /// <summary>
        /// 检查子集冲突
        /// </summary>
        /// <param name="afterCheck">检查结束后执行的操作</param>
        private void CheckSubsetConflict(Action afterCheck)
        {
            // The subset check identifies entities by their integer local Key, not by server ID.
            CurrentStepInfo = "正在检查是否有冲突...";
            EntityType entityType = _accountRangeSelectorViewModel.IsDownloadFullAccount ? EntityType.Account : EntityType.Campaign; //账户还是推广计划
            // Whole-account mode checks the account's own key; otherwise each selected campaign's
            // key is used.
            List<int> entityKeys = _accountRangeSelectorViewModel.IsDownloadFullAccount ? new List<int> { _accountRangeSelectorViewModel.AccountObject.Key } : _accountRangeSelectorViewModel.SelectedCampaigns.Select(p => p.Key).ToList();

            SubsetConflictQueryManager subsetConflictQueryManager = new SubsetConflictQueryManager(entityType);
            subsetConflictQueryManager.CheckCompleted += (sender, e) =>
            {
                // Each result entry pairs an entity with a boolean; any true entry sets
                // HasConflict, and an empty result clears it.
                HasConflict = e.SubsetConflictCheckResult.Any(p => p.Value);
                if (HasConflict)
                {
                    NotifyConflictStatusChanged();
                }

                // Runs whether or not a subset conflict was found, which ends the check chain.
                if (afterCheck != null)
                    afterCheck();
            };

            subsetConflictQueryManager.Query(entityKeys);

        }

        /// <summary>
        /// 下载计时器
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();

        /// <summary>
        /// 每0.05秒更新一下界面显示
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();

        private TimeSpan _costTime;

        /// <summary>
        /// 计时器的Tick事件响应
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Copies the elapsed time on each tick so the bound display updates while the download
            // runs.
            CostTime = Stopwatch.Elapsed;
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        protected void StartCalculateCostTime()
        {
            // Starts both: the Stopwatch measures time and the timer publishes it.
            Stopwatch.Start();
            Timer.Start();
        }

        /// <summary>
        /// 结束一次计时
        /// </summary>
        protected void StopCalculateCostTime()
        {
            // After Stop, no further ticks arrive, so CostTime stays at its last copied value.
            Stopwatch.Stop();
            Timer.Stop();
        }

        /// <summary>
        /// Assigned from outside this class; until it is set, Notify sends nothing.
        /// </summary>
        private INotifyManager<NotifyMessage> _notifyManager;
        public INotifyManager<NotifyMessage> NotifyManager
        { 
            get { return _notifyManager; } 
            set { _notifyManager = value; } 
        }

        /// <summary>
        /// 向外界提供消息通知
        /// </summary>
        public void Notify(NotifyMessage message)
        {
            // With no manager assigned, the message is dropped without error.
            if (NotifyManager != null)
                NotifyManager.Nofity(message);
        }

        /// <summary>
        /// Completion path for the newest-campaigns mode: the same final state as
        /// OnDownloadCompleted, but the conflict check identifies entities by server ID.
        /// </summary>
        protected void OnDownloadFromNewestCampaignsCompleted(AsyncCompletedEventArgs args)
        {
            StopCalculateCostTime();

            Action afterAction = () =>
                                     {
                                         if (args.Error == null)
                                         {
                                             CurrentStepInfo = "下载完毕!";
                                         }
                                         else
                                         {
                                             CurrentStepInfo = string.Format("发生了错误!({0})", ExceptionFriendlyMessageProvider.GetFriendlyMessage(args.Error));
                                            if (args.Error is AuthorizationException)
                                             {
                                                 IsPasswordWrong = true;
                                             }
                                             else
                                             {
                                                 IsPasswordWrong = false;
                                             }
                                         }

                                         IsDownloadFinished = true;
                                         Progress = 100;
                                         RefreshExportErrorCommandStatus(true);

                                         NotifyAccountStructureChanged();//账户结构发生了变化，因为本地数据库发生了更改
                                     };

            // The ID-based check replaces the two-step check, so the ConflictStatus query is not
            // run for this path.
            CheckConflictFromNewestCampaigns(afterAction);
        }


        /// <summary>
        /// Cancel path for the newest-campaigns mode, finishing with the same state as
        /// OnDownloadCanceled after the ID-based conflict check.
        /// </summary>
        protected void OnDownloadFromNewestCampaignsCanceled()
        {
            Action afterAction = () =>
                                     {
                                         IsDownloadFinished = true;
                                         CurrentStepInfo = "操作已取消!";
                                         Progress = 100;
                                         RefreshExportErrorCommandStatus(true);

                                         NotifyAccountStructureChanged();//账户结构发生了变化，因为本地数据库发生了更改
                                     };

            CheckConflictFromNewestCampaigns(afterAction);
        }

        /// <summary>
        /// Checks subset conflicts by server IDs of type long, taken from the account or campaign
        /// entities, rather than by local keys.
        /// </summary>
        private void CheckConflictFromNewestCampaigns(Action afterCheck)
        {
            CurrentStepInfo = "正在检查是否有冲突...";
            EntityType entityType = _accountRangeSelectorViewModel.IsDownloadFullAccount ? EntityType.Account : EntityType.Campaign; //账户还是推广计划
            // In whole-account mode the list holds the account entity's ID; otherwise it holds the
            // ID of each selected campaign's entity.
            List<long> entityIds = _accountRangeSelectorViewModel.IsDownloadFullAccount ? new List<long> { _accountRangeSelectorViewModel.AccountObject.AccountEntity.ID } : _accountRangeSelectorViewModel.SelectedCampaigns.Select(p => p.CampaignEntity.ID).ToList();

            SubsetConflictQueryManagerByID subsetConflictQueryManager = new SubsetConflictQueryManagerByID(entityType);
            subsetConflictQueryManager.CheckCompleted += (sender, e) =>
            {
                // As in CheckSubsetConflict, any true entry means a conflict, and afterCheck runs
                // either way.
                HasConflict = e.SubsetConflictCheckResult.Any(p => p.Value);
                if (HasConflict)
                {
                    NotifyConflictStatusChanged();
                }

                if (afterCheck != null)
                    afterCheck();
            };

            // The account's local Key is passed along with the IDs, which scopes the lookup to
            // that account, including in whole-account mode, where the list holds that account's
            // own ID.
            subsetConflictQueryManager.Query(_accountRangeSelectorViewModel.AccountObject.AccountEntity.Key, entityIds);
        }
    }
}
