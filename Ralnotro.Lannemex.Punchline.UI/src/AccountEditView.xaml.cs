/*
 * Code-behind for the account edit view; its constructor only builds the XAML-defined content on
 * an EntityEditBaseView.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AccountEditView : EntityEditBaseView
    {
        public AccountEditView()
        {
            InitializeComponent();
        }
    }
}
