/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AccountAuthorizationView : UserControl
    {
        public AccountAuthorizationView()
        {
            InitializeComponent();
        }
    }
}
