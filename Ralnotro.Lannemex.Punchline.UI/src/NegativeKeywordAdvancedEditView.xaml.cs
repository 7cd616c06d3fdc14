/*
 * WPF user control whose content and behaviour are all declared in XAML.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System.Windows.Controls;

    public partial class NegativeKeywordAdvancedEditView : UserControl
    {
        public NegativeKeywordAdvancedEditView()
        {
            this.InitializeComponent();
        }
    }
}
