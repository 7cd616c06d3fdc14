/*
 * Lets the user pick a CSV file for one account and starts the import through a progress view
 * model owned by this instance. Import becomes possible only when an account was given and a path
 * chosen. Starting sets IsImporting so the view shows the progress part. Both this model's
 * CancelCommand and the progress model's Cancel event end in the one Canceled event.
 */
using System;
using Microsoft.Win32;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     导入账户结构（百度导出的 CSV）：选择文件后开始导入，进度与结果由 ImportFromCsvProgressViewModel 显示
    /// </summary>
    public class ImportFromCsvViewModel : BaseViewModel
    {
        #region Fields

        private readonly AccountObject _accountObject;
        private readonly ImportFromCsvProgressViewModel _importFromCsvProgressViewModel = new ImportFromCsvProgressViewModel();
        private string _filePath;
        private bool _isImporting;
        private VisualCommand _browseCommand;
        private VisualCommand _importCommand;
        private VisualCommand _cancelCommand;

        #endregion Fields

        #region Constructors

        public ImportFromCsvViewModel(AccountObject accountObject)
        {
            // A null account is allowed: AccountName is then empty and Import can never be
            // enabled.
            _accountObject = accountObject;
            // Closing the progress part (cancel while importing, close when done) closes the dialog.
            _importFromCsvProgressViewModel.Cancel += (sender, e) => RaiseCanceledEvent();
        }

        #endregion Constructors

        #region Properties

        public ImportFromCsvProgressViewModel ImportFromCsvProgressViewModel
        {
            get { return _importFromCsvProgressViewModel; }
        }

        public string AccountName
        {
            get { return _accountObject == null ? string.Empty : _accountObject.Name; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    OnPropertyChanged("FilePath");
                    // Import is checked again only when the path changes; the account is fixed at
                    // construction.
                    ImportCommand.RaiseCanExecute(_accountObject != null && !string.IsNullOrEmpty(_filePath));
                }
            }
        }

        /// <summary>
        ///     开始导入后显示进度部分
        /// </summary>
        public bool IsImporting
        {
            get { return _isImporting; }
            // Only OnImport sets this, and nothing here resets it to false.
            private set
            {
                if (_isImporting != value)
                {
                    _isImporting = value;
                    OnPropertyChanged("IsImporting");
                }
            }
        }

        public VisualCommand BrowseCommand
        {
            get { return _browseCommand ?? (_browseCommand = new VisualCommand(OnBrowse)); }
        }

        public VisualCommand ImportCommand
        {
            get
            {
                if (_importCommand == null)
                {
                    // Starts disabled, since no path is chosen yet.
                    _importCommand = new VisualCommand(OnImport, false);
                    _importCommand.RaiseCanExecute(false);
                }
                return _importCommand;
            }
        }

        public VisualCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new VisualCommand(RaiseCanceledEvent)); }
        }

        #endregion Properties

        #region Events

        public event EventHandler Canceled;

        private void RaiseCanceledEvent()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        #endregion Events

        #region Methods

        private void OnBrowse()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "csv file|*.csv";
            // ShowDialog returns a nullable bool; only true means a file was chosen, so cancelling
            // keeps the previous path.
            if (openFileDialog.ShowDialog() == true)
            {
                FilePath = openFileDialog.FileName;
            }
        }

        private void OnImport()
        {
            IsImporting = true;
            // The source format is always Baidu; progress and results then belong to the progress
            // view model.
            _importFromCsvProgressViewModel.Import(_accountObject, ExternalReportType.Baidu, FilePath);
        }

        #endregion Methods
    }
}
