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
            var newWindow = new CommonChildWindow("下载账户");
            var view = new AccountInfoDownloadView();
            view.Width = 500;
            var vm = new AccountFullInfoDownloadViewModel(accountObject);
            vm.Canceled += new EventHandler((e, arg) => newWindow.Close());
            vm.Closed += new EventHandler((e, arg) => newWindow.Close());
            view.DataContext = vm;
            newWindow.Content = view;
            if (vm.IsAccessTokenCached)
            {
                newWindow.ShowDialog();
            }
        }
    }
}
