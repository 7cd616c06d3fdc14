/*
 * Code-behind for a WPF user control that builds its XAML content and, once loaded, hands itself
 * to EntityEditBaseView.AttachEditItems.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Entities;


namespace Ralnotro.Lannemex.Punchline.UI
{
    public partial class AdCollectionEditView : UserControl
    {
        public AdCollectionEditView()
        {
            InitializeComponent();
            // Runs on each Loaded event, which WPF may raise again after the control is re-added.
            this.Loaded += (sender, e) => EntityEditBaseView.AttachEditItems(this);
        }

      
    }
}
