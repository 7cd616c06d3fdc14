using System;
using Ralnotro.Normezo.Punchline.Feature;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     更新检查完成事件参数；检查失败或没有可用账户时 UpdateCheckResult 为 null
    /// </summary>
    public class AccountUpdateCompletedEventArgs : EventArgs
    {
        public AppInfo UpdateCheckResult { get; set; }
    }
}
