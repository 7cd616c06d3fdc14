/*
 * Lets a view model reach the view's PasswordBox directly, because its Password property cannot be
 * bound.
 */
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 提供密码输入框的视图（PasswordBox.Password不能绑定）
    /// </summary>
    public interface IPasswordBoxViewProvider : IViewProvider
    {
        PasswordBox PasswordInputBox { get; }
    }
}
