/*
 * Holds the application-wide menu commands as one shared view model and runs the action behind
 * each of them. Each public VisualCommand property builds its command on first read and binds it
 * to a private handler. Most handlers build a CommonChildWindow, put a view and its view model
 * inside, wire the view model's close, cancel or confirm events to close that window, and then
 * show it modally. Account-bound actions read CurrentContext.CurrentAccount and first make sure a
 * password is available, either reused from AccountPassword.Passwords or asked for. Backup import,
 * backup export and CSV export do their work on an AsyncWorker and report the outcome in message
 * boxes.
 */
using System;
using System.Windows;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.Entities;
using Microsoft.Win32;
using System.ComponentModel;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Lannemex.Punchline.Enviroment;


namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// A single shared object reached through Instance, so every binding that uses it sees the same
    /// command objects.
    /// </summary>
    public class GlobalFunctions:BaseViewModel
    {
        /// <summary>
        /// Filled on the first read of Instance and kept for the rest of the process.
        /// </summary>
        private static GlobalFunctions _instance = null;

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private GlobalFunctions()
        { 
        }

        /// <summary>
        /// The first call creates the object, and every later call returns that same object.
        /// </summary>
        public static GlobalFunctions Instance
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new GlobalFunctions();
                }
                return _instance;
            }
        }

        #region AccountManagementCommand
        /// <summary>
        /// Backing fields for the commands below. Each stays null until its property is first read
        /// or a setter assigns it.
        /// </summary>
        private VisualCommand _helpCommand;
        private VisualCommand _aboutCommand;
        private VisualCommand _accountManagementCommand;
        private VisualCommand _downloadAccountInfoCommand;
        private VisualCommand _downloadRecentChangeCommand;
        private VisualCommand _exitCommand;
        private VisualCommand _exportAccountToBackupCommand;
        private VisualCommand _exportAccountToCSVCommand;
        private VisualCommand _importFromBackupCommand;
        private VisualCommand _importFromCSVCommand;
        private VisualCommand _settingsCommand;
        private VisualCommand _updateStatusCommand;
        private VisualCommand _uploadChangesCommand;

        /// <summary>
        /// The getter builds a command bound to OnAccountManagement on the first read and returns
        /// that same command on later reads. The setter replaces it and notifies bindings only when
        /// the new value differs from the stored one.
        /// </summary>
        public VisualCommand AccountManagementCommand
        {
            get
            {
                if (_accountManagementCommand == null)
                {
                    _accountManagementCommand = new VisualCommand(OnAccountManagement);
                } return _accountManagementCommand;
            }
            set
            {
                if (_accountManagementCommand != value)
                {
                    _accountManagementCommand = value;
                    OnPropertyChanged("AccountManagementCommand");
                }
            }
        }
        /// <summary>
        /// This follows the same lazy pattern. The backup import also runs this command directly
        /// after a successful import, to end the current process.
        /// </summary>
        public VisualCommand ExitCommand
        {
            get
            {
                if (_exitCommand == null)
                {
                    _exitCommand = new VisualCommand(OnExit);
                }
                return _exitCommand;
            }
            set
            {
                if (_exitCommand != value)
                {
                    _exitCommand = value;
                    OnPropertyChanged("ExitCommand");
                }
            }
        }
        /// <summary>
        /// Leads to the recent-change download window through the shared password check in
        /// DownloadAccountInfo.
        /// </summary>
        public VisualCommand DownloadRecentChangeCommand
        {
            get
            {
                if (_downloadRecentChangeCommand == null)
                {
                    _downloadRecentChangeCommand = new VisualCommand(OnDownloadRecentChange);
                }
                return _downloadRecentChangeCommand;
            }
            set
            {
                if (_downloadRecentChangeCommand != value)
                {
                    _downloadRecentChangeCommand = value;
                    OnPropertyChanged("DownloadRecentChangeCommand");
                }
            }
        }
        /// <summary>
        /// Leads to the full account download window through the same password check.
        /// </summary>
        public VisualCommand DownloadAccountInfoCommand
        {
            get
            {
                if (_downloadAccountInfoCommand == null)
                {
                    _downloadAccountInfoCommand = new VisualCommand(OnDownloadAccountInfo);
                }
                return _downloadAccountInfoCommand;
            }
            set
            {
                if (_downloadAccountInfoCommand != value)
                {
                    _downloadAccountInfoCommand = value;
                    OnPropertyChanged("DownloadAccountInfoCommand");
                }
            }
        }
        /// <summary>
        /// Same lazy pattern, bound to OnUpdateStatus.
        /// </summary>
        public VisualCommand UpdateStatusCommand
        {
            get
            {
                if (_updateStatusCommand == null)
                {
                    _updateStatusCommand = new VisualCommand(OnUpdateStatus);
                }
                return _updateStatusCommand;
            }
            set
            {
                if (_updateStatusCommand != value)
                {
                    _updateStatusCommand = value;
                    OnPropertyChanged("UpdateStatusCommand");
                }
            }
        }
        /// <summary>
        /// Same lazy pattern. Its handler OnUploadChanges is public, so other code can also call it
        /// directly.
        /// </summary>
        public VisualCommand UploadChangesCommand
        {
            get
            {
                if (_uploadChangesCommand == null)
                {
                    _uploadChangesCommand = new VisualCommand(OnUploadChanges);
                }
                return _uploadChangesCommand;
            }
            set
            {
                if (_uploadChangesCommand != value)
                {
                    _uploadChangesCommand = value;
                    OnPropertyChanged("UploadChangesCommand");
                }
            }
        }
        public VisualCommand SettingsCommand
        {
            get
            {
                if (_settingsCommand == null)
                {
                    _settingsCommand = new VisualCommand(OnSettings);
                }
                return _settingsCommand;
            }
            set
            {
                if (_settingsCommand != value)
                {
                    _settingsCommand = value;
                    OnPropertyChanged("SettingsCommand");
                }
            }
        }
        public VisualCommand AboutCommand
        {
            get
            {
                if (_aboutCommand == null)
                {
                    _aboutCommand = new VisualCommand(OnAbout);
                }
                return _aboutCommand;
            }
            set
            {
                if (_aboutCommand != value)
                {
                    _aboutCommand = value;
                    OnPropertyChanged("AboutCommand");
                }
            }
        }
        public VisualCommand HelpCommand
        {
            get
            {
                if (_helpCommand == null)
                {
                    _helpCommand = new VisualCommand(OnHelp);
                }
                return _helpCommand;
            }
            set
            {
                if (_helpCommand != value)
                {
                    _helpCommand = value;
                    OnPropertyChanged("HelpCommand");
                }
            }
        }
        /// <summary>
        /// Same lazy pattern, bound to the CSV import window.
        /// </summary>
        public VisualCommand ImportFromCSVCommand
        {
            get
            {
                if (_importFromCSVCommand == null)
                {
                    _importFromCSVCommand = new VisualCommand(OnImportFromCSV);
                }
                return _importFromCSVCommand;
            }
            set
            {
                if (_importFromCSVCommand != value)
                {
                    _importFromCSVCommand = value;
                    OnPropertyChanged("ImportFromCSVCommand");
                }
            }
        }
        /// <summary>
        /// Same lazy pattern, bound to the backup import, which overwrites current data and
        /// restarts the program.
        /// </summary>
        public VisualCommand ImportFromBackupCommand
        {
            get
            {
                if (_importFromBackupCommand == null)
                {
                    _importFromBackupCommand = new VisualCommand(OnImportFromBackup);
                }
                return _importFromBackupCommand;
            }
            set
            {
                if (_importFromBackupCommand != value)
                {
                    _importFromBackupCommand = value;
                    OnPropertyChanged("ImportFromBackupCommand");
                }
            }
        }

        /// <summary>
        /// Same lazy pattern, bound to the CSV export window.
        /// </summary>
        public VisualCommand ExportAccountToCSVCommand
        {
            get
            {
                if (_exportAccountToCSVCommand == null)
                {
                    _exportAccountToCSVCommand = new VisualCommand(OnExportAccountToCSV);
                }
                return _exportAccountToCSVCommand;
            }
            set
            {
                if (_exportAccountToCSVCommand != value)
                {
                    _exportAccountToCSVCommand = value;
                    OnPropertyChanged("ExportAccountToCSVCommand");
                }
            }
        }
        /// <summary>
        /// Same lazy pattern, bound to the backup export save dialog.
        /// </summary>
        public VisualCommand ExportAccountToBackupCommand
        {
            get
            {
                if (_exportAccountToBackupCommand == null)
                {
                    _exportAccountToBackupCommand = new VisualCommand(OnExportAccountToBackup);
                }
                return _exportAccountToBackupCommand;
            }
            set
            {
                if (_exportAccountToBackupCommand != value)
                {
                    _exportAccountToBackupCommand = value;
                    OnPropertyChanged("ExportAccountToBackupCommand");
                }
            }
        }
        #endregion

        #region Command Event

        /// <summary>
        /// Opens account management in a modal window and returns once that window is closed.
        /// </summary>
        private void OnAccountManagement()
        {
            var newWindow = new CommonChildWindow("账户管理");
            var view = new AccountManagementView();
            view.Width = 500;
            // The view creates its view model itself; that one instance is used here.
            var vm = (AccountManagementViewModel)view.DataContext;
            // Closing is left to the view model. When it raises Closed, the host window closes and
            // the ShowDialog call below returns.
            vm.Closed += new EventHandler((e, arg) => {newWindow.Close();});
            newWindow.Content = view;
            newWindow.ShowDialog();
        }
        private void OnExit()
        {
            // Shuts down the WPF application. The Exit menu uses this, and so does the restart
            // step after a backup import.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Both download commands share DownloadAccountInfo and differ only in the window-opening
        /// method they pass to it.
        /// </summary>
        private void OnDownloadRecentChange()
        {
            DownloadAccountInfo(AccountFullInfoDownloadWindowProvider.ShowRecentChangeWindow);
        }
        private void OnDownloadAccountInfo()
        {
            DownloadAccountInfo(AccountFullInfoDownloadWindowProvider.ShowWindow);
        }
        /// <summary>
        /// Runs showWindow for the current account once a password is available. If the account
        /// saves its password, showWindow runs at once. If a password is cached in
        /// AccountPassword.Passwords under the account's key, it is copied onto the entity and
        /// showWindow runs. Otherwise a modal prompt asks for it, and showWindow runs only when the
        /// prompt raises ManageCompleted. If the prompt is cancelled, it just closes and showWindow
        /// never runs.
        /// </summary>
        private void DownloadAccountInfo(Action<AccountObject> showWindow)
        {
            // With no account selected, a message asks the user to choose one and nothing else
            // happens.
            if (CurrentContext.CurrentAccount== null)
            {
                MessageBox.Show("请选择一个账户!");
                return;
            }
            if (!CurrentContext.CurrentAccount.AccountEntity.IsSavePassword)
            {
                // The cache is keyed by AccountEntity.Key, so a password entered earlier in this
                // process for the same account skips the prompt.
                if (!AccountPassword.Passwords.ContainsKey(CurrentContext.CurrentAccount.AccountEntity.Key))
                {
                    var newWindow = new CommonChildWindow("输入密码");
                    var view = new ManageAccountView();
                    var vm = new EditAccountPasswordViewModel();
                    vm.Account = CurrentContext.CurrentAccount;
                    vm.Cancel+=new EventHandler((e,arg)=>newWindow.Close());
                    // showWindow runs inside this handler after the prompt has closed. It receives
                    // CurrentContext.CurrentAccount, not the account carried in the event args.
                    vm.ManageCompleted+=new EventHandler<AccountObjectEventArgs>((e,arg)=>
                        {
                            newWindow.Close();
                            showWindow(CurrentContext.CurrentAccount);
                        });
                    view.DataContext = vm;
                    newWindow.Content = view;
                    // ShowDialog blocks here. The download window, if any, therefore opens while
                    // this call is still on the stack, from inside the ManageCompleted handler.
                    newWindow.ShowDialog();
                    
                }
                else
                {
                    // The cached password is written onto the entity before showWindow, so the
                    // entity carries it when the download window opens.
                    CurrentContext.CurrentAccount.AccountEntity.Password = AccountPassword.Passwords[CurrentContext.CurrentAccount.AccountEntity.Key];
                    showWindow(CurrentContext.CurrentAccount);
                }
            }
            else
            {
                showWindow(CurrentContext.CurrentAccount);
            }
        }
        private void OnUpdateStatus()
        {
        }
        /// <summary>
        /// Uses the same three-way password check as DownloadAccountInfo, but ends in UpdateChange
        /// instead of a passed-in action. With no account selected, it shows the selection message
        /// and returns.
        /// </summary>
        public void OnUploadChanges()
        {
            if (CurrentContext.CurrentAccount == null)
            {
                MessageBox.Show("请选择一个账户!");
                return;
            }
            if (!CurrentContext.CurrentAccount.AccountEntity.IsSavePassword)
            {
                if (!AccountPassword.Passwords.ContainsKey(CurrentContext.CurrentAccount.AccountEntity.Key))
                {
                    var newWindow = new CommonChildWindow("输入密码");
                    var view = new ManageAccountView();
                    var vm = new EditAccountPasswordViewModel();
                    vm.Account = CurrentContext.CurrentAccount;
                    vm.Cancel += new EventHandler((e, arg) => newWindow.Close());
                    vm.ManageCompleted += new EventHandler<AccountObjectEventArgs>(
                        (e, arg) =>
                        {
                            newWindow.Close();
                            // Runs after the password prompt closes, so the upload window opens
                            // only after the prompt window is gone.
                            UpdateChange();
                        }
                        );
                    view.DataContext = vm;
                    newWindow.Content = view;
                    newWindow.ShowDialog();
                }
                else
                {
                    // Copies the cached password onto the entity so it is present when
                    // UpdateChange builds its view model.
                    CurrentContext.CurrentAccount.AccountEntity.Password = AccountPassword.Passwords[CurrentContext.CurrentAccount.AccountEntity.Key];
                    UpdateChange();
                }
            }
            else
            {
                UpdateChange();
            }
        }
        /// <summary>
        /// Builds the upload window for the current account, and either Canceled or Closed closes
        /// it. The window is shown only when IsContinueUpload and IsAccessTokenCached are both
        /// true. Otherwise the method returns without showing anything, and the built window is
        /// never displayed.
        /// </summary>
        private void UpdateChange()
        {
            var newWindow = new CommonChildWindow("上传更新");
            var view = new UploadChangesView();
            view.Width = 500;
            // The view model gets the account at construction. The two flags tested below are read
            // from it after that.
            var vm = new UploadChangesViewModel(CurrentContext.CurrentAccount);
            vm.Canceled += new EventHandler((e, arg) => newWindow.Close());
            vm.Closed += new EventHandler((e, arg) => newWindow.Close());
            view.DataContext = vm;
            newWindow.Content = view;
            if (vm.IsContinueUpload && vm.IsAccessTokenCached)
            {
                newWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Opens settings modally. Either Canceled or Confirmed closes the window; nothing here
        /// acts on the chosen values.
        /// </summary>
        private void OnSettings()
        {
            var newWindow = new CommonChildWindow("设置");
            var view = new SettingsView();
            var vm = new SettingsViewModel();
            vm.Canceled += new EventHandler((e, arg) => newWindow.Close());
            vm.Confirmed += new EventHandler((e, arg) => newWindow.Close());
            view.DataContext = vm;
            newWindow.Content = view;
            newWindow.ShowDialog();
        }

        /// <summary>
        /// Opens the About window. Only Confirmed is wired, so that event is the view model's one
        /// way to close the window.
        /// </summary>
        private void OnAbout()
        {
            var newWindow = new CommonChildWindow("关于示例公司点睛营销助手");
            var view = new AboutView();
            view.Width = 500;
            var vm = new AboutViewModel();
            view.DataContext = vm;
            vm.Confirmed += new EventHandler((e, arg) => newWindow.Close());
            newWindow.Content = view;
            newWindow.ShowDialog();

        }
        private void OnHelp()
        {
            // Hands the help location to the operating system, which opens it with its default
            // handler. No window of this program is involved.
            System.Diagnostics.Process.Start("http://yunpan.cn/QntTVWNwyeaSD");
        }
        /// <summary>
        /// Opens CSV import for the current account. Only Canceled is wired to close the window,
        /// and no account check runs before the view model is built.
        /// </summary>
        private void OnImportFromCSV()
        {
            var newWindow = new CommonChildWindow("导入账户结构");
            var view = new ImportFromCsvView();
            view.Width = 600;
            var vm = new ImportFromCsvViewModel(CurrentContext.CurrentAccount);
            view.DataContext = vm;
            vm.Canceled += new EventHandler((e, arg) => newWindow.Close());
            newWindow.Content = view;
            newWindow.ShowDialog();
        }
        /// <summary>
        /// Replaces current data from a chosen .backup file and then restarts the program. First a
        /// warning must be accepted, then a file picked. SystemMantainance.Import then runs on a
        /// background worker, and a successful run shows a notice, starts a new process and exits
        /// this one. Cancelling either dialog leaves everything unchanged.
        /// </summary>
        private void OnImportFromBackup()
        {
            if (MessageBox.Show("导入备份文件后，当前数据将被覆盖(无法恢复)，导入后将自动重启程序。是否继续?", "导入备份文件", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // This uses the Windows Forms file dialog, whose ShowDialog returns a
                // DialogResult. The backup export below uses the Win32 SaveFileDialog, which
                // returns a nullable bool.
                System.Windows.Forms.OpenFileDialog openfileDialog = new System.Windows.Forms.OpenFileDialog();
                openfileDialog.Filter = "backup file|*.backup";
                if (openfileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The background work captures this local path, not the dialog.
                    var fileAddress = openfileDialog.FileName;
                    var worker = new AsyncWorker(true);
                    worker.DoWork += new EventHandler<DoWorkEventArgs>((sender, e) =>
                    {
                        SystemMantainance systemMantainance = new SystemMantainance();
                        systemMantainance.Import(fileAddress);
                    });
                    worker.RunWorkerCompleted += new EventHandler<AsyncWorkerCompletedEventArgs>((sender, e) =>
                    {
                        // A cancelled run shows nothing. Only a run that finishes reports success
                        // or an error.
                        if (!e.Cancelled)
                        {
                            if (e.Error == null)
                            {
                                MessageBox.Show("导入完成，即将重启程序!");

                                // The relaunch starts a new process from the entry assembly's
                                // location. Exit sits in finally, so the current instance
                                // exits whether or not that launch succeeds.
                                try
                                {
                                    System.Diagnostics.Process.Start(Application.ResourceAssembly.Location);
                                }
                                catch (Exception)
                                {

                                }
                                finally
                                {
                                    ExitCommand.Execute(null);
                                }
                            }
                            else
                            {
                                // On error there is no restart, and the current process keeps
                                // running.
                                MessageBox.Show("导入出错，请重试!");
                            }
                        }
                    }); 
                    worker.Run();
                }
            }
        }
        /// <summary>
        /// Opens the CSV export window. Confirmed starts the export on a background worker while
        /// the window stays open. A successful run closes the window, but after an error the window
        /// remains open. Canceled closes the window without exporting.
        /// </summary>
        private void OnExportAccountToCSV()
        { 
            var newWindow = new CommonChildWindow("导出账户信息(.csv)");
            var view = new ExportFullAccountView();
            view.Width = 500;
            var viewModel = new ExportFullAccountViewModel();
            view.DataContext = viewModel;
            viewModel.Confirmed += new EventHandler((e, arg) =>
            {
                var worker = new AsyncWorker(true);
                worker.DoWork += new EventHandler<DoWorkEventArgs>((newSender, newE) =>
                {
                    var exportProvider = new Export.ExportProvider();
                    // The account key, folder, file name and chosen entity types are read when the
                    // background work runs, not when Confirmed fires. The export sees whatever
                    // CurrentContext and the view model hold at that moment.
                    exportProvider.ExportAll(CurrentContext.CurrentAccount.Key, viewModel.FolderPath, viewModel.FileName, viewModel.GetExportEntityTypes());
                });
                worker.RunWorkerCompleted += new EventHandler<AsyncWorkerCompletedEventArgs>((sender, completedArgs) =>
                {
                    if (completedArgs.Error != null)
                    {
                        MessageBox.Show("导出出错!");
                    }
                    else
                    {
                        MessageBox.Show("导出完成!");
                        newWindow.Close();
                    }
                    // EndAnimation runs after both success and error, matching the BeginAnimation
                    // call made before the worker starts.
                    viewModel.EndAnimation();
                });
                // The animation starts before Run, so it is already on when the work begins.
                viewModel.BeginAnimation();
                worker.Run();
                
            });
            viewModel.Canceled+=new EventHandler((e, arg) => newWindow.Close());
            newWindow.Content = view;
            newWindow.ShowDialog();
        }
        /// <summary>
        /// Writes a full backup to a path the user chooses and reports the result. Unlike the
        /// import, no restart follows.
        /// </summary>
        private void OnExportAccountToBackup()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "backup file|*.backup";
            // The default name is the account name (empty when none is selected), an underscore,
            // then today's date as yyyy_MM_dd. The text .backup sits inside the date format and
            // comes out literally.
            // Month and day are two digits, so the third day of the month is written 03.
            saveFileDialog.FileName = string.Format("{0}_{1:yyyy_MM_dd.backup}",CurrentContext.CurrentAccount == null ? string.Empty : CurrentContext.CurrentAccount.Name,System.DateTime.Today);
            // ShowDialog returns bool?, and GetValueOrDefault turns null into false, so only an
            // explicit confirmation goes on.
            if (saveFileDialog.ShowDialog().GetValueOrDefault())
            {
                var fileAddress = saveFileDialog.FileName;
                // The save path is copied into a local first, and the background work captures
                // that string rather than the dialog.
                var worker = new AsyncWorker(true);
                worker.DoWork += new EventHandler<DoWorkEventArgs>((sender, e) =>
                {
                    SystemMantainance systemMantainance = new SystemMantainance();
                    systemMantainance.Export(fileAddress);
                });
                worker.RunWorkerCompleted += new EventHandler<AsyncWorkerCompletedEventArgs>((sender, e) =>
                {
                    // As with the import, a cancelled run reports nothing, and only a finished run
                    // shows success or an error.
                    if (!e.Cancelled)
                    {
                        if (e.Error == null)
                        {
                            MessageBox.Show("备份完成!");
                        }
                        else
                        {
                            MessageBox.Show("备份出错，请重试!");
                        }
                    }
                }); 
                worker.Run();
            }
        }

        #endregion




        #region debug

        /// <summary>
        /// Reads AppVariables.IsTest on every access. No change notification is raised here, so
        /// bindings see the value as it was when they read it.
        /// </summary>
        public bool IsTest
        {
            get { return AppVariables.IsTest; }
        }

        private VisualCommand _testCommand;
        /// <summary>
        /// Built lazily like the other commands but read-only, with no setter and no notification.
        /// </summary>
        public VisualCommand TestCommand
        {
            get
            {
                if (_testCommand == null)
                {
                    _testCommand = new VisualCommand(OnTest);
                }
                return _testCommand;
            }
        }

        /// <summary>
        /// Opens TestWindow modally and returns once it is closed.
        /// </summary>
        private void OnTest()
        {
            TestWindow testWindow = new TestWindow();
            testWindow.ShowDialog();
        }
        #endregion
    }
}
