/*
 * Binds Return without modifiers on the attached PasswordBox to EnterCommand, passing
 * EnterCommandParameter as it stands when InitBinding runs; nothing happens until both the control
 * and the command are present.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class PasswordBoxEnterBehavior : InputEnterBehavior<PasswordBox>
    {
        protected override void InitBinding()
        {
            if(AssociatedObject != null && this.EnterCommand != null)
            {
                AssociatedObject.InputBindings.Add(new KeyBinding(this.EnterCommand, Key.Return, ModifierKeys.None)
                                                       {CommandParameter = this.EnterCommandParameter});
            }
        }
    }
}
