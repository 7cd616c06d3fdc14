/*
 * WPF user control whose content is all declared in its XAML.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System.Windows.Controls;

    public partial class UrlAdvancedEditView : UserControl
    {
        public UrlAdvancedEditView()
        {
            this.InitializeComponent();
        }
    }
}
