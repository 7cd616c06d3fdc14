using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UICommon;


namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class CampaignCollectionEditView : UserControl
    {
        public CampaignCollectionEditView()
        {
            // StartDateEditItem, EndDateEditItem and the other named items are null before this
            // call.
            InitializeComponent();
            this.Loaded += (sender, e) => EntityEditBaseView.AttachEditItems(this);
        }
    }
}
