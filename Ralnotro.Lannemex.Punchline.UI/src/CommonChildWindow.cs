using System;
using System.ComponentModel;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     通用子窗口：以标题创建，Content 放入视图，ShowDialog/DialogResult 关闭
    /// </summary>
    public class CommonChildWindow : Window
    {
        #region Fields

        /// <summary>
        ///     由代码关闭（Close 或设置 DialogResult）时为 true
        /// </summary>
        private bool _isClosingByCode;

        #endregion Fields

        #region Constructors

        public CommonChildWindow(string title)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        ///     用户点击窗口右上角的关闭按钮（叉）关闭窗口时发生
        /// </summary>
        public event EventHandler CloseByClickFork;

        #endregion Events

        #region Methods

        public new void Close()
        {
            _isClosingByCode = true;
            base.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // A dialog ended by DialogResult or a Close call from code is not a click on the fork.
            if (!e.Cancel && !_isClosingByCode && DialogResult == null && CloseByClickFork != null)
            {
                CloseByClickFork(this, EventArgs.Empty);
            }
        }

        #endregion Methods
    }
}
