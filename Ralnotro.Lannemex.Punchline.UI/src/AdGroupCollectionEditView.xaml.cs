/*
 * Code-behind for the ad group collection edit control: once loaded, its edit items go to
 * EntityEditBaseView, and two buttons open the negative keyword custom editors on the view model's
 * collection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UICommon;


namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AdGroupCollectionEditView : UserControl
    {
        public AdGroupCollectionEditView()
        {
            // Named edit items such as PriceEditItem are null before this call.
            InitializeComponent();
            // Loaded can fire again whenever the control re-enters the visual tree, so this attach
            // may repeat.
            this.Loaded += (sender, e) => EntityEditBaseView.AttachEditItems(this);
        }

        private void NegativeKeywordsInfo_Click(object sender, RoutedEventArgs e)
        {
            // DataContext must be an AdGroupCollectionEditViewModel, or this cast throws.
            var adGroups = ((AdGroupCollectionEditViewModel)this.DataContext).AdGroupObjectCollection;
            new AdGroupCollectionNegativeKeywordCustomEditor().Edit(adGroups, adGroups.NegativeKeywordsInfo);
        }

        private void ExactNegativeKeywordsInfo_Click(object sender, RoutedEventArgs e)
        {
            var adGroups = ((AdGroupCollectionEditViewModel)this.DataContext).AdGroupObjectCollection;
            new AdGroupCollectionExactNegativeKeywordCustomEditor().Edit(adGroups, adGroups.ExactNegativeKeywordsInfo);
        }
    }
}
