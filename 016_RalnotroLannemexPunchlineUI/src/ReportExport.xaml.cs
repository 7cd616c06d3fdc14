namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.DataAccess;
    using Ralnotro.Lannemex.Punchline.EntityQuery;
    using Ralnotro.Lannemex.Punchline.UICommon;
    using System;

    /// <summary>
    /// Holds report export choices for binding; each setter raises PropertyChanged only when the
    /// value really changes.
    /// </summary>
    public class ReportExportViewModel : BaseViewModel
    {
        public ReportExportViewModel()
        {
        }

        /// <summary>
        /// Raised by CloseCommand so the hosting window can close itself.
        /// </summary>
        public event EventHandler Closed;

        private void OnClose()
        {
            if (this.Closed != null)
            {
                this.Closed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// ExportCommand invokes this handler, which has no body.
        /// </summary>
        private void OnExport()
        {
        }

        public ExportAmountType ExportAmountType
        {
            get
            {
                return this._exportAmountType;
            }
            set
            {
                if (this._exportAmountType != value)
                {
                    this._exportAmountType = value;
                    this.OnPropertyChanged("ExportAmountType");
                }
            }
        }

        public Ralnotro.Lannemex.Punchline.EntityQuery.EntityDistributeQuery EntityDistributeQuery
        {
            get
            {
                return this._entityDistributeQuery;
            }
            set
            {
                if (this._entityDistributeQuery != value)
                {
                    this._entityDistributeQuery = value;
                    this.OnPropertyChanged("EntityDistributeQuery");
                }
            }
        }

        public bool IsDistribute
        {
            get
            {
                return this._isDistribute;
            }
            set
            {
                if (this._isDistribute != value)
                {
                    this._isDistribute = value;
                    this.OnPropertyChanged("IsDistribute");
                }
            }
        }

        public bool IsSeries
        {
            get
            {
                return this._isSeries;
            }
            set
            {
                if (this._isSeries != value)
                {
                    this._isSeries = value;
                    this.OnPropertyChanged("IsSeries");
                }
            }
        }

        public bool IsSeriesDistribute
        {
            get
            {
                return this._isSeriesDistribute;
            }
            set
            {
                if (this._isSeriesDistribute != value)
                {
                    this._isSeriesDistribute = value;
                    this.OnPropertyChanged("IsSeriesDistribute");
                }
            }
        }

        public bool IsSummary
        {
            get
            {
                return this._isSummary;
            }
            set
            {
                if (this._isSummary != value)
                {
                    this._isSummary = value;
                    this.OnPropertyChanged("IsSummary");
                }
            }
        }

        public AllExportAmountTypes AllExportAmountTypes
        {
            get
            {
                return AllExportAmountTypes.Instance;
            }
        }

        /// <summary>
        /// Created on first read; assigning a different command raises PropertyChanged.
        /// </summary>
        public VisualCommand ExportCommand
        {
            get
            {
                if (this._exportCommand == null)
                {
                    this._exportCommand = new VisualCommand(new Action(this.OnExport));
                }
                return this._exportCommand;
            }
            set
            {
                if (this._exportCommand != value)
                {
                    this._exportCommand = value;
                    this.OnPropertyChanged("ExportCommand");
                }
            }
        }

        /// <summary>
        /// Created on first read and bound to OnClose, which raises Closed.
        /// </summary>
        public VisualCommand CloseCommand
        {
            get
            {
                if (this._closeCommand == null)
                {
                    this._closeCommand = new VisualCommand(new Action(this.OnClose));
                }
                return this._closeCommand;
            }
            set
            {
                if (this._closeCommand != value)
                {
                    this._closeCommand = value;
                    this.OnPropertyChanged("CloseCommand");
                }
            }
        }

        private VisualCommand _closeCommand;
        /// <summary>
        /// Starts with a new query object so bindings never read null before one is assigned.
        /// </summary>
        private Ralnotro.Lannemex.Punchline.EntityQuery.EntityDistributeQuery _entityDistributeQuery = new Ralnotro.Lannemex.Punchline.EntityQuery.EntityDistributeQuery();
        /// <summary>
        /// The defaults set here are what the export dialog shows when it opens.
        /// </summary>
        private ExportAmountType _exportAmountType = ExportAmountType.E100;
        private VisualCommand _exportCommand;
        private bool _isDistribute = true;
        private bool _isSeries = true;
        private bool _isSeriesDistribute;
        private bool _isSummary = true;
        private string _remark;

        public string Remark
        {
            get
            {
                return this._remark;
            }
            set
            {
                if (this._remark != value)
                {
                    this._remark = value;
                    this.OnPropertyChanged("Remark");
                }
            }
        }
    }
}
