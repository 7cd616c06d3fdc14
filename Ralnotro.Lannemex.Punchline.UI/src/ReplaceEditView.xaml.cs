/*
 * WPF user control with no logic beyond loading its XAML.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System.Windows.Controls;

    public partial class ReplaceEditView : UserControl
    {
        public ReplaceEditView()
        {
            this.InitializeComponent();
        }
    }
}
