using System;
using System.ComponentModel;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     消息提示窗口：确定引发 Confirm，点击关闭按钮（叉）引发 CloseByClickFork，取消只关闭窗口
    /// </summary>
    public partial class ShowMessageViewWindow : Window
    {
        private bool _isClosingByButton;

        public ShowMessageViewWindow(string title, string message)
        {
            InitializeComponent();
            Title = title;
            MessageTextBlock.Text = message;
        }

        #region Properties

        public bool IsShowCancelButton
        {
            get { return CancelButton.Visibility == Visibility.Visible; }
            set { CancelButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public string ConfirmContent
        {
            get { return ConfirmButton.Content as string; }
            set { ConfirmButton.Content = value; }
        }

        public string CancelContent
        {
            get { return CancelButton.Content as string; }
            set { CancelButton.Content = value; }
        }

        #endregion Properties

        #region Events

        public event EventHandler Confirm;

        public event EventHandler CloseByClickFork;

        #endregion Events

        #region Methods

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            _isClosingByButton = true;
            DialogResult = true;
            if (Confirm != null)
            {
                Confirm(this, EventArgs.Empty);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _isClosingByButton = true;
            DialogResult = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel && !_isClosingByButton && CloseByClickFork != null)
            {
                CloseByClickFork(this, EventArgs.Empty);
            }
        }

        #endregion Methods
    }
}
