using System.ComponentModel;
using System.Windows;
using Ralnotro.Lannemex.Punchline.UI.Properties;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : IErrorDisplayer
    {
        /// <summary>
        /// 最小化到系统托盘时的托盘图标：双击还原，右键菜单可退出。
        /// </summary>
        private System.Windows.Forms.NotifyIcon _notifyIcon;

        /// <summary>
        /// 从托盘菜单或主菜单退出：关闭时不再询问
        /// </summary>
        private bool _isExitingFromSystemTray;

        public MainWindow()
        {
            InitializeComponent();
            // 菜单“退出”与托盘“退出”一样：直接退出，关闭时不再询问
            var exitCommand = GlobalFunctions.Instance.ExitCommand;
            GlobalFunctions.Instance.ExitCommand = new VisualCommand(() => { _isExitingFromSystemTray = true; exitCommand.Execute(null); });
        }

        /// <summary>
        /// 关闭主窗口：IsNotifyExit 时询问（CloseActionView），否则按保存的 CloseActionType 退出或最小化到托盘。
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            bool isCloseToSystemTray;
            if (_isExitingFromSystemTray)
            {
                isCloseToSystemTray = false;
            }
            else if (Settings.Default.IsNotifyExit)
            {
                var window = new CommonChildWindow("关闭");
                var viewModel = new CloseActionViewModel();
                bool isConfirmed = false;
                viewModel.Confirmed += (param0, param1) =>
                {
                    isConfirmed = true;
                    window.Close();
                };
                viewModel.Canceled += (param0, param1) => window.Close();
                window.Content = new CloseActionView { DataContext = viewModel };
                window.Owner = this;
                window.ShowDialog();
                if (!isConfirmed)
                {
                    e.Cancel = true;
                    return;
                }
                isCloseToSystemTray = viewModel.IsCloseToSystemTray;
            }
            else
            {
                isCloseToSystemTray = Settings.Default.CloseActionType == CloseActionType.CloseToSystemTray;
            }

            if (isCloseToSystemTray)
            {
                e.Cancel = true;
                this.Hide();
                ShowNotifyIcon();
            }
            else if (_notifyIcon != null)
            {
                _notifyIcon.Dispose();
                _notifyIcon = null;
            }
        }

        private void ShowNotifyIcon()
        {
            if (_notifyIcon == null)
            {
                _notifyIcon = new System.Windows.Forms.NotifyIcon
                {
                    Icon = System.Drawing.SystemIcons.Application,
                    Text = this.Title
                };
                _notifyIcon.DoubleClick += (sender, e) => RestoreFromSystemTray();
                _notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(new[]
                {
                    new System.Windows.Forms.MenuItem("打开", (sender, e) => RestoreFromSystemTray()),
                    new System.Windows.Forms.MenuItem("退出", (sender, e) =>
                    {
                        _isExitingFromSystemTray = true;
                        Application.Current.Shutdown();
                    })
                });
            }
            _notifyIcon.Visible = true;
        }

        private void RestoreFromSystemTray()
        {
            this.Show();
            this.Activate();
            _notifyIcon.Visible = false;
        }

        #region IErrorDisplayer

        public void ShowError(ErrorContext errorContext)
        {
            MessageBox.Show(this, errorContext.FriendlyErrorMessage ?? errorContext.ErrorMessage);
            errorContext.IsDealed = true;
        }

        #endregion
    }
}
