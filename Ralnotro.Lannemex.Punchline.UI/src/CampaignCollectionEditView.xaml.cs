/*
 * Code-behind for the campaign collection edit control: once loaded, its edit items are passed to
 * EntityEditBaseView, and two buttons open schedule and region custom editors on the view model's
 * campaign collection.
 */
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

        private void ScheduleInfo_Click(object sender, RoutedEventArgs e)
        {
            var campaigns = ((CampaignCollectionEditViewModel)this.DataContext).CampaignObjectCollection;
            // Each click builds a fresh editor and hands it both the collection and its
            // ScheduleInfo; this handler keeps no reference after Edit returns.
            new CampaignCollectionScheduleCustomEditor().Edit(campaigns, campaigns.ScheduleInfo);
        }

        private void RegionInfo_Click(object sender, RoutedEventArgs e)
        {
            var campaigns = ((CampaignCollectionEditViewModel)this.DataContext).CampaignObjectCollection;
            new CampaignCollectionRegionCustomEditor().Edit(campaigns, campaigns.RegionInfo);
        }
    }
}
