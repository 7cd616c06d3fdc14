/*
 * Opens the account download window. Both public entry points build a download view model and pass
 * it to one helper, which puts a view 500 wide in a modal child window and closes that window when
 * the model raises Canceled or Closed.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     打开账户数据下载窗口（下载范围选择，然后下载进度）
    /// </summary>
    public static class AccountFullInfoDownloadWindowProvider
    {
        /// <summary>
        ///     显示下载窗口；视图模型未能取得访问令牌（验证码窗口被取消）时不显示
        /// </summary>
        public static void ShowWindow(AccountObject accountObject)
        {
            ShowWindow("下载账户", new AccountFullInfoDownloadViewModel(accountObject));
        }

        /// <summary>
        ///     显示下载最近修改的窗口（同一个下载视图）
        /// </summary>
        public static void ShowRecentChangeWindow(AccountObject accountObject)
        {
            ShowWindow("下载最近修改", new AccountRecentChangeInfoDownloadViewModel(accountObject));
        }

        private static void ShowWindow(string title, AccountInfoDownloadViewModel vm)
        {
            var newWindow = new CommonChildWindow(title);
            var view = new AccountInfoDownloadView();
            view.Width = 500;
            // Subscribed before the window is shown, because ShowDialog blocks until the window
            // closes.
            vm.Canceled += new EventHandler((e, arg) => newWindow.Close());
            vm.Closed += new EventHandler((e, arg) => newWindow.Close());
            view.DataContext = vm;
            newWindow.Content = view;
            // When this is false the window is built but never shown, and the two handlers stay
            // attached to the view model.
            if (vm.IsAccessTokenCached)
            {
                newWindow.ShowDialog();
            }
        }
    }
}
