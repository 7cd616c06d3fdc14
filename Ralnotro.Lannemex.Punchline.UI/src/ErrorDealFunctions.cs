/*
 * Provides one shared object for view-wide error handling, whose single command takes an
 * AccountObject and opens the account edit window for it so invalid or expired authorization can
 * be updated. Callers read Instance, then DealAuthorizationErrorCommand, and execute that command
 * with the account. Both the shared object and its command are created on the first read and
 * reused on every later read.
 */
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.DataAccess;
using Ralnotro.Lannemex.Punchline.Https;
using Ralnotro.Lannemex.Punchline.Export;
using Ralnotro.Lannemex.Punchline.EntityProvider;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 处理全局视图错误的方法集合
    /// </summary>
    public class ErrorDealFunctions
    {
        /// <summary>
        /// 处理无效权限的命令
        /// </summary>
        private VisualCommand<AccountObject> _dealAuthorizationErrorCommand = null;

        /// <summary>
        /// Null until Instance is first read, then kept for all later reads.
        /// </summary>
        private static ErrorDealFunctions _instance = null;

        public static ErrorDealFunctions Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ErrorDealFunctions();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns the same command object on every read, so anything holding it sees one
        /// consistent instance.
        /// </summary>
        public VisualCommand<AccountObject> DealAuthorizationErrorCommand
        {
            get
            {
                if (_dealAuthorizationErrorCommand == null)
                {
                    _dealAuthorizationErrorCommand = new VisualCommand<AccountObject>
                                                         (OnDealAuthorization);
                }

                return _dealAuthorizationErrorCommand;
            }
        }

        #region 失效或无效权限的处理
        /// <summary>
        /// Command callback: passes the command's AccountObject argument on unchanged to the edit
        /// window provider.
        /// </summary>
        private void OnDealAuthorization(AccountObject accountObject)
        {
            //更新权限
            ManageAccountWindowProvider.ShowEditAccountWindow(accountObject);
        }
        #endregion
    }
}
