using System;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     设置：本地时间显示、退出时是否询问、关闭主窗口的动作；确定时保存到用户设置
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        #region Fields

        private bool _isShowLocalTime;
        private bool _isNotifyExit;
        private bool _isCloseToSystemTray;
        private VisualCommand _confirmCommand;
        private VisualCommand _cancelCommand;

        #endregion Fields

        public SettingsViewModel()
        {
            _isShowLocalTime = Properties.Settings.Default.IsShowLocalTime;
            _isNotifyExit = Properties.Settings.Default.IsNotifyExit;
            _isCloseToSystemTray = Properties.Settings.Default.CloseActionType == CloseActionType.CloseToSystemTray;
        }

        #region Properties

        public bool IsShowLocalTime
        {
            get { return _isShowLocalTime; }
            set { _isShowLocalTime = value; OnPropertyChanged("IsShowLocalTime"); }
        }

        public bool IsNotifyExit
        {
            get { return _isNotifyExit; }
            set { _isNotifyExit = value; OnPropertyChanged("IsNotifyExit"); }
        }

        public bool IsCloseToSystemTray
        {
            get { return _isCloseToSystemTray; }
            set
            {
                _isCloseToSystemTray = value;
                OnPropertyChanged("IsCloseToSystemTray");
                OnPropertyChanged("IsExit");
            }
        }

        public bool IsExit
        {
            get { return !_isCloseToSystemTray; }
            set { IsCloseToSystemTray = !value; }
        }

        public VisualCommand ConfirmCommand
        {
            get { return _confirmCommand ?? (_confirmCommand = new VisualCommand(OnConfirm)); }
        }

        public VisualCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new VisualCommand(OnCancel)); }
        }

        #endregion Properties

        #region Events

        public event EventHandler Confirmed;

        public event EventHandler Canceled;

        #endregion Events

        #region Methods

        private void OnConfirm()
        {
            Properties.Settings.Default.IsShowLocalTime = IsShowLocalTime;
            Properties.Settings.Default.IsNotifyExit = IsNotifyExit;
            Properties.Settings.Default.CloseActionType = IsCloseToSystemTray ? CloseActionType.CloseToSystemTray : CloseActionType.Exit;
            Properties.Settings.Default.Save();
            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }

        private void OnCancel()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }

        #endregion Methods
    }
}
