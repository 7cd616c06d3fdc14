/*
 * EditTextBox takes keyboard focus as soon as it is loaded and selects all its text whenever it
 * gains focus, so typing replaces the content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 一按键即全选的TextBox, 也是可以处理接收到焦点事件的通用TipTextBox
    /// </summary>
    public class EditTextBox : TextBox
    {
        public EditTextBox()
        {
            this.GotFocus += EditTextBox_GotFocus;
            this.Loaded += EditTextBox_Loaded;
        }


        void EditTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing here raises GotFocus, so the initial text starts out selected.
            this.Focus();
        }

        void EditTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
        }
    }


}
