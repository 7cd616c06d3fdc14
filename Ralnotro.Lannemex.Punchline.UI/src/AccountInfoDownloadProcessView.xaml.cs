/*
 * WPF user control whose code-behind only loads its XAML-declared layout and adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     Interaction logic for AccountInfoDownloadProcessView.xaml
    /// </summary>
    public partial class AccountInfoDownloadProcessView : UserControl
    {
        public AccountInfoDownloadProcessView()
        {
            // Builds the elements declared in the XAML; named child elements are null until this
            // runs.
            InitializeComponent();
        }
    }
}
