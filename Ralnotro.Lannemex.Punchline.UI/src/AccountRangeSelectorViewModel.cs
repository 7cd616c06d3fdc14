/*
 * Lets the user choose how much of an account to download: the whole account, campaigns from the
 * already-downloaded list, or campaigns from a freshly fetched list. Turning one of the two list
 * modes on clears the campaign list, ends running animations and starts a load, through an entity
 * query manager or a campaign download manager. The load's completion handler wraps each result in
 * a SelectableEntityObject and subscribes to its selection changes. Those changes keep
 * SelectedCampaignCount and the Confirm command's enabled state current. Confirm and Cancel only
 * raise the Confirmed and Canceled events. AccountObject must be set before a list mode is turned
 * on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using IFilter = Ralnotro.Lannemex.Punchline.EntityQuery.IFilter;
using System.Windows;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountRangeSelectorViewModel : BaseViewModel
    {
        #region Variable
        /// <summary>
        /// Items shown in the list modes; each one is subscribed to
        /// selectedCampaign_IsSelectedChanged for as long as it stays in this collection.
        /// </summary>
        private ObservableCollection<SelectableEntityObject> _campaigns = new ObservableCollection<SelectableEntityObject>();
        /// <summary>
        /// Full-account mode starts on, so RefreshComfirmCommandStatus enables Confirm as soon as
        /// the command is created.
        /// </summary>
        private bool _isDownloadFullAccount = true;
        private bool _isDownloadCampaignFromExsitingList;
        private bool _isDownloadCampaignFromNewestList;
        private bool _isConfirmCancelButtonNeeded = true;
        private VisualCommand _cancelCommand;
        /// <summary>
        /// Display labels for the three options, exposed through the OptionName properties so the
        /// view can bind to them.
        /// </summary>
        private string _fullAccountOptionName = "全账户";
        private string _campaignFromExsitingOptionName = "已下载的推广计划";
        private string _campaignFromNewestListOptionName = "最新的推广计划";
        private VisualCommand _confirmCommand;

        private bool _isNewestListAvailable;

        private VisualCommand _selectAllCampaignsCommand;

        private VisualCommand _unSelectAllCampaignsCommand;

        private string _errorMessage;

        private AccountObject _accountObject;

        private int _selectedCampaignCount;

        private int _totalCampaignCount;

        #endregion

        #region Properties
        public AccountObject AccountObject
        {
            get
            {
                return this._accountObject;
            }
            set
            {
                if (this._accountObject != value)
                {
                    this._accountObject = value;
                    OnPropertyChanged("AccountObject");
                }
            }
        }
        public ObservableCollection<SelectableEntityObject> Campaigns
        {
            get
            {
                return this._campaigns;
            }
            set
            {
                if (this._campaigns != value)
                {
                    this._campaigns = value;
                    OnPropertyChanged("Campaigns");
                }
            }
        }

        /// <summary>
        /// The setter notifies first, then runs the mode handler, then refreshes Confirm, so the
        /// enable check sees the list after it has been cleared or reloaded.
        /// </summary>
        public Boolean IsDownloadFullAccount
        {
            get
            {
                return this._isDownloadFullAccount;
            }
            set
            {
                if (this._isDownloadFullAccount != value)
                {
                    this._isDownloadFullAccount = value;
                    OnPropertyChanged("IsDownloadFullAccount");

                    OnIsDownloadFullAccountChanged();

                    RefreshComfirmCommandStatus();
                }
            }
        }

        /// <summary>
        /// Only turning this flag on starts a load; turning it off leaves the list as it is.
        /// </summary>
        public Boolean IsDownloadCampaignFromExsitingList
        {
            get
            {
                return this._isDownloadCampaignFromExsitingList;
            }
            set
            {
                if (this._isDownloadCampaignFromExsitingList != value)
                {
                    this._isDownloadCampaignFromExsitingList = value;
                    OnPropertyChanged("IsDownloadCampaignFromExsitingList");

                    OnIsDownloadCampaignFromExsitingListChanged();

                    RefreshComfirmCommandStatus();
                }
            }
        }

        public Boolean IsDownloadCampaignFromNewestList
        {
            get
            {
                return this._isDownloadCampaignFromNewestList;
            }
            set
            {
                if (this._isDownloadCampaignFromNewestList != value)
                {
                    this._isDownloadCampaignFromNewestList = value;
                    OnPropertyChanged("IsDownloadCampaignFromNewestList");

                    OnIsDownloadCampaignFromNewestListChanged();

                    RefreshComfirmCommandStatus();
                }
            }
        }

        public Boolean IsNewestListAvailable
        {
            get
            {
                return this._isNewestListAvailable;
            }
            set
            {
                if (this._isNewestListAvailable != value)
                {
                    this._isNewestListAvailable = value;
                    OnPropertyChanged("IsNewestListAvailable");

                    // If the fresh list becomes unavailable while its mode is on, the setter falls
                    // back to full-account mode, which clears the list and enables Confirm.
                    if (!this._isNewestListAvailable && this.IsDownloadCampaignFromNewestList)
                    {
                        this.IsDownloadFullAccount=true;
                    }
                }
            }
        }

        public Boolean IsConfirmCancelButtonNeeded
        {
            get
            {
                return this._isConfirmCancelButtonNeeded;
            }
            set
            {
                if (this._isConfirmCancelButtonNeeded != value)
                {
                    this._isConfirmCancelButtonNeeded = value;
                    OnPropertyChanged("IsConfirmCancelButtonNeeded");
                }
            }

        }

        /// <summary>
        /// Rebuilt by filtering on IsSelected on every read; an entity that is not a CampaignObject
        /// becomes null through the as cast.
        /// </summary>
        public List<CampaignObject> SelectedCampaigns
        {
            get
            {
                return Campaigns.Where(p => p.IsSelected).Select(p => p.EntityObject as CampaignObject).ToList();
            }
        }

        public String ErrorMessage
        {
            get 
            {
                return this._errorMessage;
            }
            set 
            { 
                if (this._errorMessage != value) 
                {
                    this._errorMessage = value;
                    OnPropertyChanged("ErrorMessage");
                }
            }
        }

        /// <summary>
        /// Stored rather than computed; the selection handler and the load and clear paths keep it
        /// in step with SelectedCampaigns.
        /// </summary>
        public Int32 SelectedCampaignCount
        {
            get
            {
                return this._selectedCampaignCount;
            }
            set
            {
                if (this._selectedCampaignCount != value)
                {
                    this._selectedCampaignCount = value;
                    OnPropertyChanged("SelectedCampaignCount");

                }
            }
        }

        public Int32 TotalCampaignCount
        {
            get
            {
                return this._totalCampaignCount;
            }
            set
            {
                if (this._totalCampaignCount != value)
                {
                    this._totalCampaignCount = value;
                    OnPropertyChanged("TotalCampaignCount");

                }
            }
        }
        public String FullAccountOptionName
        {
            get
            {
                return this._fullAccountOptionName;
            }
            set
            {
                if (this._fullAccountOptionName != value)
                {
                    this._fullAccountOptionName = value;
                    OnPropertyChanged("FullAccountOptionName");
                }
            }
        }

        public String CampaignFromExsitingOptionName
        {
            get
            {
                return this._campaignFromExsitingOptionName;
            }
            set
            {
                if (this._campaignFromExsitingOptionName != value)
                {
                    this._campaignFromExsitingOptionName = value;
                    OnPropertyChanged("CampaignFromExsitingOptionName");
                }
            }
        }

        public String CampaignFromNewestListOptionName
        {
            get
            {
                return this._campaignFromNewestListOptionName;
            }
            set
            {
                if (this._campaignFromNewestListOptionName != value)
                {
                    this._campaignFromNewestListOptionName = value;
                    OnPropertyChanged("CampaignFromNewestListOptionName");
                }
            }
        }

        public VisualCommand SelectAllCampaignsCommand
        {
            get
            {
                if (_selectAllCampaignsCommand == null)
                {
                    this._selectAllCampaignsCommand = new VisualCommand(SelectAllCampaigns);
                }
                return _selectAllCampaignsCommand;
            }
            set
            {
                if (this._selectAllCampaignsCommand != value)
                {
                    this._selectAllCampaignsCommand = value;
                    OnPropertyChanged("SelectAllCampaignsCommand");
                }
            }
        }

        public VisualCommand UnSelectAllCampaignsCommand
        {
            get
            {
                if (_unSelectAllCampaignsCommand == null)
                {
                    this._unSelectAllCampaignsCommand = new VisualCommand(UnSelectAllCampaigns);
                }
                return _unSelectAllCampaignsCommand;
            }
            set
            {
                if (this._unSelectAllCampaignsCommand != value)
                {
                    this._unSelectAllCampaignsCommand = value;
                    OnPropertyChanged("UnSelectAllCampaignsCommand");
                }
            }

        }


        public VisualCommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    // Created with false, then given its real state at once; the field is assigned
                    // before the refresh, so the ConfirmCommand read inside
                    // RefreshComfirmCommandStatus returns this instance instead of building
                    // another.
                    this._confirmCommand = new VisualCommand(OnConfirm, false);
                    RefreshComfirmCommandStatus();

                }
                return _confirmCommand;
            }
            set
            {
                if (this._confirmCommand != value)
                {
                    this._confirmCommand = value;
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
                    this._cancelCommand = new VisualCommand(OnCancel);
                }
                return _cancelCommand; ;
            }
            set
            {
                if (this._cancelCommand != value)
                {
                    this._cancelCommand = value;
                    OnPropertyChanged("CancelCommand");
                }
            }

        }

        /// <summary>
        /// When false, LoadExsitingCampaigns adds a filter that leaves out campaigns whose
        /// SyncStatus is LocalNew.
        /// </summary>
        bool _isIncludeLocalNewCampaigns = true;
        public bool IsIncludeLocalNewCampaigns
        {
            get { return _isIncludeLocalNewCampaigns; }
            set
            {
                if (_isIncludeLocalNewCampaigns != value)
                {
                    _isIncludeLocalNewCampaigns = value;
                    OnPropertyChanged("IsIncludeLocalNewCampaigns");
                }
            }
        }

        #endregion

        #region Command

        private void SelectAllCampaigns()
        {
            if (this.Campaigns != null)
            {
                // Select is lazy, so ToList forces every IsSelected assignment to run; the
                // resulting list is thrown away.
                this.Campaigns.Select(p => p.IsSelected = true).ToList();
            }

        }

        private void UnSelectAllCampaigns()
        {
            if (this.Campaigns != null)
            {
                this.Campaigns.Select(p => p.IsSelected = false).ToList();
            }
        }
        #endregion

        #region Events

        public event EventHandler Confirmed;

        /// <summary>
        /// The event carries no data, so a handler has to read the choice from this view model, for
        /// example SelectedCampaigns and the mode flags.
        /// </summary>
        private void OnConfirm()
        {
            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }

        public event EventHandler Canceled;

        private void OnCancel()
        {

            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Acts only when the mode turns on: it empties the list, ends animations left from an
        /// earlier load, and then starts the download.
        /// </summary>
        private void OnIsDownloadCampaignFromNewestListChanged()
        {
            if (this.IsDownloadCampaignFromNewestList)
            {
                ClearCampaigns();

                this.EndAllAnimation();

                LoadNewestCampaigns();
            }
        }

        private void OnIsDownloadCampaignFromExsitingListChanged()
        {
            if (this.IsDownloadCampaignFromExsitingList)
            {
                ClearCampaigns();

                this.EndAllAnimation();

                LoadExsitingCampaigns();
            }
        }

        private void OnIsDownloadFullAccountChanged()
        {
            if (this.IsDownloadFullAccount)
            {
                this.ClearCampaigns();
            }
        }

        /// <summary>
        /// Handlers are removed before the clear so that removed items stop driving the counts and
        /// Confirm; a new EventHandler for the same method and instance equals the one that was
        /// added, so -= matches it. After the clear, TotalCampaignCount reads 0.
        /// </summary>
        private void ClearCampaigns()
        {
            foreach (SelectableEntityObject eo in Campaigns)
            {
                eo.IsSelectedChanged -= new EventHandler(selectedCampaign_IsSelectedChanged);
            }

            this.Campaigns.Clear();

            this.SelectedCampaignCount = 0;
            this.TotalCampaignCount = this.Campaigns.Count;
        }

        protected void LoadExsitingCampaigns()
        {
            // Each call gets its own manager, so the handlers below belong to this load only.
            DistributeQueryManager dqm = EntityQueryManagerFactory.GetQueryManager(EntityType.Campaign);
            // PreQuery and QueryFinished wrap the query in a Begin/EndAnimation pair.
            dqm.ProcessNotifier.PreQuery+=(_,_a) =>{ BeginAnimation(); };
            dqm.ProcessNotifier.QueryFinished+=(_,_a) => { EndAnimation(); };
            dqm.QueryCompleted += (sender, e) =>
            {
                // A result that arrives after another option was chosen belongs to the wrong source.
                if (!this.IsDownloadCampaignFromExsitingList)
                {
                    return;
                }

                // Clearing again on completion makes the result replace whatever the list holds at
                // that moment instead of being added to it.
                ClearCampaigns();

                foreach (BaseEntityObject eo in e.Result.EntityObjects)
                {
                    var selectableEo = new SelectableEntityObject(eo);
                    selectableEo.IsSelectedChanged += new EventHandler(selectedCampaign_IsSelectedChanged);

                    Campaigns.Add(selectableEo);
                }

                this.TotalCampaignCount = this.Campaigns.Count;
                // Recomputed from the IsSelected values of the items just added.
                this.SelectedCampaignCount = SelectedCampaigns.Count;
                RefreshComfirmCommandStatus();

            };

            EntityDistributeQuery edq = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, AccountObject);
            if (!IsIncludeLocalNewCampaigns)//本地新建的推广计划
            {
                // This replaces any filter that BuildQuery set. The groups nest outer And, inner
                // And, then an Or that holds one filter, so the only condition is SyncStatus not
                // equal to LocalNew.
                edq.Filter = new FilterGroup();
                edq.Filter.Filters = new List<IFilter>();
                edq.Filter.FilterType = FilterType.And;
                FilterGroup fg = new FilterGroup();
                fg.FilterType = FilterType.And;
                fg.Filters = new List<IFilter>();

                FilterGroup fg1 = new FilterGroup();
                fg1.Filters = new List<IFilter>();
                fg1.FilterType = FilterType.Or;
                IFilter f = null;
                // The returned NotEqualFilter gets the field name and value, and the filter handed
                // back through the out parameter f is what goes into the Or group.
                NotEqualFilter nef = UIFilterFactory.Get(CompareType.NotEqual, @"Campaign.SyncStatus", out f) as NotEqualFilter;
                nef.FieldName = @"Campaign.SyncStatus";
                nef.Value=((int)SyncStatusType.LocalNew);
                fg1.Filters.Add(f);

                fg.Filters.Add(fg1);

                edq.Filter.Filters.Add(fg);
            }
            dqm.Query(edq);
        }

        /// <summary>
        /// Example: in existing-list mode with 0 of 5 selected, Confirm is disabled; ticking one
        /// item refreshes Confirm to enabled and sets SelectedCampaignCount to 1.
        /// </summary>
        void selectedCampaign_IsSelectedChanged(object sender, EventArgs e)
        {
            RefreshComfirmCommandStatus();
            this.SelectedCampaignCount = SelectedCampaigns.Count;

        }

        protected void LoadNewestCampaigns()
        {
            // A new manager per call, as in LoadExsitingCampaigns, so its completion handler
            // serves only this download.
            var campaignsManager = new DownloadCampaignsManager();

            campaignsManager.DownloadCompleted += (sender, e) =>
            {
                // The flag is checked again because the user may have picked another mode while
                // the download ran.
                if (!this.IsDownloadCampaignFromNewestList)
                {
                    return;
                }

                var entityBases = e.EntityBases;

                ClearCampaigns();

                foreach (EntityBase eb in entityBases)
                {
                    // Each downloaded EntityBase is wrapped in a new CampaignObject so it fits the
                    // same SelectableEntityObject list the existing-list path fills.
                    var eo = new CampaignObject();
                    eo.Entity = eb;

                    var selectedEo = new SelectableEntityObject(eo);
                    selectedEo.IsSelectedChanged += new EventHandler(selectedCampaign_IsSelectedChanged);

                    this.Campaigns.Add(selectedEo);
                }

                this.TotalCampaignCount = this.Campaigns.Count;
                RefreshComfirmCommandStatus();


            };

            campaignsManager.ProcessNotifier.PreQuery += (_, _a) => { BeginAnimation(); };
            campaignsManager.ProcessNotifier.QueryFinished += (_,_a) => { EndAnimation(); };
            // Requires AccountObject and its AccountEntity to be non-null. The handlers are
            // attached before DownloadCampaigns, so notifications raised during that call reach
            // them.
            campaignsManager.IsSavePassword = this.AccountObject.AccountEntity.IsSavePassword;

            campaignsManager.DownloadCampaigns(AccountObject.AccountEntity.Key);
        }


        /// <summary>
        /// Builds the same campaign query for AccountObject as LoadExsitingCampaigns, with a new
        /// PageInfo and without the LocalNew filter.
        /// </summary>
        protected EntityDistributeQuery GetQuery()
        {
            EntityDistributeQuery edq = DistributeQueryBuilder.BuildQuery(EntityType.Campaign, AccountObject);
            edq.PageInfo = new PageInfo();

            return edq;
        }

        void RefreshComfirmCommandStatus()
        {
            // Confirm is enabled in full-account mode, or in either list mode when at least one
            // campaign is selected. Example: newest-list mode with 0 selected gives false; the
            // same mode with 2 selected gives true.
            bool comfireCommandStatus = this.IsDownloadFullAccount ||
                (this.IsDownloadCampaignFromExsitingList && this.SelectedCampaigns.Count > 0) ||
                (this.IsDownloadCampaignFromNewestList && this.SelectedCampaigns.Count > 0);

            this.ConfirmCommand.RaiseCanExecute(comfireCommandStatus);
        }
        #endregion
    }
}
