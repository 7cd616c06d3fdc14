/*
 * Page code-behind that loads its XAML and binds it to an EntityReportPanelViewModel.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class EntityReportPanel : Page
    {
        public EntityReportPanel()
        {
            this.InitializeComponent();
            
            // Each page instance gets its own new view model, which its XAML bindings resolve
            // against.
            this.DataContext = new EntityReportPanelViewModel();

        }
    }
}
