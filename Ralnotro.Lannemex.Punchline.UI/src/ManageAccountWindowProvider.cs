/*
 * Opens modal account windows: each method pairs a ManageAccountView with a new view model, closes
 * the window on the model's Cancel or ManageCompleted event, and blocks in ShowDialog until the
 * window closes.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;

    public static class ManageAccountWindowProvider
    {
        public static void ShowAddAccountWindow(Action<AccountObjectEventArgs> addCompletedAction)
        {
            var newWindow = new CommonChildWindow("添加账户");
            var accountView = new ManageAccountView();
            var viewModel = new AddAccountViewModel();
            viewModel.Cancel += (param0, param1) => newWindow.Close();
            viewModel.ManageCompleted += (sender, e) =>
                {
                    // A null callback is allowed; the window still closes after a completed add,
                    // but the caller gets no result.
                    if (addCompletedAction != null)
                    {
                        addCompletedAction(e);
                    }
                    newWindow.Close();
                };
            accountView.DataContext = viewModel;
            newWindow.Content = accountView;
            newWindow.ShowDialog();
        }

        public static void ShowEditAccountWindow(AccountObject accountObject)
        {
            var newWindow = new CommonChildWindow("修改密码");
            var accountView = new ManageAccountView();
            var viewModel = new EditAccountPasswordViewModel();
            viewModel.Account = accountObject;
            viewModel.Cancel += (param0, param1) => newWindow.Close();
            // Unlike the add window, completion here only closes the window and passes nothing
            // back to the caller.
            viewModel.ManageCompleted += (sender, e) => newWindow.Close();
            accountView.DataContext = viewModel;
            newWindow.Content = accountView;
            newWindow.ShowDialog();
        }
    }
}
