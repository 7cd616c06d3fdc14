using System;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     授权检查完成事件参数
    /// </summary>
    public class AuthCompletedEventArgs : EventArgs
    {
        /// <summary>
        ///     登录名与密码能否取得访问令牌
        /// </summary>
        public bool IsAuth { get; set; }
    }
}
