/*
 * A view model for a dialog that exports the grid's query to CSV. The Export command asks for a
 * file and sets the query's row range, plus its source type and keys for a selection. On an
 * AsyncWorker it then runs the query through QueryProviderFactory's provider and writes the rows
 * through CsvBuilder. On completion it stops the busy animation, shows a message and, on success,
 * raises Closed. The Close command raises Closed directly, and the other properties hold dialog
 * options with PropertyChanged notification.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using Ralnotro.Lannemex.Punchline.DataAccess;
    using Ralnotro.Lannemex.Punchline.EntityQuery;
    using Ralnotro.Lannemex.Punchline.Export;
    using Ralnotro.Lannemex.Punchline.UICommon;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;

    public class ReportExportViewModel : BaseViewModel
    {
        public ReportExportViewModel()
        {
        }

        /// <summary>
        /// Raised by the Close command and after a successful export; OnClose does nothing when no
        /// handler is attached.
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
        /// Writes the rows of the grid's query (as many as ExportAmountType says, or the selected
        /// rows) to a CSV file through the export's CsvBuilder, on a worker; closes on success.
        /// </summary>
        private void OnExport()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = "csv file|*.csv" };
            // ShowDialog returns a nullable bool; a cancelled or closed dialog (false or null)
            // ends the export before the query is touched.
            if (!saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                return;
            }
            var fileName = saveFileDialog.FileName;
            var query = this.EntityDistributeQuery;
            // For a selected-rows export, the query is taken from the target type with the grid's
            // selected keys; other amounts keep the query's own source type and keys.
            if (this.ExportAmountType == ExportAmountType.ESelcted)
            {
                query.SourceType = query.TargetType;
                query.EntityKeys = this.SelectedEntityKeys;
            }
            // Rows always start at 0. The count comes from GetExportAmount: E50 gives Count 50,
            // while ESelcted falls through to int.MaxValue, so every selected key is kept.
            query.PageInfo = new PageInfo { Start = 0, Count = GetExportAmount(this.ExportAmountType) };
            var worker = new AsyncWorker(true);
            // Runs on the worker and shows nothing itself; messages and closing happen in
            // RunWorkerCompleted.
            worker.DoWork += (sender, e) =>
            {
                var resultSet = (IDistributeResultSet)Ralnotro.Lannemex.Punchline.EntityQuery.Mockup.QueryProviderFactory.GetQueryProvider().Query(query);
                var csvBuilder = new CsvBuilder();
                // When IsDistribute is false no builder is added, and BuildCsv still runs with the
                // empty CsvBuilder.
                if (this.IsDistribute)
                {
                    csvBuilder.AddBuilder(new EntityListCsvResultBuilder(query.TargetType, query.ReturnFieldNames, resultSet.Entries.Select(p => p.Entity)));
                }
                // The dialog has already asked before overwriting; CsvBuilder only creates new files.
                File.Delete(fileName);
                csvBuilder.BuildCsv(fileName);
            };
            worker.RunWorkerCompleted += (sender, e) =>
            {
                // Runs after DoWork ends, with e.Error set when it failed. The animation started
                // before Run is stopped either way, and the dialog closes only on success, so
                // after an error the user can try again.
                this.EndAnimation();
                MessageBox.Show(e.Error == null ? "导出完成!" : "导出出错!");
                if (e.Error == null)
                {
                    this.OnClose();
                }
            };
            // The animation starts before the worker so the busy state shows for the whole export;
            // EndAnimation in the completion handler pairs with it.
            this.BeginAnimation();
            worker.Run();
        }

        /// <summary>
        /// Maps each fixed amount to its row count. ESelcted and any value not listed give
        /// int.MaxValue, so the page takes every row the query returns.
        /// </summary>
        private static int GetExportAmount(ExportAmountType exportAmountType)
        {
            switch (exportAmountType)
            {
                case ExportAmountType.E10: return 10;
                case ExportAmountType.E25: return 25;
                case ExportAmountType.E50: return 50;
                case ExportAmountType.E100: return 100;
                case ExportAmountType.E200: return 200;
                case ExportAmountType.E500: return 500;
                case ExportAmountType.E1000: return 1000;
                default: return int.MaxValue;
            }
        }

        /// <summary>
        /// Keys of the grid's selected rows, exported when ExportAmountType is ESelcted.
        /// </summary>
        public List<int> SelectedEntityKeys { get; set; }

        /// <summary>
        /// Defaults to E100. Like the other settable properties here, the setter raises
        /// PropertyChanged only when the value really changes.
        /// </summary>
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

        /// <summary>
        /// The query OnExport runs, starting as a new, empty EntityDistributeQuery. OnExport sets
        /// its PageInfo, and for selections also its SourceType and EntityKeys.
        /// </summary>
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

        /// <summary>
        /// Defaults to true; when false, OnExport adds no entity list to the CSV.
        /// </summary>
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

        /// <summary>
        /// Returns the shared AllExportAmountTypes instance, the same for every view model.
        /// </summary>
        public AllExportAmountTypes AllExportAmountTypes
        {
            get
            {
                return AllExportAmountTypes.Instance;
            }
        }

        /// <summary>
        /// Created around OnExport on first read and reused afterwards; the setter can replace it
        /// and notifies bindings.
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
        /// Created around OnClose on first read; OnClose only raises Closed.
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
        private Ralnotro.Lannemex.Punchline.EntityQuery.EntityDistributeQuery _entityDistributeQuery = new Ralnotro.Lannemex.Punchline.EntityQuery.EntityDistributeQuery();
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
