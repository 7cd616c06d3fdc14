/*
 * Checks whether the account's login name still has a cached access token and, if not, asks for
 * input in a modal dialog. The caller's IsAccessTokenCached flag reports the outcome. It is true
 * when the account is null or a token already exists, and false unless completing the dialog
 * leaves a token cached.
 */
using Ralnotro.Lannemex.Punchline.SearchEngine;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public static class AccessTokenUtility
    {
        public static void TryRefreshAccessToken(ICanRefreshAccessToken canRefreshAccessToken, AccountObject accountObject)
        {
            // Assume success first, so a null account or an existing token leaves the flag true
            // without showing any dialog.
            canRefreshAccessToken.IsAccessTokenCached = true;
            if (accountObject != null && Security.HasCachedAccessToken(accountObject.AccountEntity.LoginName) == false)
            {
                canRefreshAccessToken.IsAccessTokenCached = false;
                var newWindow = new CommonChildWindow("请输入验证码");
                var editView = new ManageAccountView();
                var editModel = new EditAccountPasswordViewModel();
                editModel.Account = accountObject;
                editModel.Cancel += (param0, param1) => newWindow.Close();
                editModel.ManageCompleted += (sender, e) => {
                                                 // Completing the edit closes the dialog only when a
                                                 // token is now cached; otherwise the dialog stays
                                                 // open for another try.
                                                 if (Security.HasCachedAccessToken(accountObject.AccountEntity.LoginName))
                                                 {
                                                     canRefreshAccessToken.IsAccessTokenCached = true;
                                                     newWindow.Close();
                                                 }
                                             };
                editView.DataContext = editModel;
                newWindow.Content = editView;
                // ShowDialog blocks until the window closes, so the flag holds its final value
                // when this method returns.
                newWindow.ShowDialog();
            }
        }
    }
}
