/*
 * Holds the export choices: a target folder, a file name and one flag per entity type, all flags
 * on at start. Confirm stays disabled until both folder and file name are non-empty. Confirm and
 * Cancel only raise Confirmed or Canceled, and whoever handles Confirmed reads FolderPath,
 * FileName and GetExportEntityTypes.
 */
using System;
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     导出账户信息(.csv)：选择文件夹、文件名与要导出的实体类型；每个类型导出为一个文件，导出由确定的处理者执行
    /// </summary>
    public class ExportFullAccountViewModel : BaseViewModel
    {
        #region Fields

        private string _folderPath;
        private string _fileName;
        private bool _isExportAccount = true;
        private bool _isExportCampaign = true;
        private bool _isExportAdGroup = true;
        private bool _isExportKeyword = true;
        private bool _isExportAd = true;
        private VisualCommand _browseCommand;
        private VisualCommand _confirmCommand;
        private VisualCommand _cancelCommand;

        #endregion Fields

        public ExportFullAccountViewModel()
        {
            // The default name is the date as yyyy_MM_dd, with the current account's name and an
            // underscore in front when there is one. Assigning through the setter already creates
            // ConfirmCommand, which stays disabled because the folder is still empty.
            FileName = CurrentContext.CurrentAccount == null
                ? DateTime.Now.ToString("yyyy_MM_dd")
                : string.Format("{0}_{1}", CurrentContext.CurrentAccount.Name, DateTime.Now.ToString("yyyy_MM_dd"));
        }

        #region Properties

        public string FolderPath
        {
            get { return _folderPath; }
            set
            {
                if (_folderPath != value)
                {
                    _folderPath = value;
                    OnPropertyChanged("FolderPath");
                    // Both text setters check Confirm again, so clearing either one disables it.
                    RefreshConfirmCommandStatus();
                }
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    OnPropertyChanged("FileName");
                    RefreshConfirmCommandStatus();
                }
            }
        }

        public bool IsExportAccount
        {
            get { return _isExportAccount; }
            // The type flags notify even when unchanged and never touch Confirm, so confirming
            // with every flag cleared gives an empty type list.
            set { _isExportAccount = value; OnPropertyChanged("IsExportAccount"); }
        }

        public bool IsExportCampaign
        {
            get { return _isExportCampaign; }
            set { _isExportCampaign = value; OnPropertyChanged("IsExportCampaign"); }
        }

        public bool IsExportAdGroup
        {
            get { return _isExportAdGroup; }
            set { _isExportAdGroup = value; OnPropertyChanged("IsExportAdGroup"); }
        }

        public bool IsExportKeyword
        {
            get { return _isExportKeyword; }
            set { _isExportKeyword = value; OnPropertyChanged("IsExportKeyword"); }
        }

        public bool IsExportAd
        {
            get { return _isExportAd; }
            set { _isExportAd = value; OnPropertyChanged("IsExportAd"); }
        }

        public VisualCommand BrowseCommand
        {
            get { return _browseCommand ?? (_browseCommand = new VisualCommand(OnBrowse)); }
        }

        public VisualCommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    // Created disabled and told again it cannot run, until
                    // RefreshConfirmCommandStatus finds both a folder and a file name.
                    _confirmCommand = new VisualCommand(RaiseConfirmedEvent, false);
                    _confirmCommand.RaiseCanExecute(false);
                }
                return _confirmCommand;
            }
        }

        public VisualCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new VisualCommand(RaiseCanceledEvent)); }
        }

        #endregion Properties

        #region Events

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

        #endregion Events

        #region Methods

        /// <summary>
        ///     选中的实体类型
        /// </summary>
        public IEnumerable<EntityType> GetExportEntityTypes()
        {
            // The order is always Account, Campaign, AdGroup, Keyword, Ad, whatever order the
            // flags were set in.
            var entityTypes = new List<EntityType>();
            if (IsExportAccount) entityTypes.Add(EntityType.Account);
            if (IsExportCampaign) entityTypes.Add(EntityType.Campaign);
            if (IsExportAdGroup) entityTypes.Add(EntityType.AdGroup);
            if (IsExportKeyword) entityTypes.Add(EntityType.Keyword);
            if (IsExportAd) entityTypes.Add(EntityType.Ad);
            return entityTypes;
        }

        private void OnBrowse()
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // Cancelling the folder dialog leaves the previous folder in place.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FolderPath = folderBrowserDialog.SelectedPath;
            }
        }

        private void RefreshConfirmCommandStatus()
        {
            // Example: with a folder chosen but the file name cleared to an empty string, Confirm
            // becomes disabled.
            ConfirmCommand.RaiseCanExecute(!string.IsNullOrEmpty(FolderPath) && !string.IsNullOrEmpty(FileName));
        }

        #endregion Methods
    }
}
