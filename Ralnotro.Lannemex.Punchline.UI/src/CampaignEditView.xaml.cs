/*
 * Code-behind for the campaign edit view, an EntityEditBaseView whose constructor only loads the
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class CampaignEditView : EntityEditBaseView
    {
        public CampaignEditView()
        {
            // Named XAML elements exist only after InitializeComponent returns.
            InitializeComponent();      
        }
    }
}
