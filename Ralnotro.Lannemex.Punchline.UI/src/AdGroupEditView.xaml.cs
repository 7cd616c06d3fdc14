/*
 * Code-behind for the ad group edit view; the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AdGroupEditView : EntityEditBaseView
    {
        public AdGroupEditView()
        {
            InitializeComponent();
        }
    }
}
