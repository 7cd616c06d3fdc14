/*
 * Code-behind for a WPF account view that exposes its password box through
 * IPasswordBoxViewProvider and forwards each password edit to the view model's command.
 */
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// ManageAccountView的逻辑代码
    /// </summary>
    public partial class ManageAccountView : UserControl, IPasswordBoxViewProvider
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ManageAccountView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 密码的输入框
        /// </summary>
        public PasswordBox PasswordInputBox
        {
            // Returns the element named PasswordBox in the XAML.
            get { return this.PasswordBox; }
        }

        /// <summary>
        /// 密码框不能绑定，输入改变时把密码框交给视图模型的 PasswordChangedCommand
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // If the DataContext is missing or of another type, the cast gives null and the change
            // is ignored.
            var viewModel = DataContext as BaseManageAccountViewModel;
            if (viewModel != null)
            {
                viewModel.PasswordChangedCommand.Execute(PasswordBox);
            }
        }
    }
}
